// The host's part of a session: starts the game on the first scene, runs frames and turns the user's
// actions, one a line, into what Unity would deliver (taps, keys, tilt, touches, physics contacts).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Session
{
	/// <summary>
	/// There are 50 frames to a second of play. Gaining 0.1 m/s a frame, the Hatchback reaches its
	/// cap of about 36.1 m/s after some 361 frames.
	/// </summary>
	public const float frameTime = 0.02f;

	/// <summary>A fresh start: every object gone, ads started anew, the random seed set, the title scene loaded.
	/// What is saved stays, as on a device.</summary>
	public static void Start()
	{
		Scenes.Register();
		Engine.Reset();
		AdsManager.isStarted = false;
		// A fixed seed makes ball and car spawns repeat from run to run.
		UnityEngine.Random.InitState(1);
		// LoadScene only marks Title as pending. The first frame loads it at its end, and the
		// second gives the new behaviours their Start.
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
		Engine.Frame(frameTime);
		Engine.Frame(frameTime);
	}

	public static void Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		switch(words[0])
		{
			case "frames":
				// A missing or non-numeric count throws here, and Program reports it.
				for(int i = int.Parse(words[1]); i > 0; i--)
				{
					Engine.Frame(frameTime);
				}
				return;
			case "key":
				// Enum.Parse is case-sensitive, so a misspelled key name throws.
				Input.PressKey(Enum.Parse<KeyCode>(words[1]));
				return;
			case "tilt":
				Input.acceleration = new Vector3(Number(words[1]), 0f, 0f);
				return;
			case "touch":
				// Each number is one finger's x position on the screen.
				Input.SetTouches(words.Skip(1).Select(Number).ToArray());
				return;
			case "network":
				Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				return;
			case "screen":
				Screen();
				return;
			case "relaunch":
				Start();
				return;
			case "saved":
				PlayerPrefs.SetSaved(words[1], string.Join(" ", words.Skip(2)));
				return;
		}
		// click and set name one object; collide, enter and exit name two. The first name not
		// found is the one reported, so "click Ghost X" reports Ghost.
		int objects = words[0] == "click" || words[0] == "set" ? 1 : 2;
		GameObject[] named = words.Skip(1).Take(objects).Select(Find).ToArray();
		int unknown = Array.IndexOf(named, null);
		string missing = unknown < 0 ? null : words[1 + unknown];
		// A bad verb or too few words is reported before any missing object.
		if(words.Length < 3 || !new[] { "click", "set", "collide", "enter", "exit" }.Contains(words[0]))
		{
			Console.WriteLine("unknown action: " + line);
		}
		else if(missing != null)
		{
			Console.WriteLine("no object named " + missing);
		}
		else if(words[0] == "click")
		{
			// The method is called on every behaviour of the object, with the fourth word or null.
			// If nothing receives it, SendMessage logs that.
			named[0].SendMessage(words[2], words.Length > 3 ? words[3] : null);
		}
		else if(words[0] == "set")
		{
			Set(named[0], words[2]);
		}
		else if(words[0] == "collide")
		{
			// Each side gets a Collision naming the other, as a physics contact reaches both
			// bodies.
			named[0].SendMessage("OnCollisionEnter", new Collision(named[1]), SendMessageOptions.DontRequireReceiver);
			named[1].SendMessage("OnCollisionEnter", new Collision(named[0]), SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// The first object moves into (or out of) the second one's trigger.
			string message = words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
			// OrderBy is stable and false sorts first, so the first trigger collider is used, or
			// the first solid one if there is none. An obstacle car therefore hands over its rear
			// trigger, not its body.
			Collider trigger = named[1].GetComponents<Collider>().OrderBy(c => !c.isTrigger).First();
			named[0].SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
			named[1].SendMessage(message, named[0].GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
		}
	}

	static GameObject Find(string name)
	{
		// Engine.Objects holds only active objects, in creation order. Children of hidden panels
		// cannot be named, and the earliest of several objects with the same name wins.
		return Engine.Objects.FirstOrDefault(o => o.name == name);
	}

	static float Number(string word)
	{
		// Invariant culture makes "0.5" read the same in every locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>A toggle ("on"/"off") or slider changed by the user, then its On Value Changed.</summary>
	static void Set(GameObject widget, string value)
	{
		Toggle toggle = widget.GetComponent<Toggle>();
		Slider slider = widget.GetComponent<Slider>();
		if(toggle != null)
		{
			// Any word other than "on" turns a toggle off.
			toggle.isOn = value == "on";
		}
		else if(slider != null)
		{
			slider.value = Number(value);
		}
		Action changed;
		if(Scenes.onValueChanged.TryGetValue((Behaviour)toggle ?? slider, out changed))
		{
			changed();
		}
	}

	/// <summary>What the screen shows: panels, texts, widgets, what is heard, the cameras, and the cars and balls on the road.</summary>
	static void Screen()
	{
		foreach(GameObject o in Engine.Objects)
		{
			// Objects are shown as parent.name, one level deep only.
			string name = (o.transform.parent == null ? string.Empty : o.transform.parent.name + ".") + o.name;
			Text text = o.GetComponent<Text>();
			if(Scenes.panels.Contains(o))
			{
				Console.WriteLine("  panel " + name);
			}
			if(text != null && text.text.Length > 0)
			{
				Console.WriteLine("  text " + name + ": " + text.text.Replace("\r\n", " "));
			}
			Toggle toggle = o.GetComponent<Toggle>();
			Slider slider = o.GetComponent<Slider>();
			Button button = o.GetComponent<Button>();
			if(toggle != null)
			{
				Console.WriteLine("  toggle " + name + ": " + (toggle.isOn ? "on" : "off"));
			}
			if(slider != null)
			{
				Console.WriteLine("  slider " + name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
			}
			if(button != null && !button.interactable)
			{
				Console.WriteLine("  button " + name + ": disabled");
			}
			AudioSource audio = o.GetComponent<AudioSource>();
			Camera camera = o.GetComponent<Camera>();
			if(audio != null && audio.enabled)
			{
				Console.WriteLine("  audio " + name + ": " + (audio.isPlaying ? "playing" : "paused") + ", volume " + audio.volume.ToString(CultureInfo.InvariantCulture) + (audio.mute ? ", muted" : string.Empty));
			}
			if(camera != null && camera.enabled)
			{
				Canvas canvas = Engine.Objects.Select(c => c.GetComponent<Canvas>()).FirstOrDefault(c => c != null && c.worldCamera == camera);
				string angle = " x angle " + o.transform.eulerAngles.x.ToString("F1", CultureInfo.InvariantCulture);
				// A negative first entry in the projection matrix, an x scale below zero, is
				// printed as "mirrored".
				Console.WriteLine("  camera " + name + " " + o.transform.position + angle + (camera.projectionMatrix[0, 0] < 0f ? " mirrored" : string.Empty) + (canvas != null ? " canvas " + canvas.name : string.Empty));
			}
			if(o.GetComponent<PlayerTitle>() != null)
			{
				Console.WriteLine("  title car " + name + " " + o.transform.position);
			}
			if(o.tag == "Player" || o.tag == "Car" || o.tag == "Ball")
			{
				bool burning = o.tag == "Ball" && o.transform.Find("fireEffect").gameObject.activeSelf;
				string engine = o.tag == "Player" ? " engine pitch " + o.GetComponent<AudioSource>().pitch.ToString("F1", CultureInfo.InvariantCulture) : string.Empty;
				Console.WriteLine("  " + o.tag.ToLowerInvariant() + " " + o.name + " " + o.transform.position + engine + (burning ? " burning" : string.Empty));
			}
		}
	}
}
