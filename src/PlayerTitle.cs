/*
 * Drives the title-screen car forward at a constant 10 km/h, converted to m/s in Awake, by moving
 * its Rigidbody each physics step.
 */
using UnityEngine;

public class PlayerTitle : MonoBehaviour 
{
	private Vector3 speed;

	private float carSpeed = 10.0f;

	private Rigidbody rigidbodyObj;

	void Awake()
	{
		this.carSpeed = this.carSpeed / 3.6f;

		speed = new Vector3(0.0f, 0.0f, this.carSpeed);

		this.rigidbodyObj = this.gameObject.GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		this.rigidbodyObj.MovePosition(this.rigidbodyObj.position + this.speed * Time.deltaTime);
	}
}
