/*
 * Camera rig that follows the target along z every frame and eases its height and tilt when
 * entering or leaving a tunnel. EnterTunnel and ExitTunnel stop any running transition coroutines
 * by name before starting new ones, so a quick enter followed by an exit never leaves two
 * coroutines fighting over the transform.
 */
using UnityEngine;
using System.Collections;

public class FollowTarget : MonoBehaviour
{
	[HideInInspector]
	public Transform target;

	public Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);

	public Vector3 cameraPosition = new Vector3(0.0f, 6.0f, -5.0f);
	public Vector3 cameraRotation = new Vector3(36.0f, 0.0f, 0.0f);

	public Vector3 cameraPositionTunnel = new Vector3(0.0f, 4.0f, -5.0f);
	public Vector3 cameraRotationTunnel = new Vector3(33f, 0.0f, 0.0f);

	void LateUpdate()
	{
		// x and y are taken from the camera's own position, so only z tracks the target and
		// ChangeCameraPosition can move y without being overwritten here.
		this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, 
		                                                 this.gameObject.transform.position.y,
		                                                 this.target.position.z) + this.offset;

	}

	public void EnterTunnel()
	{
		StopCoroutine("RotateMe");
		StartCoroutine("RotateMe", true);

		StopCoroutine("ChangeCameraPosition");
		StartCoroutine("ChangeCameraPosition", true);
	}

	public void ExitTunnel()
	{
		StopCoroutine("RotateMe");
		StartCoroutine("RotateMe", false);

		StopCoroutine("ChangeCameraPosition");
		StartCoroutine("ChangeCameraPosition", false);
	}

	IEnumerator RotateMe(bool tunnel)
	{
		Quaternion fromAngle = transform.rotation;   
		float rotateSeconds = 1.0f;
		Quaternion toAngle = Quaternion.Euler(tunnel ? cameraRotationTunnel : cameraRotation);

		// t grows by the frame time divided by rotateSeconds, so the turn takes about one second;
		// the assignment after the loop then snaps to the exact angle.
		for(float t = 0f; t < 1.0f; t += Time.deltaTime/rotateSeconds){     //while you want to rotate
			transform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
			
			yield return null;                                    
		}

		transform.rotation = toAngle;
	}

	IEnumerator ChangeCameraPosition(bool tunnel)
	{
		float yObjective = 0f;
		float yChangeStep = 0.1f;

		if(tunnel)
		{
			yObjective = cameraPositionTunnel.y;
			// Entering the tunnel lowers y by 0.1 per frame toward cameraPositionTunnel.y, and
			// leaving it raises y toward cameraPosition.y. Max and Min clamp the final step, so
			// with the defaults the move from 6 to 4 takes about 20 frames and ends exactly on 4.
			yChangeStep *= -1f;
		}
		else
		{
			yObjective = cameraPosition.y;
		}

		if(!Mathf.Approximately(transform.position.y, yObjective))
		{
			do
			{
				float y = tunnel ? Mathf.Max(transform.position.y + yChangeStep, yObjective) : Mathf.Min(transform.position.y + yChangeStep, yObjective);
				transform.position = new Vector3(transform.position.x, y, transform.position.z);
				yield return 0;
			}while(!Mathf.Approximately(transform.position.y, yObjective));
		}
	}
}
