/*
 * Auto-scrolls the credits panel. Each time it is enabled, the content returns to the top and the
 * step resets to 0.01. After that, every frame the step grows by 0.001 up to about 0.3, and the
 * content moves up until the remaining height is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelCredits : GenericPanelController
{
	public ScrollRect scrollRect;

	private float increment = 0.01f;

	public override void OnEnable(){
		base.OnEnable ();
		increment = 0.01f;
		scrollRect.content.localPosition = new Vector3 (0, 0, 0);
	}

	void Update(){
		if (increment < 0.3) {
			increment += 0.001f;
		}
		Vector3 contentPosition = scrollRect.content.localPosition;
		float contentH = scrollRect.content.GetComponent<RectTransform>().sizeDelta.y;
		float scrollRectH = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
		if (contentH - scrollRectH > contentPosition.y) {
			contentPosition = new Vector3 (contentPosition.x, (contentPosition.y + increment), 0);
			scrollRect.content.localPosition = contentPosition;
		}
	}

	public void GoZalrero(){
		Application.OpenURL ("http://www.studio-site.example/");
	}
}
