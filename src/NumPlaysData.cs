using UnityEngine;

public class NumPlaysData : MonoBehaviour 
{
	[HideInInspector]
	public int numPlays;

	[HideInInspector]
	public int numDays = 1;

	public static NumPlaysData instance = null;

	void Awake()
	{
		//Check if instance already exists
		if (instance != null && instance != this)
		{
			
			//If instance already exists and it's not this:
			//Then destroy this. This enforces our singleton pattern,
			//meaning there can only ever be one instance of a NumPlaysData.
			DestroyObject(gameObject);
			return;
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		System.DateTime firstTimePlayed = GameData.GetFirstTimePlayed();

		// The count is inclusive: a first play today gives 1, and yesterday gives 2.
		numDays = System.DateTime.Today.Subtract(firstTimePlayed).Days + 1;

		System.DateTime lastTimePlayed = GameData.GetLastTimePlayed();

		// The first launch on a new day resets today's best distance and play count.
		if(lastTimePlayed.Date != System.DateTime.Today.Date)
		{
			GameData.SetLastTimePlayed();
			GameData.SetBestDistanceToday(0.0f);
			GameData.SetNumPlaysToday(0);
		}

		numPlays = GameData.GetNumPlaysToday();
	}

	public void ResetNumDays()
	{
		numDays = 1;
		GameData.SetFirstTimePlayed();
	}
}
