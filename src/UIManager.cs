/*
 * Shows the in-game HUD and its overlays: speed, distance and score readouts, high-speed and
 * close-call popups, and the pause, game-over and rate-us panels. Other scripts call its Update
 * and Show methods through the static instance. Button handlers pause through GameController,
 * reload scenes, or write rate-us choices to GameData. Resuming runs a countdown coroutine of
 * about two seconds that unpauses only when it reaches GO!, and pausing stops that coroutine by
 * name, which works because it is also started by name. Point popups are animated by coroutines
 * that move and then reset the shared points label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// With ExecuteInEditMode, Awake and Start also run in the editor, so Start's panel visibility also
/// applies while the scene is being edited.
/// </summary>
[ExecuteInEditMode]
public class UIManager : MonoBehaviour {

	public static UIManager instance;

	[Header("Data")]
	public GameObject objDataPanel;
	public Text textScore;
	public Text textSpeed;
	public Text textDistance;

	[Header("High Speed and combos")]
	public GameObject objHighSpeed;
	public Text textHighSpeed;
	public Text textCloseCallPoints;
	public RectTransform transformCloseCallPoints;
	public GameObject objCloseCallCombo;
	public Text textCloseCallCombo;

	[Header("Control")]
	public GameObject objControlTilt;
	public GameObject objControlTouch;

	[Header("GameOver")]
	public GameObject objGameOver;
	public Text textTotalScore;
	public Text textTotalDistance;
	public Text textTotalCloseCalls;
	public Text textTotalHighSpeed;
	public Text textTotalExplosions;
	public Text textTotalCash;
	public Text textCashDistance;
	public Text textCashCloseCalls;
	public Text textCashHighSpeed;
	public Text textCashExplosions;
	public Text textCurrentCash;

	[Header("Pause")]
	public GameObject objPause;
	public Text textResumeCooldown;

	[Header("Loading")]
	public GameObject loadingPanel;

	[Header("Rate Us Dialog")]
	public GameObject rateUsDialog;
	public Text textRateUs;

	void Awake() {

		instance = this;

	}
		
	void Start () {

		objDataPanel.SetActive (true);
		objPause.SetActive (false);
		objGameOver.SetActive (false);
		objHighSpeed.SetActive (false);
		objCloseCallCombo.SetActive (false);

		// Clears the points and countdown labels so nothing shows until an event fills them.
		textCloseCallPoints.text = string.Empty;
		textResumeCooldown.text = string.Empty;

		// Builds the rate-us prompt from the product name in upper case, split over two lines with
		// CRLF.
		textRateUs.text = "IF YOU LIKE " + Application.productName.ToUpperInvariant() + "\r\nPLEASE RATE US ON THE STORE!";

	}

	public void ButtonPauseClick () {

		GameController.instance.SetPaused (true);

		// A countdown still running would unpause the game behind the pause menu.
		StopCoroutine ("ResumeGame");
		textResumeCooldown.text = string.Empty;

		SoundManager.instance.PlayClipButton();

		objPause.SetActive (true);
		objDataPanel.SetActive (false);

	}

	public void ButtonRestartClick() {

		SoundManager.instance.PlayClipButton();

		// The loading panel is shown before the synchronous LoadScene call reloads the active
		// scene by name, which restarts the level.
		loadingPanel.SetActive (true);
		UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

	}

	public void ButtonResumeClick() {

		SoundManager.instance.PlayClipButton();

		objPause.SetActive (false);
		objDataPanel.SetActive (true);

		ShowResumeCountDown ();

	}

	public void ShowResumeCountDown() {

		StartCoroutine ("ResumeGame");

	}

	/// <summary>
	/// The timer counts down from 2 by frame time. "3" shows first, "2" at 1.5 s left, "1" at 1 s
	/// and "GO!" at 0.5 s. The label clears once the timer passes zero, about two seconds in all.
	/// </summary>
	IEnumerator ResumeGame() {

		float timer = 2;
		textResumeCooldown.text = "3";

		while (timer >= 0) {

			timer -= Time.deltaTime;

			if (timer <= 0.5f) {
			
				textResumeCooldown.text = "GO!";

				// The state check keeps later GO! frames from calling SetPaused(false) again once
				// play has resumed.
				if (GameController.instance.gameState == GameController.GameState.Paused) {

					GameController.instance.SetPaused (false);

				}

			} else if (timer <= 1) {
			
				textResumeCooldown.text = "1";

			} else if (timer <= 1.5f) {

				textResumeCooldown.text = "2";

			}

			yield return 0;

		}

		textResumeCooldown.text = string.Empty;

	}

	public void ButtonExitClick() {

		SoundManager.instance.PlayClipButton();
	
		loadingPanel.SetActive (true);
		// Index 0 is the first scene in the build settings.
		UnityEngine.SceneManagement.SceneManager.LoadScene (0);

	}

	public void UpdateSpeed(float speed) {

		// Converts metres per second to km/h: 25 m/s × 3.6 = 90, shown as "90 km/h".
		textSpeed.text = Mathf.RoundToInt (speed * 3.6f) + " km/h";

	}

	public void UpdateDistance(float distance) {

		// Converts metres to kilometres with the "F" format, which uses the culture's default
		// number of decimals; 1234 m gives "1.23 km" with two.
		textDistance.text = (distance / 1000).ToString ("F") + " km";

	}

	public void UpdateScore(float score) {

		textScore.text = Mathf.RoundToInt (score).ToString();

	}

	public void UpdateHighSpeedTime(float timeOnHighSpeed) {

		// Any positive time shows the panel with the seconds in "F" format; zero or a negative
		// value hides it.
		if (timeOnHighSpeed > 0) {

			if (!objHighSpeed.activeSelf) {

				objHighSpeed.SetActive (true);

			}

			textHighSpeed.text = timeOnHighSpeed.ToString ("F");

		} else {

			objHighSpeed.SetActive (false);

		}

	}

	public void UpdateCloseCall(int points) {

		if (points > 0) {
		
			// Each call starts a new coroutine by name, so several popups can run at once; each
			// one resets the points label position at its start and end.
			StartCoroutine ("CloseCall", points);

			textCloseCallPoints.text = "+" + points;

		} else {

			textCloseCallPoints.text = string.Empty;

		}
			
	}

	public void UpdateCloseCallCombo(int combo) {

		// A combo of 1 or less hides the counter, so it appears only for values of 2 or more.
		if (combo > 1) {

			if (!objCloseCallCombo.activeSelf) {

				objCloseCallCombo.SetActive (true);

			}

			textCloseCallCombo.text = combo.ToString();

		} else {

			objCloseCallCombo.SetActive (false);

		}

	}

	/// <summary>
	/// Over about 0.4 s the points label rises one unit per frame while the combo text's alpha
	/// drops by 30/255 per frame. Both are restored once the timer passes zero.
	/// </summary>
	IEnumerator CloseCall(int points) {

		float timer = 0.40f;

		textCloseCallCombo.color = new Color (textCloseCallCombo.color.r, textCloseCallCombo.color.g, 
											  textCloseCallCombo.color.b, 1f);

		transformCloseCallPoints.localPosition = new Vector3 (0, 0, 0);

		textCloseCallPoints.text = "+" + points;

		while (timer >= 0) {

			timer -= Time.deltaTime;

			transformCloseCallPoints.localPosition = new Vector3 (0, transformCloseCallPoints.localPosition.y + 1, 0);

			textCloseCallCombo.color = new Color (textCloseCallCombo.color.r, textCloseCallCombo.color.g,
				textCloseCallCombo.color.b, textCloseCallCombo.color.a - 30f / 255f);

			yield return 0;

		}

		textCloseCallPoints.text = string.Empty;

		textCloseCallCombo.color = new Color (textCloseCallCombo.color.r, textCloseCallCombo.color.g, 
			textCloseCallCombo.color.b, 1f);

		transformCloseCallPoints.localPosition = new Vector3 (0, 0, 0);

	}

	public void UpdateExplosion(int points) {

		if (points > 0) {

			StartCoroutine ("ExplosionPoints", points);

			textCloseCallPoints.text = "+" + points;

		} else {

			textCloseCallPoints.text = string.Empty;

		}

	}

	/// <summary>
	/// Runs the same rise-and-reset animation as CloseCall on the shared points label, without
	/// changing the combo text.
	/// </summary>
	IEnumerator ExplosionPoints(int points) {

		float timer = 0.40f;

		transformCloseCallPoints.localPosition = new Vector3 (0, 0, 0);

		textCloseCallPoints.text = "+" + points;

		while (timer >= 0) {

			timer -= Time.deltaTime;

			transformCloseCallPoints.localPosition = new Vector3 (0, transformCloseCallPoints.localPosition.y + 1, 0);

			yield return 0;

		}

		textCloseCallPoints.text = string.Empty;

		transformCloseCallPoints.localPosition = new Vector3 (0, 0, 0);

	}

	public void SetControlTypeToTilt() {

		objControlTilt.SetActive (true);
		objControlTouch.SetActive (false);

	}

	public void SetControlTypeToTouch() {

		objControlTilt.SetActive (false);
		objControlTouch.SetActive (true);

	}

	/// <summary>
	/// Distance is converted from metres to km. Cash values use "n0", with group separators and no
	/// decimals, so 12345 gives "12,345" in en-US. The HUD and both control overlays are hidden.
	/// </summary>
	public void ShowGameOverWindow(float totalScore, float totalDistance, int totalCloseCalls, float totalHighSpeed, int totalExplosions,
								   int cashDistance, int cashCloseCalls, int cashHighSpeed, int cashExplosions,
								   int totalCash, int currentCash) {

		textTotalScore.text = Mathf.RoundToInt (totalScore).ToString();
		textTotalDistance.text = (totalDistance / 1000).ToString("F");

		textTotalCloseCalls.text = totalCloseCalls.ToString();
		textTotalHighSpeed.text = totalHighSpeed.ToString("F");
		textTotalExplosions.text = totalExplosions.ToString();

		textCashDistance.text = cashDistance.ToString("n0");
		textCashCloseCalls.text = cashCloseCalls.ToString("n0");
		textCashHighSpeed.text = cashHighSpeed.ToString("n0");
		textCashExplosions.text = cashExplosions.ToString("n0");

		textTotalCash.text = totalCash.ToString("n0");
		textCurrentCash.text = currentCash.ToString("n0");

		objGameOver.SetActive (true);
		objDataPanel.SetActive (false);
		objControlTilt.SetActive (false);
		objControlTouch.SetActive (false);

	}

	public void ShowRateUsDialog() {

		rateUsDialog.SetActive (true);

	}

	public void ButtonYesRateUs() {

		rateUsDialog.SetActive (false);

		// Saving false here and in ButtonNoRateUs turns the dialog off in GameData.
		// ButtonMaybeRateUs leaves the flag and calls NumPlaysData's ResetNumDays instead.
		GameData.SetShowRateUsDialog (false);

		Application.OpenURL ("market://details?id=com.example.carsoccerleague");

	}

	public void ButtonMaybeRateUs() {

		rateUsDialog.SetActive (false);

		NumPlaysData.instance.ResetNumDays ();

	}

	public void ButtonNoRateUs() {

		rateUsDialog.SetActive (false);

		GameData.SetShowRateUsDialog (false);

	}

}
