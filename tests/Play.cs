// Drives the game as the start does: a data folder of its own, the start's scenes and its typed commands.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static readonly ScoreServer.ScoreServer server = ScoreServer.ScoreServer.Start();

	// The tests block their thread while the game's web requests complete on the pool.
	static Play()
	{
		ThreadPool.SetMinThreads(16, 16);
	}
	public static string Data;

	// A first start on a fresh data folder, with the score server the test names or a shared one.
	public static void Fresh(string scoreServerUrl = null)
	{
		Data = Path.Combine(Path.GetTempPath(), "drift-" + Guid.NewGuid().ToString("N"));
		Restart(scoreServerUrl);
	}

	// The program ends and starts again on the same data folder.
	public static void Restart(string scoreServerUrl = null)
	{
		Environment.SetEnvironmentVariable("DRIFT_DATA", Data);
		Engine.Reset();
		Program.Boot(scoreServerUrl ?? server.Url);
	}

	// Types lines into the start and returns what it printed.
	public static string Type(params string[] lines)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			foreach (string line in lines)
			{
				Program.Execute(line);
			}
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// Runs frames until the condition holds, giving the score server time to answer.
	public static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 1000 && !condition(); i++)
		{
			Engine.Frame();
			Thread.Sleep(2);
		}
		Assert.True(condition());
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
