using UnityEngine;

public class SmoothFollowTitle : MonoBehaviour
{
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public Vector3 cameraRotation;

	void LateUpdate ()
	{
		if (target == null)
		{
			return;
		}

		float wantedHeight = target.position.y + height;
		float currentHeight = transform.position.y;
		// Height eases toward the target's height plus height, with a larger heightDamping
		// converging faster.
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		Quaternion angles = Quaternion.Euler(this.cameraRotation);
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Placed distance units back along cameraRotation's forward, then the eased height
		// replaces y.
		transform.position -= angles * Vector3.forward * distance;
		
		// Set the height of the camera

		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		
		transform.LookAt (target);
	}
}
