/*
 * Drives the player car. Each FixedUpdate while the game is Playing, it reads tilt or touches,
 * speeds up or brakes along z and moves the rigidbody. Each Update, it reports speed and distance
 * to UIManager and sets the engine pitch by speed band. A crash into a Car ends the run through
 * GameController and ScoreManager, a Ball only plays a sound, and Tunnel triggers tell the main
 * camera's FollowTarget.
 */
using UnityEngine;

public class CarControl : MonoBehaviour 
{
	public static CarControl instance;

	public enum ControlType { Tilt, Touch }

	// km/h
	public float maxSpeed = 130f;
	public float xSpeed = 4f;
	public float brakeStep = 0.3f;

	public float minPositionX = -5f;
	public float maxPositionX = 5f;

	// m/s
	[HideInInspector]
	public Vector3 speed;

	private float accelerationStep = 0.1f;

	private ControlType controlType;

	private Rigidbody rigidbodyObj;

	private PlayerSoundManager playerSoundManager;

	void Awake()
	{
		instance = this;

		// The control type is read once, here in Awake.
		this.controlType = GameData.GetControlType();

		this.rigidbodyObj = this.gameObject.GetComponent<Rigidbody>();

		this.playerSoundManager = this.gameObject.GetComponent<PlayerSoundManager>();
	}

	void Update()
	{
		UIManager.instance.UpdateSpeed(this.speed.z);
		UIManager.instance.UpdateDistance(this.transform.position.z);

		// For example, 20 m/s is 72 km/h, which falls in the normal pitch band.
		float speedInKmH = this.speed.z * 3.6f;

		if(speedInKmH < 50f)
		{
			this.playerSoundManager.UpdatePitchToLow();
		}
		else if(speedInKmH < 100f)
		{
			this.playerSoundManager.UpdatePitchToNormal();
		}
		else
		{
			this.playerSoundManager.UpdatePitchToFast();
		}
	}

	void FixedUpdate()
	{
		if(GameController.instance.gameState != GameController.GameState.Playing)
		{
			return;
		}

		float steer = 0f;
		bool braking = false;

		if(this.controlType == ControlType.Tilt)
		{
			steer = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
			// With tilt control, any touch at all brakes.
			braking = Input.touchCount > 0;
		}
		else
		{
			// A finger on one half steers to that side, fingers on both halves brake.
			bool touchLeft = false;
			bool touchRight = false;

			for(int i = 0; i < Input.touchCount; i++)
			{
				// Each finger counts for the half of the screen it is on.
				if(Input.GetTouch(i).position.x < Screen.width / 2f)
				{
					touchLeft = true;
				}
				else
				{
					touchRight = true;
				}
			}

			braking = touchLeft && touchRight;

			if(!braking && touchLeft)
			{
				steer = -1f;
			}
			else if(!braking && touchRight)
			{
				steer = 1f;
			}
		}

		float speedZ;

		if(braking)
		{
			// Braking takes brakeStep m/s off each physics step, down to 0. The Roadster's 0.5
			// stops it from 52.8 m/s in about 106 steps.
			speedZ = Mathf.Max(this.speed.z - this.brakeStep, 0f);
		}
		else
		{
			// Speed is in m/s while maxSpeed is in km/h, so 130 km/h caps it at about 36.1 m/s,
			// reached 0.1 a step.
			speedZ = Mathf.Min(this.speed.z + this.accelerationStep, this.maxSpeed / 3.6f);
		}

		// Sideways speed is set outright, not built up: tilt 0.5 with xSpeed 4 gives 2 m/s.
		this.speed = new Vector3(steer * this.xSpeed, 0.0f, speedZ);

		this.rigidbodyObj.MovePosition(this.rigidbodyObj.position + this.speed * Time.deltaTime);
	}

	void OnCollisionEnter(Collision collision) 
	{
		// The first Car crash sets GameOver, so later contacts are ignored and SetGameOver runs
		// once a run.
		if(GameController.instance.gameState != GameController.GameState.Playing)
		{
			return;
		}

		if(collision.gameObject.tag == "Car")
		{
			SoundManager.instance.PlayClipCrash();
			GameController.instance.gameState = GameController.GameState.GameOver;
			ScoreManager.instance.SetGameOver();
		}
		else if(collision.gameObject.tag == "Ball")
		{
			SoundManager.instance.PlayClipKickBall();
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Tunnel")
		{
			Camera.main.GetComponent<FollowTarget>().EnterTunnel();
		}
	}

	void OnTriggerExit(Collider col)
	{
		if(col.tag == "Tunnel")
		{
			Camera.main.GetComponent<FollowTarget>().ExitTunnel();
		}
	}
}
