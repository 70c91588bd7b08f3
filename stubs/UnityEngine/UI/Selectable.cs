// Stand-in for Unity's UnityEngine.UI Selectable, Button, InputField and SpriteState: values only; a press is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;

		public void Select() { }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
		public Graphic placeholder;

		public void ActivateInputField() { }
	}
}
