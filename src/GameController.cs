/*
 * Runs a race. Awake spawns the chosen player car, or the first one if no name matches, and fills
 * a pool of obstacle cars. Start points the camera at the player, sets the control UI and starts
 * the countdown. Update spawns a pooled car 120 m ahead every spawnDistance metres while Playing.
 * gameState starts Paused; SetPaused switches it, and CarControl sets GameOver.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameController : MonoBehaviour 
{
	public static GameController instance;

	public enum GameState { Playing, Paused, GameOver }

	[HideInInspector]
	public GameState gameState;

	[HideInInspector]
	public Transform playerTransform;

	public GameObject[] playerCars;

	public GameObject[] obstacleCars;
	private List<GameObject> carInstanceList = new List<GameObject>();

	[HideInInspector]
	public List<int> carIdsNoActive = new List<int>();

	public float[] lanesPositionX = new float[3] {-3f, 0f, 3f};

	public float spawnDistance = 40f;
	public float spawnAheadDistance = 120f;
	private float nextSpawnPositionZ;

	void Awake()
	{
		instance = this;
		this.gameState = GameState.Paused;

		// The selected car is empty until one is chosen, so the first car is the default.
		GameObject playerCarPrefab = this.playerCars[0];
		string carSelected = GameData.GetCharacterSelected();

		for(int i = 0; i < this.playerCars.Length; i++)
		{
			if(this.playerCars[i].name == carSelected)
			{
				playerCarPrefab = this.playerCars[i];
			}
		}

		GameObject playerCar = Instantiate(playerCarPrefab);
		playerCar.name = playerCarPrefab.name;
		playerCar.SetActive(true);
		this.playerTransform = playerCar.transform;

		this.InitObstacleCars();
	}

	void InitObstacleCars()
	{
		GameObject newCar;
		for(int i = 0; i < this.obstacleCars.Length; i++)
		{
			// The more common a car, the more copies of it in the pool.
			int commonLevel = this.obstacleCars[i].GetComponent<ObstacleCar>().commonLevel;

			for(int j = 0; j < commonLevel; j++)
			{
				newCar = Instantiate(this.obstacleCars[i]);
				// Each id is the list's count before the add, so it equals that car's index in
				// carInstanceList. With levels 3, 2 and 1, the pool runs from Car_0 to Car_5.
				newCar.name = "Car_" + this.carInstanceList.Count.ToString();
				newCar.SetActive(false);
				this.carIdsNoActive.Add(this.carInstanceList.Count);
				this.carInstanceList.Add(newCar);
			}
		}
	}

	void Start()
	{
		Camera.main.GetComponent<FollowTarget>().target = this.playerTransform;

		if(GameData.GetControlType() == CarControl.ControlType.Tilt)
		{
			UIManager.instance.SetControlTypeToTilt();
		}
		else
		{
			UIManager.instance.SetControlTypeToTouch();
		}

		SecondCameraCanvas.instance.SetRearMirroBorder();

		AnalyticsIntegration.instance.EventRunStarted(this.playerTransform.name, SceneManager.GetActiveScene().name);

		// The first spawn point is the player's own z, so the first Playing frame spawns a car at
		// once.
		this.nextSpawnPositionZ = this.playerTransform.position.z;

		// The countdown's GO! sets the state to Playing.
		UIManager.instance.ShowResumeCountDown();
	}

	void Update()
	{
		// At most one car spawns a frame. If the player passes several spawn points at once, the
		// rest follow on later frames.
		if(this.gameState == GameState.Playing && this.playerTransform.position.z >= this.nextSpawnPositionZ)
		{
			this.nextSpawnPositionZ += this.spawnDistance;
			this.SpawnCar();
		}
	}

	void SpawnCar()
	{
		// nextSpawnPositionZ has already moved on, so a spawn skipped because the pool is empty is
		// not made up later.
		if(this.carIdsNoActive.Count == 0)
		{
			return;
		}

		int randomId = Random.Range(0, this.carIdsNoActive.Count);
		int carId = this.carIdsNoActive[randomId];
		this.carIdsNoActive.RemoveAt(randomId);

		int lane = Random.Range(0, this.lanesPositionX.Length);
		GameObject car = this.carInstanceList[carId];
		// Cars are placed in one of the lanes at x -3, 0 or 3.
		car.transform.position = new Vector3(this.lanesPositionX[lane], 0f, this.playerTransform.position.z + this.spawnAheadDistance);
		car.GetComponent<ObstacleCar>().lane = lane;

		// Activated last, as ObstacleCar.OnEnable reads its x.
		car.SetActive(true);
	}

	public void SetPaused(bool paused)
	{
		// This maps straight to Paused or Playing without looking at the current state.
		this.gameState = paused ? GameState.Paused : GameState.Playing;
	}
}
