/*
 * Endless road built from a pool of road prefab instances. Three blocks are active at once, laid
 * end to end along z. When the player passes the middle block's center, the rearmost block is
 * retired and a randomly chosen unused block is placed ahead; blocks are created once and after
 * that only moved and toggled. The same check spawns a ball through BallGenerator and ends the
 * game if the player is outside the road bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour
{

    private Transform player;


    public GameObject[] roadPrefabs;
    private List<GameObject> roadInstanceList = new List<GameObject>();
    private List<int> roadIdsOrigial = new List<int>();
    /// <summary>
    /// Ids of inactive blocks, which new blocks are picked from. At least three prefabs are needed;
    /// with exactly three, SetNextRoad picks the block it just retired and moves it to the front.
    /// </summary>
    private List<int> roadIdsForRandom = new List<int>();
    /// <summary>
    /// Ids of the three active blocks, from rear to front.
    /// </summary>
    private int[] roadIdsCurrent = new int[3];
    private bool roadMoved;


    private int numRoadsActive = 3;
    private float blockSize;
    private float halfSize;
    /// <summary>
    /// Z position for the next block placed; blocks start at -100 and advance by blockSize each
    /// time.
    /// </summary>
    private float nextPositionZ = -100;

    void Awake()
    {
        InitRoads();
    }

    void InitRoads()
    {

        GameObject newRoad;
        for (int i = 0; i < roadPrefabs.Length; i++)
        {
            newRoad = Instantiate(roadPrefabs[i]);
            newRoad.name = "Road_" + i.ToString();
            newRoad.SetActive(false);
            roadInstanceList.Add(newRoad);
            roadIdsOrigial.Add(i);
        }

        roadIdsForRandom.AddRange(roadIdsOrigial);
        newRoad = roadInstanceList[0];
        newRoad.SetActive(true);
        // Measured from the first prefab's collider, which is briefly activated because an
        // inactive object's collider reports empty bounds. Every block is spaced by this one
        // length.
        blockSize = newRoad.GetComponent<BoxCollider>().bounds.size.z;
        halfSize = blockSize / 2f;
        newRoad.SetActive(false);

        int j;
        int randomId;
        int idBlock;
        for (j = 0; j < numRoadsActive; j++)
        {
            randomId = Random.Range(0, roadIdsForRandom.Count);
            idBlock = roadIdsForRandom[randomId];
            roadIdsCurrent[j] = idBlock;
            roadIdsForRandom.Remove(idBlock);
            roadInstanceList[idBlock].transform.position = new Vector3(0, 0, nextPositionZ);
            roadInstanceList[idBlock].SetActive(true);
            nextPositionZ += blockSize;
        }
    }

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        // Fires when the player crosses the middle block's position plus half a block. For
        // example, with a block at z 0 and a length of 100, it fires at z 50.
        if (player.transform.position.z >= roadInstanceList[roadIdsCurrent[1]].transform.position.z + halfSize && !roadMoved)
        {
            roadMoved = true;
            SetNextRoad();
            roadMoved = false;
            if(BallGenerator.instance != null)
            {
                BallGenerator.instance.AddBall(player.transform.position.z);
            }
            // The off-road check runs only when a block is retired, not every frame. An x outside
            // CarControl's limits, or a y outside -2 to 2, ends the run.
            if (player.transform.position.x < CarControl.instance.minPositionX || player.transform.position.x > CarControl.instance.maxPositionX || player.transform.position.y < -2f || player.transform.position.y > 2f)
            {
                GameController.instance.gameState = GameController.GameState.GameOver;
                ScoreManager.instance.SetGameOver();
            }
        }
    }

    void SetNextRoad()
    {
        int oldId = roadIdsCurrent[0];
        // The retired block goes back into the pool before the pick, so it can be chosen again at
        // once.
        roadIdsForRandom.Add(oldId);
        roadInstanceList[oldId].SetActive(false);
        roadIdsCurrent[0] = roadIdsCurrent[1];
        roadIdsCurrent[1] = roadIdsCurrent[2];

        int randomId = Random.Range(0, roadIdsForRandom.Count);
        int idBlock = roadIdsForRandom[randomId];
        roadIdsCurrent[2] = idBlock;
        roadIdsForRandom.Remove(idBlock);
        roadInstanceList[idBlock].transform.position = new Vector3(0, 0, nextPositionZ);
        roadInstanceList[idBlock].SetActive(true);
        nextPositionZ += blockSize;
    }
}
