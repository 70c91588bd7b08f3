/*
 * Drives the ball in a basketball minigame by reacting to its 2D trigger and collision contacts.
 * Awake looks up the player, board and minigame controllers and three star colliders by tag, and
 * Start re-enables those stars and clears the colour flags. Passing a "need" trigger arms that
 * colour; a later matching star, hit while the player controller reports falling, is disabled and
 * reported to the board controller as a basket. Reaching the bottom while falling destroys the
 * ball and resets basket scores, and timer pickups are consumed for extra time. Solid contacts
 * close a coloured basket or play a border sound.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using EazyTools.SoundManager;

public class TriggerBall : MonoBehaviour {

    #region GameObjectAccess

    /// <summary>
    /// Filled once in Awake; if any of these objects is absent from the scene, the chained
    /// GetComponent call throws there.
    /// </summary>
    private PlayerBasketMiniGameController _playerBasketMiniGameController;
    private BasketBoardGameController _basketBoardGameController;
    private BasketMiniGameManager _basketMiniGameManager;

    /// <summary>
    /// Stars are matched by reference in OnTriggerEnter2D, so only these exact collider instances
    /// can score.
    /// </summary>
    private BoxCollider2D colStarRed;
    private BoxCollider2D colStarGreen;
    private BoxCollider2D colStarYellow;

    #endregion

    #region Bool enabler

    /// <summary>
    /// Set by need triggers and cleared only in EnableStarColliders, so an armed colour stays armed
    /// for the rest of this ball's life.
    /// </summary>
    private bool needRed = false;
    private bool needGreen = false;
    private bool needYellow = false;

    #endregion

    private void Awake() {
        _playerBasketMiniGameController = FindObjectOfType<PlayerBasketMiniGameController>().GetComponent<PlayerBasketMiniGameController>();
        _basketBoardGameController = FindObjectOfType<BasketBoardGameController>().GetComponent<BasketBoardGameController>();
        _basketMiniGameManager = FindObjectOfType<BasketMiniGameManager>().GetComponent<BasketMiniGameManager>();

        colStarRed = GameObject.FindGameObjectWithTag("minigame.basket.star.red").GetComponent<BoxCollider2D>();
        colStarGreen = GameObject.FindGameObjectWithTag("minigame.basket.star.green").GetComponent<BoxCollider2D>();
        colStarYellow = GameObject.FindGameObjectWithTag("minigame.basket.star.yellow").GetComponent<BoxCollider2D>();
    }

    private void Start() {
        EnableStarColliders();
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        if (collider.CompareTag("minigame.basket.down") && _playerBasketMiniGameController.falling == true) {
            // Removal waits one second, but the flag and the score reset take effect at once.
            Destroy(gameObject, 1);
            _basketBoardGameController.ballDestroyed = true;
            _basketBoardGameController.resetBasketsScore();
        }

        // The as-cast gives null for non-box colliders, which then match no star.
        if (collider as BoxCollider2D == colStarRed || collider as BoxCollider2D == colStarGreen || collider as BoxCollider2D == colStarYellow) {
            if (_playerBasketMiniGameController.falling == true) {

                #region RedLogic
                if (colStarRed != null && colStarRed == collider as BoxCollider2D) {
                    if (needRed == true) {
                        // Disabling the star stops it firing again, so it scores at most once
                        // until a later Start re-enables it.
                        collider.enabled = false;
                        _basketBoardGameController.GetBasket(collider.gameObject.transform.position, collider.tag);
                    }
                }
                #endregion

                #region YellowLogic
                if (collider as BoxCollider2D == colStarYellow) {
                    if (needYellow == true) {
                        collider.enabled = false;
                        _basketBoardGameController.GetBasket(collider.gameObject.transform.position, collider.tag);
                    }
                }
                #endregion

                #region GreenLogic
                if (collider as BoxCollider2D == colStarGreen) {
                    if (needGreen == true) {
                        collider.enabled = false;
                        _basketBoardGameController.GetBasket(collider.gameObject.transform.position, collider.tag);
                    }
                }
                #endregion
            }
        }

        #region NeedBasket
        if (collider.CompareTag("minigame.basket.need.green") || collider.CompareTag("minigame.basket.need.yellow") || collider.CompareTag("minigame.basket.need.red")) {
            // Only one of the three colours is armed per contact, chosen by the need trigger's
            // tag.
            switch (collider.tag) {
                case "minigame.basket.need.green":
                    Debug.Log("need green = true!");
                    needGreen = true;
                    break;
                case "minigame.basket.need.red":
                    needRed = true;
                    break;

                case "minigame.basket.need.yellow":
                    needYellow = true;
                    break;
            }
        }
        #endregion

        if(collider.CompareTag("minigame.basket.timer")) {
            // The pickup object is destroyed so its extra time is granted just once.
            Destroy(collider.gameObject);
            _basketMiniGameManager.AddExtraTime();
        }
    }

    private void OnCollisionEnter2D(Collision2D collider) {

        //close get basket when the ball touches a basket security collider.
        #region SecurityColliders
        if (collider.gameObject.CompareTag("minigame.basket.col.red") || collider.gameObject.CompareTag("minigame.basket.col.green") || collider.gameObject.CompareTag("minigame.basket.col.yellow")) {
            // The board controller receives the col tag of the body touched, not a star tag.
            _basketBoardGameController.CloseGetBasket(collider.gameObject.tag);
        }

        if (collider.gameObject.CompareTag("minigame.basket.left") || collider.gameObject.CompareTag("minigame.basket.right")) {
            // Border hits only make a sound and change no game state.
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketBorder);
         
        }
        #endregion

    }


    /// <summary>
    /// Runs from Start, so each new ball restores stars disabled by earlier scoring and begins with
    /// no colour armed.
    /// </summary>
    private void EnableStarColliders() {
        if (colStarRed.enabled == false) {
            colStarRed.enabled = true;
        }

        if (colStarGreen.enabled == false) {
            colStarGreen.enabled = true;
        }
        if (colStarYellow.enabled == false) {
            colStarYellow.enabled = true;
        }

        needRed = false;
        needGreen = false;
        needYellow = false;
    }

}
