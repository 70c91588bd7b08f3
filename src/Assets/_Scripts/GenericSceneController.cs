/*
 * Base for scene controllers: on Awake it sends the game to LoadingScene when the player id is 0,
 * else hides the loading lock. Pressing Escape calls the scene's GoBack, except on iPhone.
 */
using UnityEngine;

public abstract class GenericSceneController : MonoBehaviour
{

  protected virtual void Awake()
  {
    if (PlayerController.I.id == 0)
    {
      SceneLoader.I.Load("LoadingScene");
    }
    else
    {
      LockWhileLoadController.Hide();
    }
  }

  public abstract void GoBack();

  // Update is called once per frame
  protected virtual void Update()
  {
    if (Application.platform != RuntimePlatform.IPhonePlayer)
    {
      if (Input.GetKeyUp(KeyCode.Escape))
      {
        // While any GenericPanelController is present, Escape does nothing here.
        if (FindObjectOfType<GenericPanelController>() == null)
        {
          GoBack();
        }
      }
    }
  }
}
