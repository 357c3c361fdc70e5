/*
 * Menu scene navigation. The buttons load sceneToGoNext or sceneToGoBack with the loading panel
 * shown, and the Escape key, which is also the Android back button, goes back. On the title scene,
 * Escape opens the exit dialog instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NavigationManager : MonoBehaviour 
{
	public string sceneToGoBack;
	public string sceneToGoNext;

	public bool isTitleScene;

	public GameObject exitDialog;

	public GameObject loadingPanel;
	
	// Use this for initialization
	void Start () 
	{
		if(this.exitDialog != null)
		{
			this.exitDialog.SetActive(false);
		}
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape) && this.isTitleScene)
		{
			this.exitDialog.SetActive(true);
		}
		else if(Input.GetKeyDown(KeyCode.Escape))
		{
			this.ButtonBackClick();
		}
	}

	public void ButtonNextClick()
	{
		this.loadingPanel.SetActive(true);
		SceneManager.LoadScene(this.sceneToGoNext);
	}
	
	public void ButtonBackClick()
	{
		this.loadingPanel.SetActive(true);
		SceneManager.LoadScene(this.sceneToGoBack);
	}

	public void ExitGame()
	{
		this.exitDialog.SetActive(false);

		// The game reaches the Android player activity through UnityPlayer, so this path works
		// only on Android.
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			// Send the activity to the background instead of quitting.
			jo.Call<bool>("moveTaskToBack", true);
		}
	}

	public void CloseExitDialog()
	{
		this.exitDialog.SetActive(false);
	}
}
