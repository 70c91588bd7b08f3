/*
 * When the device's safe area is shorter than the full screen, Start either moves this object down
 * 40 units or makes its RectTransform 40 units taller, as behaviour selects. ExecuteInEditMode
 * makes this also happen in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

[ExecuteInEditMode]
public class SafeAreaController : MonoBehaviour
{
    public SafeAreaBehaviourMode behaviour;
    void Start()
    {
        if ((int)Screen.safeArea.height != Screen.height)
        {
            if (behaviour == SafeAreaBehaviourMode.MOVE_POSITION)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - 40, 0);
              
                
            }
            else
            {
                Rect rect = GetComponent<RectTransform>().rect;
                GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height + 40);
            }
            
        }
    }

  
}
