/*
 * Trigger volume that recycles balls and cars leaving it: each one's id is returned to its pool's
 * inactive list and the object is deactivated.
 */
using UnityEngine;

public class ObjectDestructor : MonoBehaviour 
{
	void OnTriggerExit(Collider col) 
	{
		if(col.tag == "Ball")
		{
			BallGenerator.instance.ballIdsNoActive.Add(col.gameObject.GetComponent<Ball>().ballId);
			// The fire effect is switched off so that a reused ball does not appear burning.
			col.gameObject.GetComponent<Ball>().fireEffect.SetActive(false);
			col.gameObject.SetActive(false);
		}
		else if(col.tag == "Car")
		{
			GameController.instance.carIdsNoActive.Add(col.gameObject.GetComponent<ObstacleCar>().carId);
			col.gameObject.SetActive(false);
		}


	}
}
