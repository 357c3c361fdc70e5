/*
 * Drives the settings screen. On start it loads the saved sound, music, control and sign-in state
 * from GameData into the toggles, sliders and labels, and into the audio managers where they
 * exist. UI callbacks then write each change back to GameData and to the live SoundManager or
 * MusicSoundManager in the same step, so the saved value and the playing audio stay matched. The
 * open and close buttons swap which of the two canvases is active. The static instance is assigned
 * in Awake, so other scripts can use it from their own Start onward.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Settings : MonoBehaviour {

	public static Settings instance;

	public GameObject uiCanvas;
	public GameObject settingsCanvas;

	private bool soundEnabled;
	private float soundVolume;

	public Toggle toogleSound;
	public Slider sliderSound;

	private bool musicEnabled;
	private float musicVolume;

	public Toggle toogleMusic;
	public Slider sliderMusic;

	/// <summary>
	/// SetControlType switches only between Tilt and Touch, and the label shows the value's enum
	/// name.
	/// </summary>
	private CarControl.ControlType controlType;

	public Text labelControl;

	public Text txtGoogleSignIn;
	public GameObject btnSignIn;
	/// <summary>
	/// Button captions: the button offers sign-out while the local user is authenticated and
	/// sign-in otherwise.
	/// </summary>
	private string textSignIn = "SIGN-IN";
	private string textSignOut = "SIGN-OUT";

	void Awake() {

		instance = this;

	}

	void Start () {

		uiCanvas.SetActive (true);
		settingsCanvas.SetActive (false);

		soundEnabled = GameData.GetSound ();
		toogleSound.isOn = soundEnabled;

		soundVolume = GameData.GetSoundVolume ();
		sliderSound.value = soundVolume;

		// Saved values reach the audio managers only if their instances exist; the toggles and
		// sliders are set either way.
		if (SoundManager.instance != null) {

			SoundManager.instance.soundEnabled = soundEnabled;
			SoundManager.instance.audioSource.mute = !soundEnabled;
			SoundManager.instance.audioSource.volume = soundVolume;

		}

		musicEnabled = GameData.GetMusic ();
		toogleMusic.isOn = musicEnabled;

		musicVolume = GameData.GetMusicVolume ();
		sliderMusic.value = musicVolume;

		if (MusicSoundManager.instance != null) {

			MusicSoundManager.instance.musicEnabled = musicEnabled;
			MusicSoundManager.instance.audioSource.mute = !musicEnabled;
			MusicSoundManager.instance.audioSource.volume = musicVolume;

		}

		controlType = GameData.GetControlType ();
		labelControl.text = controlType.ToString();

		btnSignIn.SetActive(true);
		SetGoogleAuthenticatedStatus();

	}

	public void ButtonCloseClick() {

		SoundManager.instance.PlayClipButton ();

		uiCanvas.SetActive (true);
		settingsCanvas.SetActive (false);

	}

	public void ButtonSettingsClick() {

		SoundManager.instance.PlayClipButton ();

		settingsCanvas.SetActive (true);
		uiCanvas.SetActive (false);

		// Check google status
		SetGoogleAuthenticatedStatus();

	}

	/// <summary>
	/// The button text is not updated here; SetGoogleAuthenticatedStatus runs again when
	/// ButtonSettingsClick reopens the screen.
	/// </summary>
	public void ButtonSignInClick() {

		if (Social.localUser.authenticated) {
			GameServicesManager.SignOut ();
		} else {
			GameServicesManager.SignIn ();
		}


	}

	public void ButtonLeaderboardClick() {
	
		GameServicesManager.ShowLeaderboardUI ();

	}

	public void ButtonAchievementsClick() {

		GameServicesManager.ShowAchievementsUI ();

	}

	public void SetSoundStatus() {

		if (toogleSound.isOn == true) {
			soundEnabled = true;
		} else {
			soundEnabled = false;
		}
			
		GameData.SetSound (soundEnabled);

		SoundManager.instance.soundEnabled = soundEnabled;
		// Muting leaves the stored volume untouched, so turning sound back on restores the slider
		// level.
		SoundManager.instance.audioSource.mute = !soundEnabled;

	}

	public void SetSoundVolume() {

		// The slider value goes straight into AudioSource.volume, which Unity clamps to the 0 to 1
		// range.
		soundVolume = sliderSound.value;

		GameData.SetSoundVolume (soundVolume);

		SoundManager.instance.audioSource.volume = soundVolume;

	}

	public void SetMusicStatus() {

		if (toogleMusic.isOn == true) {
			musicEnabled = true;
		} else {
			musicEnabled = false;
		}

		GameData.SetMusic (musicEnabled);

		MusicSoundManager.instance.musicEnabled = musicEnabled;
		MusicSoundManager.instance.audioSource.mute = !musicEnabled;

	}

	public void SetMusicVolume() {

		musicVolume = sliderMusic.value;

		GameData.SetMusicVolume (musicVolume);

		MusicSoundManager.instance.audioSource.volume = musicVolume;

	}

	public void SetGoogleAuthenticatedStatus() {

		if (Social.localUser.authenticated == true) {
			txtGoogleSignIn.text = textSignOut;
		} else {
			txtGoogleSignIn.text = textSignIn;
		}

	}

	public void SetControlType() {

		// Any control type other than Tilt or Touch is left as it is, but it is still saved and
		// shown.
		if (controlType == CarControl.ControlType.Tilt) {
			controlType = CarControl.ControlType.Touch;
		} else if (controlType == CarControl.ControlType.Touch) {
			controlType = CarControl.ControlType.Tilt;
		}

		GameData.SetControlType (controlType);

		labelControl.text = controlType.ToString ();


	}

}
