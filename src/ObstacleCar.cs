/*
 * Traffic car that drives forward at a speed picked at random from carSpeeds. It moves through its
 * Rigidbody only while the game is Playing and stops its animation otherwise. Once it falls more
 * than deactivateOffset (20) behind the player, it returns its id to GameController.carIdsNoActive
 * and deactivates. When it enters another car's box trigger whose centre sits at negative local z,
 * it takes on that car's velocity, so the two travel at the same speed. The lane-change and brake
 * helpers are protected, for use by subclasses.
 */
using UnityEngine;

public class ObstacleCar : MonoBehaviour 
{
	private float carSpeed;
	public float[] carSpeeds = new float[3] {55f, 60f , 65f};

	private float brakeForce = 5f;
	private float xSpeed = 3f;
	protected float rotationSpeed = 3f;
	protected float rotationAngleZ = 5f;
	protected float rotationAngleY = 7f;

	private Vector3 speed;

	private Rigidbody rigidbodyObj;

	private Animation animationComponent;

	[HideInInspector]
	public int lane;

	private float goalLaneXPosition;

	public int commonLevel;

	[HideInInspector]
	public int carId;

	private float deactivateOffset = 20f;

	void OnEnable()
	{
		this.goalLaneXPosition = this.transform.position.x;
	}
		
	void Awake()
	{
		this.carSpeed = this.carSpeeds[Random.Range(0, this.carSpeeds.Length)];

		// carSpeeds are in km/h and dividing by 3.6 gives m/s, so 60 becomes about 16.7 units per
		// second.
		this.carSpeed = this.carSpeed / 3.6f;

		speed = new Vector3(0.0f, 0.0f, this.carSpeed);

		this.rigidbodyObj = this.gameObject.GetComponent<Rigidbody>();

		this.animationComponent = this.gameObject.GetComponent<Animation>();
	}

	void Start()
	{
		// The id is parsed from the name after its last underscore, the same way as for balls.
		this.carId = int.Parse(this.name.Substring(this.name.LastIndexOf("_") + 1));
	}

	void Update()
	{
		if(this.transform.position.z < GameController.instance.playerTransform.position.z - this.deactivateOffset)
		{
			GameController.instance.carIdsNoActive.Add(this.carId);
			this.gameObject.SetActive(false);
		}

		if(GameController.instance.gameState != GameController.GameState.Playing)
		{
			this.animationComponent.Stop();
		}
		else if(!this.animationComponent.isPlaying)
		{
			this.animationComponent.Play();
		}
	}

	void FixedUpdate()
	{
		if(GameController.instance.gameState == GameController.GameState.Playing)
		{
			// The velocity is applied with MovePosition scaled by the step time, so the car moves
			// by speed units per second.
			this.rigidbodyObj.MovePosition(this.rigidbodyObj.position + this.speed * Time.deltaTime);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Car" && col.GetType() == typeof(BoxCollider))
		{
			Vector3 colliderPosition = ((BoxCollider)col).center;
			ObstacleCar carCollider = col.gameObject.GetComponent<ObstacleCar>();

			if(colliderPosition.z < 0)
			{
				// Only a box trigger set behind the other car's centre counts, so touching its
				// front does not copy its speed.
				this.speed = carCollider.speed;
			}
		}
	}

	protected void MoveLeft()
	{
		this.speed = new Vector3(- this.xSpeed, 0.0f, this.carSpeed);
	}
	
	protected void MoveRight()
	{
		this.speed = new Vector3(this.xSpeed, 0.0f, this.carSpeed);
	}

	protected void MoveStraight()
	{
		this.speed = new Vector3(0.0f, 0.0f, this.carSpeed);
	}

	protected void Brake()
	{
		// Braking clears any sideways motion and cuts forward speed by brakeForce (5), so 16.7
		// drops to 11.7.
		this.speed = new Vector3(0.0f, 0.0f, this.carSpeed - this.brakeForce);
	}
}
