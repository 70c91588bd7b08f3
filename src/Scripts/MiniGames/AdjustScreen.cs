using UnityEngine;

public class AdjustScreen : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // The orthographic size is half the visible height, so doubling it gives the world height.
        // The width follows the screen's aspect ratio.
        float height = Camera.main.orthographicSize * 2;
        float width = height * Screen.width / Screen.height;

        // change the 2 (x2) with a bigger number if you want to make the image bigger
        Sprite theSprite = this.gameObject.GetComponent<SpriteRenderer> ().sprite;
        var spriteWidth = theSprite.textureRect.width / theSprite.pixelsPerUnit;
        var spriteHeight = theSprite.textureRect.height / theSprite.pixelsPerUnit;
        // Each axis is scaled to a quarter of the view. For example, a 10-unit view and a 2.5-unit
        // sprite give 10 / 2.5 / 4 = 1.
        this.gameObject.transform.localScale = new Vector3 (width / spriteWidth/4, height / spriteHeight/4);

        
        var cameraBottomLeft= Camera.main.ViewportToWorldPoint (new Vector3 (0, 0, 10));
        
        this.gameObject.transform.position = new Vector3 (cameraBottomLeft.x , cameraBottomLeft.y, 10);
    }

    // Update is called once per frame
    void Update () {

    }
}
