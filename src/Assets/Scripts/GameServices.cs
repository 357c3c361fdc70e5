using UnityEngine;

namespace Assets.Scripts
{
	public class GameServices : MonoBehaviour 
	{
		public static GameServices instance = null;

		void Awake()
		{
			//Check if instance already exists
			if (instance != null && instance != this)
			{
				
				//If instance already exists and it's not this:
				//Then destroy this. This enforces our singleton pattern,
				//meaning there can only ever be one instance of a GameServices.
				DestroyObject(gameObject);
			}
			else
			{
				instance = this;
				// Kept across scene loads, so only the first instance starts the game services,
				// once per run.
				DontDestroyOnLoad(gameObject);
				
				//Activate the game services and sign in
				GameServicesManager.Start();
			}
		}
	}
}
