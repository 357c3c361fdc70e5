/*
 * Mirrors this camera's image by multiplying its projection matrix by a scale of cameraScale,
 * which is -1 on x by default, before each cull.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class InvertCamera : MonoBehaviour 
{
	Camera cameraObj;
	
	public Vector3 cameraScale = new Vector3(-1f, 1f, 1f);
	
	// Use this for initialization
	void Start () 
	{
		cameraObj = GetComponent<Camera>();
	}
	
	void OnPreCull () 
	{
		// Resetting the matrices first stops the scale from compounding frame after frame.
		cameraObj.ResetWorldToCameraMatrix ();
		cameraObj.ResetProjectionMatrix ();
		cameraObj.projectionMatrix = cameraObj.projectionMatrix * Matrix4x4.Scale(cameraScale);
	}
	
	void OnPreRender () 
	{
		// Mirroring reverses triangle winding, so culling is inverted while this camera renders
		// and restored afterwards for other cameras.
		GL.invertCulling = true;
	}
	
	void OnPostRender () 
	{
		GL.invertCulling = false;
	}
}
