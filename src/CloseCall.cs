/*
 * Scores a close call each time a car leaves this trigger.
 */
using UnityEngine;

public class CloseCall : MonoBehaviour 
{
	void OnTriggerExit(Collider col) 
	{
		if(col.tag == "Car")
		{
			ScoreManager.instance.AddCloseCall();
		}
	}
}
