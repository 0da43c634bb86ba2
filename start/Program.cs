// The start: registers the scenes, loads the garage, runs the player loop and reads typed commands,
// the stand-in for the screen, mouse and keyboard. Settings: DRIFT_DATA (the data folder, read by
// the engine stand-in), DRIFT_SCORE_SERVER (the score server's URL; unset, the start runs the
// stand-in score server on a free loopback port) and DRIFT_PLATFORM (the device, e.g. Android).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	// Frames that run after each typed command: a player's click takes half a second.
	public const int FramesPerCommand = 25;

	// The start paces the loop at 0.02 s a frame, as a game runs; the tests run it flat out.
	public static bool RealTime;

	static ScoreServer.ScoreServer server;

	public static int Main(string[] args)
	{
		RealTime = true;
		string platform = Environment.GetEnvironmentVariable("DRIFT_PLATFORM");
		if (!string.IsNullOrEmpty(platform))
		{
			Application.platform = Enum.Parse<RuntimePlatform>(platform);
		}
		Boot(Environment.GetEnvironmentVariable("DRIFT_SCORE_SERVER"));
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Execute(line);
		}
		PlayerPrefs.Save();
		if (server != null)
		{
			server.Dispose();
		}
		return 0;
	}

	// Registers the scenes with the score server's URL (the stand-in's own when none is given) and opens the garage.
	public static void Boot(string scoreServerUrl)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (string.IsNullOrEmpty(scoreServerUrl))
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			server = ScoreServer.ScoreServer.Start(0, Path.Combine(Application.persistentDataPath, "scores.txt"));
			scoreServerUrl = server.Url;
		}
		Scenes.Register(scoreServerUrl);
		Application.LoadLevel("menu");
		Run(FramesPerCommand);
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames && !Engine.quit; i++)
		{
			Engine.Frame();
			if (RealTime)
			{
				Thread.Sleep(20);
			}
		}
	}

	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		try
		{
			switch (words[0])
			{
				case "show":
					Show();
					return;
				case "wait":
					Run(int.Parse(words[1]));
					return;
				case "hold":
					Hold(words[1].Split(','), int.Parse(words[2]));
					return;
				case "tilt":
					Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0f, 0f);
					break;
				case "set":
					Set(words[1], words.Length > 2 ? words[2] : "");
					break;
				default:
					Press(words[0], words.Length > 1 ? line.Trim().Substring(words[0].Length + 1) : null);
					break;
			}
		}
		catch (TargetInvocationException e)
		{
			// A script's exception is printed and the game goes on, as in the engine's loop.
			Console.WriteLine(e.InnerException);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
		{
			Console.WriteLine("? " + line.Trim() + ": " + e.Message);
			return;
		}
		Run(FramesPerCommand);
	}

	// Prints the loaded scene and every active text on the screen or in the world.
	static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (!string.IsNullOrEmpty(t.text))
			{
				Console.WriteLine(t.name + ": " + t.text.Replace("\n", "\\n"));
			}
		}
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			if (!string.IsNullOrEmpty(t.text))
			{
				Console.WriteLine(t.name + ": " + t.text);
			}
		}
	}

	static void Hold(string[] keys, int frames)
	{
		foreach (string key in keys)
		{
			Input.SetKey(Enum.Parse<KeyCode>(key), true);
		}
		Run(frames);
		foreach (string key in keys)
		{
			Input.SetKey(Enum.Parse<KeyCode>(key), false);
		}
	}

	// Moves a slider or fills an input field, which calls what the scene wired to it.
	static void Set(string name, string value)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			Console.WriteLine("? no active object " + name);
		}
		else if (target.GetComponent<Slider>() != null)
		{
			target.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
		}
		else if (target.GetComponent<InputField>() != null)
		{
			target.GetComponent<InputField>().text = value;
		}
	}

	// A button: the public method of the first active component of that type.
	static void Press(string button, string arg)
	{
		string[] parts = button.Split('.');
		Type type = typeof(Car).Assembly.GetType(parts[0]);
		UnityEngine.Object component = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
		MethodInfo method = type == null ? null : type.GetMethod(parts[parts.Length - 1], BindingFlags.Public | BindingFlags.Instance);
		if (component == null || method == null)
		{
			Console.WriteLine("? no button " + button);
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[parameters.Length];
		if (parameters.Length == 1)
		{
			values[0] = Convert.ChangeType(arg ?? "", parameters[0].ParameterType, CultureInfo.InvariantCulture);
		}
		object result = method.Invoke(component, values);
		if (result is System.Collections.IEnumerator routine)
		{
			((MonoBehaviour)component).StartCoroutine(routine);
		}
	}
}
