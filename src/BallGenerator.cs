/*
 * Keeps a pool of five ball copies, made inactive in Awake, and each AddBall call puts one idle
 * ball, picked at random, 80 m ahead of the given z. ballIdsNoActive holds the indexes of idle
 * balls and AddBall removes one, so once all are out it does nothing until indexes are put back.
 * The x position is drawn between CarControl.instance's limits, so the player car must already be
 * awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallGenerator : MonoBehaviour 
{
	public static BallGenerator instance;

	public GameObject ballPrefab;
	public int numBalls = 5;
	public float distanceAhead = 80f;

	private List<GameObject> ballInstanceList = new List<GameObject>();

	[HideInInspector]
	public List<int> ballIdsNoActive = new List<int>();

	void Awake()
	{
		instance = this;

		GameObject newBall;
		for(int i = 0; i < this.numBalls; i++)
		{
			newBall = Instantiate(this.ballPrefab);
			newBall.name = "Ball_" + i.ToString();
			newBall.SetActive(false);
			this.ballInstanceList.Add(newBall);
			this.ballIdsNoActive.Add(i);
		}
	}

	public void AddBall(float playerPositionZ)
	{
		if(this.ballIdsNoActive.Count == 0)
		{
			return;
		}

		int randomId = Random.Range(0, this.ballIdsNoActive.Count);
		int ballId = this.ballIdsNoActive[randomId];
		this.ballIdsNoActive.RemoveAt(randomId);

		GameObject ball = this.ballInstanceList[ballId];

		// A burnt-out ball still has the flag set, and Ball.Update would switch it off again.
		ball.GetComponent<Ball>().imOnFire = false;

		ball.transform.position = new Vector3(Random.Range(CarControl.instance.minPositionX, CarControl.instance.maxPositionX),
		                                      0f,
		                                      playerPositionZ + this.distanceAhead);
		ball.SetActive(true);
	}
}
