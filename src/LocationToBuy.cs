/*
 * One location button in a scene picker. It shows a lock and a price until the location is
 * unlocked in GameData, and only then enables loading the scene. UnlockScene spends saved cash and
 * raises the static UpdateCashDel, to which every enabled LocationToBuy subscribes, so all cash
 * labels refresh together. A shortfall opens BuyCashDialog instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LocationToBuy : MonoBehaviour 
{
	public delegate void DelegateUpdateCash();
	public static event DelegateUpdateCash UpdateCashDel;

	public string sceneName;
	public int scenePrice;
	public bool sceneUnlocked;
	public Button btnGoToScene;
	public GameObject objLock;
	public Text textPrice;

	public Text textCurrentCash;

	private int currentCash;

	public GameObject loadingPanel;

	void OnEnable()
	{
		UpdateCashDel += UpdateCash;
		BuyCashDialog.UpdateCashDel += UpdateCash;
	}
	
	void OnDisable()
	{
		UpdateCashDel -= UpdateCash;
		BuyCashDialog.UpdateCashDel -= UpdateCash;
	}
	
	void Start()
	{
		this.UpdateCash();

		if(!this.sceneUnlocked)
		{
			this.btnGoToScene.interactable = false;
			
			// The button was disabled just above and is re-enabled further down only when the
			// saved state says the location is unlocked.
			this.sceneUnlocked = GameData.GetLocationUnloked(sceneName);

			this.textPrice.text = this.scenePrice.ToString("n0");
		}
		
		if(this.sceneUnlocked && this.objLock != null)
		{
			this.objLock.SetActive(false);
			this.btnGoToScene.interactable = true;
		}
	}
	
	public void UnlockScene()
	{
		if(this.currentCash >= scenePrice)
		{
			GameData.SetLocationUnloked(sceneName);
			this.sceneUnlocked = true;
			this.currentCash -= scenePrice;
			GameData.SetCash(currentCash);
			UpdateCashDel();

			this.objLock.SetActive(false);
			this.btnGoToScene.interactable = true;

			AnalyticsIntegration.instance.EventLocationPurchased (sceneName);
		}
		else
		{
			// Example: a price of 3,000 with 1,000 in cash opens the dialog asking for 2,000.
			int cashNeeded = this.scenePrice - this.currentCash;
			
			BuyCashDialog.instance.OpenDialog(cashNeeded);
		}
	}
	
	public void GoToScene()
	{
		// The unlocked check keeps a click that slips past the disabled button from loading a
		// locked scene.
		if(this.sceneUnlocked)
		{
			this.loadingPanel.SetActive(true);
			SceneManager.LoadScene(sceneName);
		}
	}

	private void UpdateCash()
	{
		this.currentCash = GameData.GetCash();
		this.textCurrentCash.text = this.currentCash.ToString("n0");
	}
}
