/*
 * Offers a rewarded video that adds cashReward (500) to the saved cash. Start registers a Heyzap
 * display listener and prefetches an ad, and ButtonWatchVideo hides the dialog, disables the
 * button and shows the ad. A completed result credits the cash, raises the static UpdateCashDel so
 * other screens refresh their cash labels, restarts the audio and fetches the next ad. A hide or
 * failed result only restarts the audio, re-enables the button and fetches again. Shops call
 * OpenDialog with the amount they are short.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCashDialog : MonoBehaviour 
{
	public delegate void DelegateUpdateCash();
	public static event DelegateUpdateCash UpdateCashDel;

	public static BuyCashDialog instance;
	Heyzap.HZIncentivizedAd.AdDisplayListener incentivizedAdListener;

	public Text textCurrentCash;

	public GameObject objDialog;
	public Text textCashNeeded;
	public Text textCashReward;
	public Button btnWatchVideo;

	int currentCash;

	private int cashReward = 500;
	// Use this for initialization
	void Awake ()
	{
		instance = this;
	}

	void Start()
	{
		this.btnWatchVideo.interactable = true;

		incentivizedAdListener = delegate(string adState, string adTag) {
			if(adState == "incentivized_result_complete")
			{
				// Cash is reread from GameData rather than taken from the field, so purchases made
				// elsewhere since Start are not lost.
				currentCash = GameData.GetCash();
				currentCash += this.cashReward;
				GameData.SetCash(currentCash);
				textCurrentCash.text = currentCash.ToString();
				UpdateCashDel();
				MusicSoundManager.instance.Play();
				
				// The player sound manager exists only in some scenes, so it is restarted only
				// when present.
				if(PlayerSoundManager.instance != null)
				{
					PlayerSoundManager.instance.Play();
				}

				this.btnWatchVideo.interactable = true;

				AdsManager.FetchIncentivizedAd();
			}
			else if(adState == "hide" || adState == "failed")
			{
				MusicSoundManager.instance.Play();
				
				if(PlayerSoundManager.instance != null)
				{
					PlayerSoundManager.instance.Play();
				}

				this.btnWatchVideo.interactable = true;

				AdsManager.FetchIncentivizedAd();
			}
		};

		Heyzap.HZIncentivizedAd.SetDisplayListener (this.incentivizedAdListener);
		AdsManager.FetchIncentivizedAd();

		this.UpdateCash();
		this.textCashReward.text = this.cashReward.ToString("n0");
	}
	
	public void ButtonWatchVideo () 
	{
		this.objDialog.SetActive(false);
		// The button stays disabled until the listener reports complete, hide or failed.
		this.btnWatchVideo.interactable = false;
		AdsManager.ShowIncentivizedAd();

		AnalyticsIntegration.instance.EventGetCashRewardedVideoPushed (true);
	}

	public void ButtonCloseDialog()
	{
		this.objDialog.SetActive(false);
	}

	public void OpenDialog(int cashNeeded)
	{
		this.textCashNeeded.text = cashNeeded.ToString("n0");
		this.objDialog.SetActive(true);
	}

	private void UpdateCash()
	{
		this.currentCash = GameData.GetCash();
		this.textCurrentCash.text = this.currentCash.ToString("n0");
	}
}
