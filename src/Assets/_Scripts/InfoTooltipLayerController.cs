/*
 * Spawns a tooltip prefab on the "ForcedModalCanvas" next to a target object, animates it in and
 * removes it on touch, click or timer. CreateI sorts the target into a vertical band (top or not)
 * and a horizontal zone (left, center or right), picks a prefab opening downward for top targets
 * and upward otherwise, and stores the result on the new controller. Show must follow CreateI,
 * since it reads those stored fields to place the bubble and marker and starts the auto-hide
 * timer. Hide fades out, runs the callback once, and Close destroys the object 0.3 seconds later.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class InfoTooltipLayerController : MonoBehaviour
{
  public GameObject tooltipObject;
  public Text text;
  public GameObject markerObject;

  public bool hideOnTouch = true;
  /// <summary>
  /// Set by Hide so Update does not restart the fade and callback while the fade-out is running.
  /// </summary>
  bool onHidding = false;
  public UnityAction callback;
  GameObject targetGameObject;
  bool isTop;
  bool isLeft;
  bool isCenter;
  bool isRight;
  /// <summary>
  /// Holds the delayed call from Show so a manual or touch-triggered Hide can cancel it.
  /// </summary>
  Tween autoHideCall;

  //Create functions
  public static InfoTooltipLayerController CreateI(GameObject targetGameObject, string text, UnityAction callbackOnClose = null)
  {
    // Thresholds come from the canvas reference resolution, so the object positions read below are
    // compared in reference units.
    Vector2 currentResolution = GameObject.Find("ForcedModalCanvas").GetComponent<CanvasScaler>().referenceResolution;
    bool isTop = false;
    bool isLeft = false;
    bool isCenter = false;
    bool isRight = false;
    float objectY = targetGameObject.GetComponent<RectTransform>() ? targetGameObject.GetComponent<RectTransform>().position.y : targetGameObject.GetComponent<Transform>().position.y;
    // The object counts as top when its y reaches 15% of the resolution height; with a height of
    // 1920 that is 1920 / 2 * 0.3 = 288.
    if (objectY >= currentResolution.y / 2 * 0.3f) isTop = true;
    // Zones split on a quarter of the width; with a width of 1080, x < -270 is left, |x| <= 270 is
    // center, and anything else is right.
    if (targetGameObject.transform.position.x < -(currentResolution.x / 4))
    {
      isLeft = true;
    }
    else if (Mathf.Abs(targetGameObject.transform.position.x) <= (currentResolution.x / 4))
    {
      isCenter = true;
    }
    else
    {
      isRight = true;
    }

    GameObject myObj;
    // A top target gets the prefab that opens below it, so the bubble stays inside the canvas.
    if (isTop == true)
    {
      myObj = Instantiate(Resources.Load("Prefabs/InfoTooltipLayerBottom")) as GameObject;
    }
    else
    {
      myObj = Instantiate(Resources.Load("Prefabs/InfoTooltipLayerTop")) as GameObject;
    }
    myObj.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);
    myObj.SetActive(true);

    InfoTooltipLayerController controller = myObj.GetComponent<InfoTooltipLayerController>();
    controller.text.text = text;
    controller.targetGameObject = targetGameObject;
    controller.isTop = isTop;
    controller.isLeft = isLeft;
    controller.isCenter = isCenter;
    controller.isRight = isRight;
    controller.callback = callbackOnClose;
    return controller;
  }

  // Update is called once per frame
  void Update()
  {
    // Any touch or held left mouse button dismisses the tooltip while hideOnTouch is set.
    if (onHidding == false && hideOnTouch == true && (Input.touchCount > 0 || Input.GetMouseButton(0) == true)) Hide();
  }

  void Start()
  {
    gameObject.transform.SetAsLastSibling();
  }

  public void Hide()
  {
    onHidding = true;
    autoHideCall.Kill();
    // The 0.3 s fade matches the delay before Close, so the object is destroyed only after it has
    // turned invisible.
    gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
    if (callback != null) callback();
    DOVirtual.DelayedCall(0.3f, Close);
  }

  void Close()
  {
    // Clearing the callback drops the reference to the caller's delegate before destruction.
    callback = null;
    gameObject.SetActive(false);
    Destroy(gameObject);
  }

  void OnEnable()
  {
    gameObject.transform.SetAsLastSibling();
    // Starts at 0.1 alpha instead of 0, so the layer is faintly visible from the first frame.
    gameObject.GetComponent<CanvasGroup>().alpha = 0.1f;
    gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
  }

  public void Show(float tintPercentage = 20, bool blockRaycast = true, float autoHideIn = 999, bool hideOnTouch = true)
  {
    this.hideOnTouch = hideOnTouch;
    GetComponent<CanvasGroup>().blocksRaycasts = blockRaycast;
    // Converts a percentage to alpha: the default of 20 gives a black overlay at 0.2 alpha.
    GetComponent<Image>().color = new Color(0, 0, 0, tintPercentage / 100);

    // Layouts are rebuilt first, so the rect sizes read below reflect the text that was just set.
    LayoutRebuilder.ForceRebuildLayoutImmediate(tooltipObject.GetComponent<RectTransform>());
    LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    //Tooltip
    Vector2 parentSize = tooltipObject.GetComponent<RectTransform>().rect.size * tooltipObject.GetComponent<RectTransform>().lossyScale.x;
    float targetObjectLocalScaleX = 0;
    if (targetGameObject.GetComponent<RectTransform>() != null)
    {
      targetObjectLocalScaleX = (targetGameObject.GetComponent<RectTransform>().lossyScale.x);
    }
    else if (targetGameObject.GetComponent<Transform>())
    {
      targetObjectLocalScaleX = (targetGameObject.GetComponent<Transform>().lossyScale.x);
    }
    Vector2 targetObjectSize = targetGameObject.GetComponent<RectTransform>() ? targetGameObject.GetComponent<RectTransform>().sizeDelta * targetObjectLocalScaleX : Vector2.zero;
    Vector3 offset = new Vector3();
    tooltipObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    tooltipObject.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutBack);
    if (isLeft)
    {
      // Shifts the bubble toward screen center by 22% of its width: a 500-unit bubble on a left
      // target moves 110 right.
      offset = new Vector3(parentSize.x * 0.22f, 0);
    }
    else if (isRight)
    {
      offset = new Vector3(-parentSize.x * 0.22f, 0);
    }
    else if (isCenter)
    {
      offset = new Vector3(0, 0);
    }
    // Steps one target height down for top targets and one height up otherwise, matching the
    // prefab chosen in CreateI.
    offset += new Vector3(0, isTop ? -targetObjectSize.y : targetObjectSize.y);
    tooltipObject.transform.position = targetGameObject.transform.position + offset;
    //Marker
    if (isLeft)
    {
      // Puts the marker 30% of the width back toward the target; here, a 500-unit bubble gives
      // -150, and the marker is mirrored to point left.
      offset = new Vector3(-parentSize.x * 0.3f, 0);
      markerObject.transform.localScale = new Vector3(-1, 1, 1);
    }
    else if (isRight)
    {
      offset = new Vector3(parentSize.x * 0.3f, 0);
    }
    else if (isCenter)
    {
      offset = new Vector3(0, 0);
    }
    // Nudges the marker 4 units toward the target side of the bubble.
    offset += new Vector3(0, isTop ? -4 : 4);
    markerObject.transform.position = tooltipObject.transform.position + offset;

    //Hide timer
    autoHideCall = DOVirtual.DelayedCall(autoHideIn, () => Hide());
  }
}
