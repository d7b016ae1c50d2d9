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
		Directory.CreateDirectory(SaveFolder);
		StartGame();
	}

	// Every object gone, the paths, prefabs and scenes registered anew (autoPlay: as the example's --autoplay)
	protected void StartGame(bool autoPlay = false)
	{
		EngineHost.Reset();
		GameStart.Register(Path.Combine(Root, "Assets"), SaveFolder, autoPlay);
	}

	// The game quit and started again on the same device (save folder): every object gone, the map loaded afresh
	protected void Restart()
	{
		StartGame();
		Load("CampaignScene");
	}

	protected string Saved(string file)
	{
		return Path.Combine(SaveFolder, file);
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

	// A finger on a control and lifted off it, as the event system delivers them: pointer down; pointer up, then a click
	protected static void Hold(Component control)
	{
		ExecuteEvents.Execute(control.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
		Frames(1);
	}

	protected static void Release(Component control)
	{
		PointerEventData lifted = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(control.gameObject, lifted, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(control.gameObject, lifted, ExecuteEvents.pointerClickHandler);
		Frames(1);
	}

	protected static void Tap(Component control)
	{
		Hold(control);
		Release(control);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	protected static T Named<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static bool Showing(Component popup, string trigger = "Show")
	{
		return popup.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(trigger);
	}

	// The map loaded, once the player is registered with the server; the player's id
	protected string LoadMapAndRegister()
	{
		Load("CampaignScene");
		Until(() => Player.Instance.ExistsInBackend());
		return Player.Instance.BackendId;
	}

	// A request to the server stand-in as another player or a look at its state (a POST when a form is given); its reply
	protected static WWW ServerRequest(string path, WWWForm form = null)
	{
		WWW www = form == null ? new WWW(GameServerHost.DefaultUrl + path) : new WWW(GameServerHost.DefaultUrl + path, form);
		SpinWait.SpinUntil(() => www.isDone);
		return www;
	}

	// Its reply as JSON, not an error (posted when fields are given, name/value pairs)
	protected static JSONObject Server(string path, params string[] fields)
	{
		WWWForm form = new WWWForm();
		for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
		return Server(path, fields.Length > 0 ? form : null);
	}

	protected static JSONObject Server(string path, WWWForm form)
	{
		WWW www = ServerRequest(path, form);
		Assert.True(www.error == null, path + ": " + www.error);
		return new JSONObject(www.text);
	}

	protected static string NewPlayer()
	{
		return Server("/Player/CreateNew", "platform", "test")["id"].str;
	}

	// Uploads a level written by the game's Level code (an empty new one if none), as the given player; the level's id
	protected static string UploadLevel(string playerId, MultiplayerPortal.PortalType portal, Level level = null)
	{
		if (level == null) {
			level = new Level();
			level.GenerateNewLocalIdentifier();
		}
		WWWForm form = new WWWForm();
		form.AddField("playerId", playerId);
		form.AddField("portalId", MultiplayerPortal.PortalFromType(portal).Id);
		using (MemoryStream stream = new MemoryStream()) {
			using (BinaryWriter writer = new BinaryWriter(stream)) level.ToBinaryWriter(writer);
			form.AddBinaryData("file", stream.ToArray());
		}
		form.AddBinaryData("image", new Texture2D(4, 4).EncodeToPNG(), "image.png", "image/png");
		return Server("/Level/Upload", form)["id"].str;
	}
}
