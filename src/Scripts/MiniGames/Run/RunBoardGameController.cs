/*
 * Builds an endless runner course by placing pooled platforms one after another to the right of
 * the last one. Awake fills the pools, Start places ten platforms after the scene's "Initial
 * Platform", and Update adds one more each time the player passes a tracked platform while the
 * mini-game is playing. Each new platform gets a random size, gap and height, may carry a coin, a
 * rocket or a bush, and pushes the oldest platform back into the pool once more than ten are live.
 * Public methods let other code widen gaps, raise heights, make holes more likely and shrink the
 * size range.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunBoardGameController : MonoBehaviour
{
    //scripts externos
    private RunMiniGameManager runMiniGameManager;
    public GameObject[] platformsTypeA;
    public GameObject[] bushes;


    /// <summary>
    /// Cap on live platforms; adding the eleventh returns the oldest to the pool.
    /// </summary>
    private readonly int maxPlatformsInGame = 10;
    public List<GameObject> platformsOnGame;
    /// <summary>
    /// Percent chances of a gap before a new platform, picked by indexProbabilityofHole.
    /// </summary>
    private int[] propabilityofHole = {20,25,30,35,40};

    //pais
    public GameObject parentPlatforms;
    public GameObject parentMisc;
    //moedas
    public GameObject runCoin;
    public GameObject rocket;
    public GameObject goPlayerCharacter;

    //liimites superior e inferior
    public GameObject topLimitPoint;
    public GameObject bottomLimitPoint;
    public GameObject platformMiddlePoint;

    private GameObject lastInstantiatedPlatform;
    /// <summary>
    /// Z value for the next platform, cycling through -8 to 0 so consecutive platforms sit at
    /// different depths.
    /// </summary>
    private int zAxisCurrentPlatform;
    
    //distancia entre plataformas

    private float minDistance;
    private float maxDistance;

    //altura entre plataformas

    private float minHeight;
    private float maxHeight;

    //tamanho entre plataformas pisos

    private int platformNumber;
    private int platformQuantity;

    private Vector3 initialCoinScale;
    /// <summary>
    /// Index into propabilityofHole, kept in 0..4 by IncrementChanceOfHole.
    /// </summary>
    private int indexProbabilityofHole;
    
    void Awake()
    {
        foreach (GameObject go in platformsTypeA)
        {
            SimplePool.Preload(go,10);
        }

        //pre criar pool de coins
        SimplePool.Preload(runCoin,10);
        // Prefab scale kept so a pooled coin left at zero scale can be restored on respawn.
        initialCoinScale = runCoin.transform.localScale;

        //pre criar pool de foguete
        SimplePool.Preload(rocket,10);      
    }

    // Start is called before the first frame update
    void Start()
    {
        //encontrar objeto chao inicial
        lastInstantiatedPlatform = GameObject.Find("Initial Platform");

        //encontrar manager
        runMiniGameManager = FindObjectOfType<RunMiniGameManager>().GetComponent<RunMiniGameManager>();

        //distancia/altura entre plataformas

        zAxisCurrentPlatform = -8;
        minHeight = 1f;
        maxHeight = 3.5f;        
        minDistance = 3f;
        maxDistance = 5f;

        //tamanho entre plataformas pisos
        platformQuantity=6;

        //criar proximas plataformas
        for(int i = 0; i < 10; i++)
        {
            // Integer Random.Range excludes its upper bound, so with platformQuantity 6 this
            // yields 1 to 5, and GeneratePlatformFromSize uses prefab index 0 to 4.
            platformNumber = Random.Range(1, platformQuantity);
            GeneratePlatformFromSize(platformNumber);
        }


    }

    public void RemovePlatformFromArray()
    {
        // Narrows the size range; the floor of 3 still leaves sizes 1 and 2.
        platformQuantity--;

        if(platformQuantity<3)
        {
            platformQuantity=3; 
        }
    }

    public void SetMoreHoleBetweenPlatforms()
    {
        // Raises the upper bound of the gap range by one per call, with no cap.
        maxDistance++;
    }

    public void SetMoreHeightBetweenPlatforms()
    {
        maxHeight++;
    }
    
    
    // Update is called once per frame
    void Update()
    {
        if(runMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing)
        {
            // With ten platforms listed, Count-7 is index 3, so once the player passes the
            // fourth-oldest platform another is generated ahead.
            if (goPlayerCharacter.transform.position.x>platformsOnGame[platformsOnGame.Count-7].transform.position.x)
            {
                //criar proxima plataforma
                platformNumber = Random.Range(1, platformQuantity);
                GeneratePlatformFromSize(platformNumber);
            }
        }        
    
    }

    public void GenerateCoinOverLastPlatform()
    {
        GameObject newRunCoin = SimplePool.Spawn(runCoin,runCoin.transform.position,runCoin.transform.rotation);
        newRunCoin.transform.SetParent(parentMisc.transform);

        // A coin that comes back from the pool at zero scale is reset to its prefab scale and an
        // opaque white tint before use.
        if(newRunCoin.transform.localScale == Vector3.zero)
        {
            newRunCoin.transform.localScale = initialCoinScale;
            newRunCoin.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f ,1f);
        }
        // Integer Random.Range(10,12) gives 10 or 11 units above the last platform.
        newRunCoin.transform.localPosition = new Vector3(lastInstantiatedPlatform.transform.position.x,lastInstantiatedPlatform.transform.position.y+Random.Range(10,12),0);
    }

    public void GenerateRocketOverLastPlatform()
    {
        GameObject newRocket= SimplePool.Spawn(rocket,rocket.transform.position,rocket.transform.rotation);
        newRocket.transform.SetParent(parentMisc.transform);
        newRocket.transform.localPosition = new Vector3(lastInstantiatedPlatform.transform.position.x,lastInstantiatedPlatform.transform.position.y+Random.Range(10,12),0);
    }
    public void GeneratePlatformFromSize(int numberBlocks)
    {
        //gerar plataforma a partir da quantidade de blocos desejados
        GameObject generatedPlatform = SimplePool.Spawn(platformsTypeA[numberBlocks-1],platformsTypeA[numberBlocks-1].transform.position,platformsTypeA[numberBlocks-1].transform.rotation);
        generatedPlatform.transform.SetParent(parentPlatforms.transform);
        // The /2*2 terms equal the full widths, so x = last x + last width + new width + gap; e.g.
        // last at x 0, widths 4 and 6, no gap gives x 10.
        generatedPlatform.transform.localPosition = new Vector3(lastInstantiatedPlatform.transform.position.x + GetWidthByPlatform(lastInstantiatedPlatform)/2*2 + (GetWidthByPlatform(generatedPlatform)/2*2 + GetDistanceBetweenOldAndNewPlatforms()), lastInstantiatedPlatform.transform.position.y+ GetHeightNewPlatform(lastInstantiatedPlatform) , zAxisCurrentPlatform++);

        // Post-increment used the old value, so 0 is the last depth placed before wrapping back to
        // -8.
        if(zAxisCurrentPlatform>0)
        {
            zAxisCurrentPlatform=-8;
        }

        // Clamps the vertical walk between the two limit points after the height offset is
        // applied.
        if (generatedPlatform.transform.position.y > topLimitPoint.transform.position.y)
        {
            generatedPlatform.transform.position = new Vector3(generatedPlatform.transform.position.x,topLimitPoint.transform.position.y,generatedPlatform.transform.position.z);
        }

        if (generatedPlatform.transform.position.y < bottomLimitPoint.transform.position.y)
        {
            generatedPlatform.transform.position = new Vector3(generatedPlatform.transform.position.x,bottomLimitPoint.transform.position.y,generatedPlatform.transform.position.z);
        }
        
        lastInstantiatedPlatform = generatedPlatform;
        
        //gerenciar lista de plataformas que estao na cena
        platformsOnGame.Add(generatedPlatform);

        // The oldest platform's bush is destroyed before the platform is despawned so it does not
        // return to the pool still attached.
        if (platformsOnGame.Count>maxPlatformsInGame)
        {
            //destruir elementos cenario da plataforma que sera removida
            RemovePlatformDecoration(platformsOnGame[0]);

            SimplePool.Despawn(platformsOnGame[0]);
            platformsOnGame.RemoveAt(0);        
        }

        //gerar bola ou foguete ou nada
        int decisao = Random.Range(0,4);

        // Random.Range(0,4) gives 0 to 3: a coin on three of four outcomes, otherwise a rocket on
        // one of nine, so about 1 in 36 platforms gets a rocket.
        if(decisao != 0) //75% de chance de gerar moedas
        {
            GenerateCoinOverLastPlatform();            
        }
        else //25% de chance de gerar foguete ou nada
        {
            int decisaoFoguete = Random.Range(0,9);

            if(decisaoFoguete==0)//chance de gerar foguete
            {
                //gerar rocket 1/9
                GenerateRocketOverLastPlatform(); 
            }         
        }


        //gerar arbusto
        int chanceDecoracao = Random.Range(0,100);
        // Values 60 to 99 give a 40% chance of a bush.
        if (chanceDecoracao>=60)
        {
           GameObject generatedBush= GetBush();
           generatedBush.transform.SetParent(generatedPlatform.transform);
           // The bush lands at a random x within the platform's width, raised by the platform's
           // height.
           generatedBush.transform.position = new Vector3(Random.Range(generatedPlatform.transform.position.x-GetWidthByPlatform(generatedPlatform)/2,generatedPlatform.transform.position.x+GetWidthByPlatform(generatedPlatform)/2),generatedPlatform.transform.position.y+GetHeightByPlatform(generatedPlatform),generatedPlatform.transform.position.z);
        }

    }

    public float GetWidthByPlatform(GameObject currentPlatform)
    {
        SpriteRenderer[] childSprites = currentPlatform.GetComponentsInChildren<SpriteRenderer>();

        // Takes the third SpriteRenderer found in the hierarchy as the platform body, so each
        // platform needs at least three.
        return childSprites[2].size.x;
        
    }

    public float GetHeightByPlatform(GameObject currentPlatform)
    {
        SpriteRenderer[] childSprites = currentPlatform.GetComponentsInChildren<SpriteRenderer>();

        return childSprites[2].size.y;
    }

    private void RemovePlatformDecoration(GameObject  platform)
    {
        SpriteRenderer[] childSprites = platform.GetComponentsInChildren<SpriteRenderer>();

        // A platform with a bush has one renderer more than the three it needs, and the bush,
        // added last, is listed last.
        if(childSprites.Length==4)
        {
            //apagar ultimo filho

            Destroy(childSprites[childSprites.Length-1].transform.gameObject);
        }
    }
    public float GetDistanceBetweenOldAndNewPlatforms()
    {
        //propabilidade de gerar hole entre plataformas 
        int decisao = Random.Range(0,100);

        float distanciaPlataforma=0;


        // At index 0 a roll below 20 adds a gap between minDistance and maxDistance; every other
        // roll returns 0 and the platforms touch.
        if (decisao<propabilityofHole[indexProbabilityofHole])
        {
            distanciaPlataforma=Random.Range(minDistance,maxDistance);
        }
        
        return distanciaPlataforma;

    }

    public void IncrementChanceOfHole()
    {
        indexProbabilityofHole++;

        // Stops at the last entry, a 40% gap chance.
        if(indexProbabilityofHole>4)
        {
            indexProbabilityofHole=4;
        }

    }

    public float GetHeightNewPlatform(GameObject lastPlatform)
    {
        float alturaPlatarorma  = Random.Range(minHeight,maxHeight);

        // Platforms at or below the middle point step up and those above step down, keeping the
        // path near the middle.
        if (lastPlatform.transform.position.y <= platformMiddlePoint.transform.position.y)
        {
            return alturaPlatarorma;
        }

        return -1*alturaPlatarorma;
    }

    //gerar arbustos   
    public GameObject GetBush()
    {
        int indexBush = Random.Range(0, bushes.Length);
        // Bushes are instantiated rather than pooled, which is why RemovePlatformDecoration
        // destroys them.
        GameObject bush = Instantiate(bushes[indexBush]);

        return bush;

    }    

    public float GetClosetsPlatform()
    {
        // Returns the largest platform x not ahead of the player, starting from the oldest
        // platform's x, which is also the result when every platform is ahead.
        float platChosen = platformsOnGame[0].transform.position.x; 
        foreach (var plat in platformsOnGame)
        {
            if (goPlayerCharacter.transform.position.x>=plat.transform.position.x)
            {
                if (plat.transform.position.x>platChosen)
                {
                    platChosen=plat.transform.position.x;
                }
            }
        } 

        return platChosen; 
    }

}
