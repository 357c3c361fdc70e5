/*
 * A pooled ball that catches fire when the player hits it and then blows up any car it touches
 * before burning out. A Player collision starts a fire timer and shows the fire effect. While the
 * ball is on fire, a Car collision spawns an explosion, returns the car's id to
 * GameController.carIdsNoActive, hides the car and scores an explosion. Update returns the ball's
 * own id to BallGenerator.ballIdsNoActive and deactivates it once it is far behind the player or
 * its fire runs out.
 */
using UnityEngine;

public class Ball : MonoBehaviour 
{
	public GameObject fireEffect;
	public GameObject explosionEffect;

	[HideInInspector]
	public bool imOnFire;

	[HideInInspector]
	public int ballId;

	private float onFireTimer;

	private float deactivateOffset = 10f;

	private float timeOnFire = 4f;

	void Start()
	{
		this.imOnFire = false;
		this.fireEffect.SetActive(false);

		// The id is the integer after the last underscore in the object name, so "Ball_12" gives
		// 12; a name with no underscore is parsed whole and throws unless it is all digits.
		this.ballId = int.Parse(this.name.Substring(this.name.LastIndexOf("_") + 1));
	}

	void Update()
	{
		// The ball is recycled once it is more than deactivateOffset (10) units behind the player
		// on z; the early return skips the fire check for that frame.
		if(this.transform.position.z < GameController.instance.playerTransform.position.z - this.deactivateOffset)
		{
			BallGenerator.instance.ballIdsNoActive.Add(this.ballId);
			this.fireEffect.SetActive(false);
			this.gameObject.SetActive(false);
			return;
		}

		if(this.imOnFire)
		{
			if(this.onFireTimer <= 0f)
			{
				BallGenerator.instance.ballIdsNoActive.Add(this.ballId);
				this.fireEffect.SetActive(false);
				this.gameObject.SetActive(false);
			}
		}

		// The timer keeps counting down even when the ball is not burning, which is harmless
		// because each Player hit resets it to timeOnFire (4 seconds) before it is read.
		this.onFireTimer -= Time.deltaTime;
	}

	void OnCollisionEnter(Collision collision) 
	{
		if(GameController.instance.gameState == GameController.GameState.GameOver)
		{
			return;
		}

		if(collision.gameObject.tag == "Player")
		{
			this.imOnFire = true;
			this.onFireTimer = this.timeOnFire;
			this.fireEffect.SetActive(true);
			SoundManager.instance.PlayClipFireBall();
		}
		else if(collision.gameObject.tag == "Car")
		{
			if(this.imOnFire)
			{
				this.BlowUpCar(collision.gameObject);
				SoundManager.instance.PlayClipExplosion();
				GameController.instance.carIdsNoActive.Add(collision.gameObject.GetComponent<ObstacleCar>().carId);
				collision.gameObject.SetActive(false);
				ScoreManager.instance.AddExplosion();
			}
		}
	}

	private void BlowUpCar(GameObject car)
	{
		GameObject explosionEffectInstance = CFX_SpawnSystem.GetNextObject (explosionEffect, true);
		
		explosionEffectInstance.transform.position = car.transform.position;

		// The effect is first placed at the car and then lifted one unit, so it shows above the
		// car's body.
		explosionEffectInstance.transform.localPosition = new Vector3(explosionEffectInstance.transform.localPosition.x,
		                                                              explosionEffectInstance.transform.localPosition.y + 1f,
		                                                              explosionEffectInstance.transform.localPosition.z);
	}
}
