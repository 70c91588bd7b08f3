/*
 * Builds and scrolls a four-column piano-tile board. Start preloads 64 pooled tiles, lays out ten
 * rows each a quarter screen tall, and selects the first correct tile. Rows are kept in
 * rowTileLogicalList in creation order; row 0 is blank and every later row has exactly one correct
 * tile. SetNextRightColum and CheckClick track the column expected next, MoveBoardGame scrolls one
 * row, and AddOneProperRowTile appends a row and recycles the oldest once more than 60 tiles were
 * made. Child renderers are addressed by GetComponentsInChildren index, with 0 the tile's own
 * renderer.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PianoBoardGameController : MonoBehaviour
{
	/// <summary>
	/// The four tiles of one row, indexed by column.
	/// </summary>
	private struct RowTileLogical
	{
		public PianoTile [] pianoTileRow;
		
		public RowTileLogical(PianoTile [] _pianoTileRow)
		{
			this.pianoTileRow = _pianoTileRow;
		}
	}
	
	public GameObject parentBoardgameTiles; //the parent of the boardgame.
	
	private GameObject currentRowTiles;//the current row of tiles in the loop generation of all the tiles that will use the boardgame.
	
	public GameObject prefabTile;
	
	/// <summary>
	/// Entries are never removed, so a row's index here equals its number; indexDestroyRow counts
	/// how many leading rows were recycled.
	/// </summary>
	private List<RowTileLogical> rowTileLogicalList; //list of tile in the boardgame.
	
	/// <summary>
	/// DestroyOldTiles finds rows by the name "rowTiles"+index, so this counter must equal the
	/// row's list index when a row is named.
	/// </summary>
	private int properline; //paramter for took track of how many properrow have been generated
	
	/// <summary>
	/// Counts every tile ever spawned and is never lowered. Init makes 40; the sixth added row
	/// reaches 64, and from then on each added row recycles one old row, leaving 15 rows (60 tiles)
	/// live, within the 64 preloaded.
	/// </summary>
	private int numberOfPrefabTiles;
	
	private int properColumnForClick; //the next correct columm for click in order to not lose.
	[HideInInspector]
	public bool tileAddTime;
	
	PianoMiniGameManager pianoMiniGameManager;
	
	private int indexDestroyRow; //index to keep track of the old rows that are already presented and have been clicked.
	
	private float height;
	private float width;
	
	/// <summary>
	/// SetParent keeps world position, so a new row's local y already includes how far the board
	/// scrolled; this offset puts it ten rows higher. With height 10 and the parent starting at 0,
	/// after 3 moves the row gets 7.5 + 25 = 32.5.
	/// </summary>
	private float newRowPosition; //the next point in the board where the next row will be generated.
	[HideInInspector]
	public bool wasTileBlack;
	
	[SerializeField]
	private GameObject borderTilesSpriteGO;

	/// <summary>
	/// Tile restyled by ScaleRightTile; replaced each time the next correct tile is chosen.
	/// </summary>
	private GameObject nextRightTileGO;
	
    void Start()
    {
	    // Preloaded before any row spawns, and width and height are set before InitPianoBoardGame
	    // because SetTransformPianoTile reads them; rows must exist before SetFirstRightGOTile.
	    SimplePool.Preload(this.prefabTile, 64);
    	this.pianoMiniGameManager = FindObjectOfType<PianoMiniGameManager>().GetComponent<PianoMiniGameManager>();
    	// World-unit screen size: orthographic size 5 on a 1080x1920 screen gives height 10 and
    	// width 5.625.
    	height = Camera.main.orthographicSize * 2;
        width = height * Screen.width / Screen.height;
        this.rowTileLogicalList = new List<RowTileLogical>();
        this.InitPianoBoardGame();
        this.newRowPosition = height * 10f / 4f;
        ResizeSpriteToScreen(borderTilesSpriteGO, Camera.main, 1, 1);
        SetFirstRightGOTile();
    }    
    
    public void InitPianoBoardGame()
	{
		// Row 0 has no correct tile; rows 1 to 9 each have one, and row i is raised by i quarter
		// heights, so ten rows span 2.5 screens.
		for(int i = 0; i < 10; i ++)
		{
			if(i == 0)
			{
				this.currentRowTiles = this.GetInitialRow();
			}
			else
			{
				this.currentRowTiles = this.GetProperRowTiles();
			}
			this.currentRowTiles.name = "rowTiles"+i;
			this.currentRowTiles.transform.SetParent(this.parentBoardgameTiles.transform);
			this.currentRowTiles.transform.localPosition = new Vector3(this.currentRowTiles.transform.localPosition.x, this.currentRowTiles.transform.localPosition.y + (height * i / 4f), this.currentRowTiles.transform.localPosition.z);
			this.properline ++;
		}
	}
	//Add new rowTile for a continue loop effect.
	public void AddOneProperRowTile()
	{
		this.currentRowTiles = this.GetProperRowTiles();
		this.currentRowTiles.name = "rowTiles"+this.properline;
		this.currentRowTiles.transform.SetParent(this.parentBoardgameTiles.transform);
		this.currentRowTiles.transform.localPosition = new Vector3(this.currentRowTiles.transform.localPosition.x, this.currentRowTiles.transform.localPosition.y + newRowPosition, this.currentRowTiles.transform.localPosition.z);
		// Compares the count before recycling, so the sixth row added after init (64 tiles) is the
		// first to trigger it.
		if(this.numberOfPrefabTiles > 60)
		{
			this.DestroyOldTiles();
		}
	}
	
	/// <summary>
	/// Hides the add-time marker (child 2) before despawning, because GetProperRowTiles enables it
	/// on add-time tiles but never disables it on others, so a reused tile would still show it. The
	/// list entry stays; only the index advances.
	/// </summary>
	public void DestroyOldTiles()
	{
		foreach(PianoTile tmp in rowTileLogicalList[this.indexDestroyRow].pianoTileRow)
		{
			SpriteRenderer [] tmpSpriteRendererTile = tmp.goTile.GetComponentsInChildren<SpriteRenderer>();
			
			tmpSpriteRendererTile[2].enabled = false;
			
			SimplePool.Despawn(tmp.goTile);
		}
		
		GameObject.Find("rowTiles"+(indexDestroyRow)).SetActive(false);
		this.indexDestroyRow ++;
	}
	
	//get the first row of the boardgame.
	public GameObject GetInitialRow()
	{
		// A new GameObject starts at the world origin, so tiles placed in world space keep those
		// coordinates under it.
		GameObject generatedRowTile = new GameObject();
		PianoTile newGameObjectTile;
		PianoTile [] newPianoTileRow = new PianoTile[4];
		for(int i = 0; i < 4; i ++)
		{
			// The logical position is stored as (row, column), which is why SetTransformPianoTile
			// and SetNextRightColum read the column from its y.
			newGameObjectTile = new PianoTile(this.properline+"-"+i, Color.white, false, false, new Vector2(this.properline, i),SimplePool.Spawn(this.prefabTile, this.prefabTile.transform.position, this.prefabTile.transform.rotation));
			newGameObjectTile.goTile.name = this.properline+"-"+i;
			newPianoTileRow[i] = newGameObjectTile;
			newGameObjectTile.goTile.transform.SetParent(generatedRowTile.transform);
			
			this.SetTransformPianoTile(newGameObjectTile);

			SpriteRenderer [] tmpSpriteRendererTile = newGameObjectTile.goTile.GetComponentsInChildren<SpriteRenderer>();
			

			
			// Row 0 tiles are fully transparent, with both marker children hidden, so the row
			// shows nothing of its own.
			newGameObjectTile.goTile.GetComponent<SpriteRenderer>().color = new Color(0.0f,0.0f,0.0f,0.0f);
			
			tmpSpriteRendererTile[1].gameObject.transform.localPosition = tmpSpriteRendererTile[0].sprite.rect.center;
			
			tmpSpriteRendererTile[1].color = new Color(0.0f,0.0f,0.0f,0.0f);
			tmpSpriteRendererTile[2].enabled = false;
			tmpSpriteRendererTile[3].enabled = false;
			numberOfPrefabTiles++;
		}
		
		RowTileLogical tmpRowTileLogical = new RowTileLogical(newPianoTileRow);	
		this.rowTileLogicalList.Add(tmpRowTileLogical);
		return generatedRowTile;
	}
	//Gets the rows
	public GameObject GetProperRowTiles()
	{
		GameObject generatedRowTile = new GameObject();
		PianoTile newGameObjectTile;
		PianoTile [] newPianoTileRow = new PianoTile[4];
		// Column 0 to 3 for the correct tile; the int overload excludes the upper bound.
		int positionOneTile = Random.Range(0, 4);//posicion del tile que contiene el sprite further information of the tiles in the row TileInfo.
		// 0 to 9; only 9 marks the correct tile as add-time, a one in ten chance per row.
		int specialTile = Random.Range(0, 10); //tile that gives extra seconds if is pressed before timeLimit
		
		//only in the first tile we can have extraseconds
		if(properline == 1 && specialTile == 9)
		{
			// Only row 1 sets the flag at creation; later rows get it from SetNextRightColum when
			// they become the target, though the marker can appear on any row.
			tileAddTime = true;
		}
		
		for(int i = 0; i < 4; i ++)
		{
			if(i == positionOneTile)
			{
				newGameObjectTile = new PianoTile(this.properline+"-"+i, Color.black, true, specialTile == 9?true:false, new Vector2(this.properline, i), SimplePool.Spawn(this.prefabTile, this.prefabTile.transform.position, this.prefabTile.transform.rotation));
			}
			else
			{
				newGameObjectTile = new PianoTile(this.properline+"-"+i, Color.white, false, false, new Vector2(this.properline, i), SimplePool.Spawn(this.prefabTile, this.prefabTile.transform.position, this.prefabTile.transform.rotation));
			}
			
			newGameObjectTile.goTile.name = this.properline+"-"+i;
			newPianoTileRow[i] = newGameObjectTile;
			newGameObjectTile.goTile.transform.SetParent(generatedRowTile.transform);
			
			this.SetTransformPianoTile(newGameObjectTile);

			SpriteRenderer [] tmpSpriteRendererTile = newGameObjectTile.goTile.GetComponentsInChildren<SpriteRenderer>();
			tmpSpriteRendererTile[1].gameObject.transform.localPosition = tmpSpriteRendererTile[0].sprite.rect.center;
			// Child 4 starts hidden on every tile and is centered and scaled only on tiles that
			// aren't correct.
			tmpSpriteRendererTile[4].enabled = false;

			if(newGameObjectTile.correctTile)
			{
				
					
				// The base shows the unpressed column sprite; child 1 gets the pressed sprite but
				// stays transparent until ScaleRightTile reveals it.
				newGameObjectTile.goTile.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1.0f);
				newGameObjectTile.goTile.GetComponent<SpriteRenderer>().sprite =
					GetSpriteTileForColumn(i, false);
				tmpSpriteRendererTile[1].color = new Color(0.0f,0.0f,0.0f,0.0f);
				tmpSpriteRendererTile[1].GetComponent<SpriteRenderer>().sprite = GetSpriteTileForColumn(i);
				tmpSpriteRendererTile[3].enabled = true;
				tmpSpriteRendererTile[3].gameObject.transform.localPosition = tmpSpriteRendererTile[0].sprite.rect.center;
				tmpSpriteRendererTile[3].GetComponent<SpriteRenderer>().sprite = GetSpriteStarForColumn(i);
				// While in the tutorial and building row 1 (the list holds only row 0), the hand
				// is placed at its correct tile; in column 3 it is mirrored and shifted left
				// instead of right.
				if(pianoMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial && rowTileLogicalList.Count == 1)
				{
					Vector3 nextPositionHand = tmpSpriteRendererTile[1].GetComponent<Transform>().position;
					if(i == 3){
						nextPositionHand = new Vector3(nextPositionHand.x - 40f, nextPositionHand.y + 200f);	
						FindObjectOfType<TutorialController>().tutorialHand1.transform.localScale = new Vector3(-1f,1f,1f);
					} else{
					nextPositionHand = new Vector3(nextPositionHand.x + 40f, nextPositionHand.y + 200f);
					}
					FindObjectOfType<TutorialController>().tutorialHand1.transform.position = nextPositionHand;
				}

				// Only a child still at the prefab's exact 0.1 scale is resized, so pooled tiles
				// reused later skip this. Dividing by the tile's scale and multiplying by 10
				// offsets the parent: tile scale 0.5 gives 0.1 / 0.5 * 10 = 2.
				if(tmpSpriteRendererTile[3].gameObject.transform.localScale.x == 0.1f)
				{
					tmpSpriteRendererTile[3].gameObject.transform.localScale = new Vector3((tmpSpriteRendererTile[3].gameObject.transform.localScale.x / newGameObjectTile.goTile.transform.localScale.x) * 10f,(tmpSpriteRendererTile[3].gameObject.transform.localScale.y / newGameObjectTile.goTile.transform.localScale.y) * 10f,0f);
				}
			}
			else
			{
				newGameObjectTile.goTile.GetComponent<SpriteRenderer>().color = new Color(0.0f,0.0f,0.0f,0.0f);
				tmpSpriteRendererTile[1].color = new Color(0.0f,0.0f,0.0f,0.0f);
				tmpSpriteRendererTile[3].enabled = false;
				tmpSpriteRendererTile[4].gameObject.transform.localPosition = tmpSpriteRendererTile[0].sprite.rect.center;
				if(tmpSpriteRendererTile[4].gameObject.transform.localScale.x == 0.1f)
				{
				
					tmpSpriteRendererTile[4].gameObject.transform.localScale = new Vector3((tmpSpriteRendererTile[4].gameObject.transform.localScale.x / newGameObjectTile.goTile.transform.localScale.x) * 10f,(tmpSpriteRendererTile[4].gameObject.transform.localScale.y / newGameObjectTile.goTile.transform.localScale.y) * 10f,0f);
				}
			}
			
			// Add-time tiles show marker 2 in place of the star.
			if(newGameObjectTile.addTimeTile)
			{
				tmpSpriteRendererTile[2].gameObject.transform.localPosition = tmpSpriteRendererTile[0].sprite.rect.center;
				if(tmpSpriteRendererTile[2].gameObject.transform.localScale.x == 0.1f)
				{
					tmpSpriteRendererTile[2].gameObject.transform.localScale = new Vector3((tmpSpriteRendererTile[2].gameObject.transform.localScale.x / newGameObjectTile.goTile.transform.localScale.x) * 10f,(tmpSpriteRendererTile[2].gameObject.transform.localScale.y / newGameObjectTile.goTile.transform.localScale.y) * 10f,0f);
				}
				tmpSpriteRendererTile[2].enabled = true;
				tmpSpriteRendererTile[3].enabled = false;
			}
			numberOfPrefabTiles++;
		}	
		
		RowTileLogical tmpRowTileLogical = new RowTileLogical(newPianoTileRow);	
		this.rowTileLogicalList.Add(tmpRowTileLogical);
		return generatedRowTile;
	}

    /// <summary>
    /// Maps columns 0 to 3 to the key colours, loading from Resources on each call; pressed adds
    /// the "Pressed" suffix, and any other column gives null. GetSpriteStarForColumn follows the
    /// same column order.
    /// </summary>
    public Sprite GetSpriteTileForColumn(int column, bool pressed = true) {
	    switch (column) {
		    case 0: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoKeyPurple" + (pressed ? "Pressed" : string.Empty));
		    case 1: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoKeyYellow" + (pressed ? "Pressed" : string.Empty));
		    case 2: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoKeyPink" + (pressed ? "Pressed" : string.Empty));
		    case 3: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoKeyOrange" + (pressed ? "Pressed" : string.Empty));
		    default: return null;
	    }
    }

     public Sprite GetSpriteStarForColumn(int column) {
	    switch (column) {
		    case 0: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoStarPurple");
		    case 1: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoStarYellow");
		    case 2: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoStarPink");
		    case 3: return Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoStarOrange");
		    default: return null;
	    }
    }

	
	//rescale the PianoTile depending on the current screen resolution.
	public void SetTransformPianoTile(PianoTile currentLogicalTile)
	{
		// Sizes the base sprite to a quarter of the screen each way, puts the tile at the screen's
		// bottom edge and column times a quarter width from its left edge, then shrinks 2% wide
		// and 1% tall to leave gaps. With width 5.625 and a 1-unit sprite: scale 1.40625 becomes
		// about 1.378, and column 2 sits 2.8125 units right.
		SpriteRenderer [] tmpSpriteRendererTile = currentLogicalTile.goTile.GetComponentsInChildren<SpriteRenderer>();
		float spriteTileWidth = tmpSpriteRendererTile[0].sprite.textureRect.width / tmpSpriteRendererTile[0].sprite.pixelsPerUnit;
		float spriteTileHeight = tmpSpriteRendererTile[0].sprite.textureRect.height / tmpSpriteRendererTile[0].sprite.pixelsPerUnit;
		float spriteBlackTileWidth = tmpSpriteRendererTile[1].sprite.textureRect.width / tmpSpriteRendererTile[1].sprite.pixelsPerUnit;
		float spriteBlackTileHeight = tmpSpriteRendererTile[1].sprite.textureRect.height / tmpSpriteRendererTile[1].sprite.pixelsPerUnit;

		currentLogicalTile.goTile.transform.localScale = new Vector3(width / spriteTileWidth / 4f ,height  / spriteTileHeight / 4f);
		Vector3 cameraBottomLeft= Camera.main.ViewportToWorldPoint (new Vector3 (0, 0, 10));		
		currentLogicalTile.goTile.transform.position = new Vector3 (cameraBottomLeft.x + ((width * currentLogicalTile.positionInLogicalBoardTile.y) / 4f) , cameraBottomLeft.y, cameraBottomLeft.z);
		//calculamos la posicion con el dezplazamiento de lado a lado
		Vector3 newTilePosition = currentLogicalTile.goTile.transform.position; 
		
		currentLogicalTile.goTile.transform.localScale = new Vector3(currentLogicalTile.goTile.transform.localScale.x - (currentLogicalTile.goTile.transform.localScale.x * 2/100),currentLogicalTile.goTile.transform.localScale.y - (currentLogicalTile.goTile.transform.localScale.y * 1/100),currentLogicalTile.goTile.transform.localScale.z);
		currentLogicalTile.goTile.transform.position = newTilePosition;
		// Added only once, so pooled tiles keep their collider when reused.
		if(currentLogicalTile.goTile.GetComponent<BoxCollider>() == null)
		{
			currentLogicalTile.goTile.AddComponent<BoxCollider>();
		}
	}
	//set next column for click
	public void SetCorrectColumnForClick(int columnToSet)
	{
		this.properColumnForClick = columnToSet;
	}
	//takes the next right column whether a tile is marked for addTime or not.
	public void SetNextRightColum(int playerTouches)
	{
		// Reads row playerTouches + 1; the List indexer throws if that row was not generated yet.
		// Row 0 never qualifies, and it holds no correct tile.
		foreach (PianoTile tmp in rowTileLogicalList[playerTouches + 1].pianoTileRow)
		{
			if (tmp.correctTile)
			{
				this.SetCorrectColumnForClick((int) tmp.positionInLogicalBoardTile.y);
				SetScaleRightNextTile(tmp.goTile);
				if (tmp.addTimeTile)
				{
					tileAddTime = true;
				}
				else
				{
					tileAddTime = false;
				}
			}
		}
	}	
	//check the click for the current tile.
	public bool CheckClick(int columnToCheck)
	{
		// Only the column is compared; which row is current comes from the last SetNextRightColum
		// call.
		if(this.properColumnForClick == columnToCheck)
		{
			return true;
		}
		return false;
	}
	//moves the boardgame by the increment value
	public void MoveBoardGame()
	{
		// Scrolls a quarter screen down in 0.1 seconds, and advances properline, which
		// AddOneProperRowTile uses for the next row's name.
		this.parentBoardgameTiles.transform.DOMoveY(this.parentBoardgameTiles.transform.position.y - (height / 4f), 0.1f).SetEase(Ease.Linear);
		this.properline++;
	}
	
	//clean and reset the tiles to continue the end of minigame state when the user lose the minigame.
	public void CleanWrongTilesToContinue()
	{
		// Covers only the live rows from indexDestroyRow on, hiding child 4 on each tile.
		foreach (RowTileLogical tmpRowTile in rowTileLogicalList.GetRange(this.indexDestroyRow, rowTileLogicalList.Count - this.indexDestroyRow))
		{
			foreach (PianoTile tmpPianoTile in tmpRowTile.pianoTileRow)
			{
				SpriteRenderer [] tmpSpriteRendererTile = tmpPianoTile.goTile.GetComponentsInChildren<SpriteRenderer>();
				tmpSpriteRendererTile[4].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Hides the base colour, shows the pressed sprite, swaps in the earned star and hides the
	/// add-time marker; after 0.2 seconds the pressed sprite fades to half alpha over 0.2 seconds.
	/// </summary>
	public void ScaleRightTile(){
		SpriteRenderer [] sr = nextRightTileGO.GetComponentsInChildren<SpriteRenderer>();
		sr[0].GetComponent<SpriteRenderer>().color = new Color(0.0f,0.0f,0.0f,0.0f);
		sr[1].GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1.0f);
		sr[3].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/MiniGames/Piano/pianoStarEarned");
		sr[2].GetComponent<SpriteRenderer>().enabled = false;
		DOVirtual.DelayedCall(0.2f, ()=>{
		sr[1].DOColor(new Color(1f,1f,1f,0.5f), 0.2f);
		});
	}
	
	public void SetScaleRightNextTile(GameObject nextTile){
		nextRightTileGO = nextTile;
	}

	public void SetFirstRightGOTile()
	{
		// Rows are scanned in order and row 0 has none, so row 1's correct tile is chosen. Its
		// column is parsed from the name after '-': "1-3" gives 3.
		foreach (RowTileLogical tmpRowTile in rowTileLogicalList)
		{
			foreach (PianoTile tmpPianoTile in tmpRowTile.pianoTileRow)
			{
				if (tmpPianoTile.correctTile){
					var name = tmpPianoTile.goTile.name.Split('-');
					SetCorrectColumnForClick(System.Int32.Parse(name[1]));
					SetScaleRightNextTile(tmpPianoTile.goTile);
					return;
				}
			}
		}
	}

	void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight) {
		var sr = theSprite.GetComponent<SpriteRenderer>();

		// Scale is reset to 1 first so the sprite bounds are the unscaled size. Each axis with a
		// nonzero divisor becomes screen size / sprite size / divisor; a 2-unit-wide sprite on a
		// 5.625-wide screen with divisor 1 gets 2.8125, while 0 leaves that axis at 1.
		theSprite.transform.localScale = new Vector3(1, 1, 1);

		var width = sr.sprite.bounds.size.x;
		var height = sr.sprite.bounds.size.y;

		var worldScreenHeight = theCamera.orthographicSize * 2.0;
		var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

		if (fitToScreenWidth != 0) {
			Vector2 theScale = theSprite.transform.localScale;
			theScale.x = (float) (worldScreenWidth / width / fitToScreenWidth);
			theSprite.transform.localScale = theScale;
		}

		if (fitToScreenHeight != 0) {
			Vector2 theScale = theSprite.transform.localScale;
			theScale.y = (float) (worldScreenHeight / height / fitToScreenHeight);
			theSprite.transform.localScale = theScale;
		}
	}
}
