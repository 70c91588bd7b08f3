// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (value == on) return;
				on = value;
				Engine.EnabledChanged(this);
			}
		}
	}
}
