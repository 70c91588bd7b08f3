// Stand-in for Spine's Skeleton, Skin, Slot, Attachment and Bone: the skin and the attachment of each slot are kept; bones sit at the skeleton's origin.
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

		public Skin Skin { get; private set; }

		public void SetSkin(string skinName) { Skin = new Skin(skinName); }

		public void SetAttachment(string slotName, string attachmentName) { FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName); }

		// Without skeleton data every slot and bone name is found.
		public Slot FindSlot(string slotName)
		{
			if (!slots.ContainsKey(slotName)) slots[slotName] = new Slot();
			return slots[slotName];
		}

		public Bone FindBone(string boneName) { return new Bone(); }
	}

	public class Skin
	{
		public Skin(string name) { Name = name; }

		public string Name { get; private set; }
	}

	public class Slot
	{
		public Attachment Attachment { get; set; }
	}

	public class Attachment
	{
		public Attachment(string name) { Name = name; }

		public string Name { get; private set; }
	}

	public class Bone
	{
	}
}
