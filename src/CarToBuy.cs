/*
 * Builds a shop entry from the CarControl on objCar at Awake, so the shop shows that car's own
 * name, maxSpeed, xSpeed and brakeStep.
 */
using UnityEngine;

public class CarToBuy : MonoBehaviour 
{
	public GameObject objCar;
	
	private CarControl carControl;
	
	[HideInInspector]
	public string carName;

	[HideInInspector]
	public float speed;
	
	[HideInInspector]
	public float handling;
	
	[HideInInspector]
	public float braking;

	public int price;

	public bool unlocked;

	// Use this for initialization
	void Awake ()
	{
		this.carControl = this.objCar.GetComponent<CarControl>();

		this.carName = this.objCar.name;

		this.speed = this.carControl.maxSpeed;
		this.handling = this.carControl.xSpeed;
		this.braking = this.carControl.brakeStep;

		// A car ticked unlocked in the Inspector stays unlocked; any other car takes its saved
		// state from GameData.
		if(!this.unlocked)
		{
			this.unlocked = GameData.GetCarUnloked(this.carName);
		}
	}
}
