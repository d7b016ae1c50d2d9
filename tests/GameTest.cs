using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, as the example does, with its own save folder, against the game server stand-in.
public abstract class GameTest : IDisposable
{
	public static readonly string Root = FindRoot();
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		GameServerHost.EnsureStarted(Path.Combine(Root, "tests", "server-start.json"));
		EngineHost.Reset();
		Directory.CreateDirectory(SaveFolder);
		GameStart.Register(Path.Combine(Root, "Assets"), SaveFolder);
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
	}

	// The checkout this file was built from
	static string FindRoot([CallerFilePath] string thisFile = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(thisFile));
	}

	// Loads a scene as Application.LoadLevel does and runs its first frame
	protected void Load(string scene)
	{
		Application.LoadLevel(scene);
		Frames(2);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) EngineHost.Step(1f / 60f);
	}

	// Steps frames (letting requests to the server finish) until the condition holds
	protected static void Until(Func<bool> condition, double seconds = 10)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition()) {
			if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException("condition not reached");
			EngineHost.Step(1f / 60f);
			Thread.Sleep(1);
		}
	}

	// A tap on a button, as the event system delivers it (inactive or non-interactable buttons ignore it)
	protected static void Press(Button button)
	{
		ExecuteEvents.Execute(button.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		Frames(1);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
