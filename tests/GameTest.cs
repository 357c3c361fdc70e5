using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, on a clean save, with the log captured.</summary>
public abstract class GameTest
{
	readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Social.localUser.refuseSignIn = false;
		Input.acceleration = new Vector3(0f, 0f, 0f);
		Input.SetTouches();
		Restart();
	}

	/// <summary>The app launched anew, on what is saved now.</summary>
	protected static void Restart()
	{
		Do("relaunch");
	}

	protected string Log { get { return log.ToString(); } }

	protected int Count(string text) { return Log.Split('\n').Count(line => line.Contains(text)); }

	protected static void Do(params string[] lines)
	{
		foreach(string line in lines)
		{
			Session.Do(line);
		}
	}

	protected static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Do("frames 2");
	}

	/// <summary>A run on the highway, past the 3-2-1-GO countdown.</summary>
	protected static void Run(int frames = 0)
	{
		Load("Highway");
		Do("frames " + (80 + frames));
	}

	protected static GameObject Find(string name, string parent = null)
	{
		return Engine.Objects.FirstOrDefault(o => o.name == name && (parent == null || (o.transform.parent != null && o.transform.parent.name == parent)));
	}

	protected static string Text(string name, string parent = null) { return Find(name, parent).GetComponent<Text>().text; }

	protected static Transform Player { get { return GameController.instance.playerTransform; } }
}
