// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: holds the selected object; no pointer is ever over the (unlaid-out) UI.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// The live EventSystem; a scene without one gets one, as every Unity UI scene has.
		public static EventSystem current {
			get {
				var found = Object.FindObjectOfType<EventSystem>();
				return found != null ? found : new GameObject("EventSystem").AddComponent<EventSystem>();
			}
		}

		public GameObject currentSelectedGameObject { get; set; }

		public bool IsPointerOverGameObject() => false;

		public bool IsPointerOverGameObject(int pointerId) => false;
	}
}
