/*
 * Points this object's Canvas at the camera tagged RearMirrorCamera, reachable through the static
 * instance set in Awake.
 */
using UnityEngine;

public class SecondCameraCanvas : MonoBehaviour {

	public static SecondCameraCanvas instance;

	private Canvas canvas;

	void Awake() {

		instance = this;

		canvas = gameObject.GetComponent<Canvas> ();

	}

	public void SetRearMirroBorder() {

		canvas.worldCamera = GameObject.FindGameObjectWithTag ("RearMirrorCamera").GetComponent<Camera>();

	}
}
