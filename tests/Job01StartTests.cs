// Job 1, the start: the singletons, the player registered with the server and kept across a restart; and MapTest, the world map tests' base.
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public abstract class MapTest : GameTest
{
	protected string LoadMapAndRegister()
	{
		Load("CampaignScene");
		Until(() => Player.Instance.ExistsInBackend());
		return Player.Instance.BackendId;
	}

	// The server's player, as /Player/WithID answers
	protected static JSONObject ServerPlayer(string id)
	{
		WWWForm form = new WWWForm();
		form.AddField("playerId", id);
		WWW www = new WWW(GameServerHost.DefaultUrl + "/Player/WithID", form);
		SpinWait.SpinUntil(() => www.isDone);
		return new JSONObject(www.text);
	}

	// The game quit and started again on the same device (save folder): every object gone, the map loaded afresh
	protected void Restart()
	{
		EngineHost.Reset();
		GameStart.Register(Path.Combine(Root, "Assets"), SaveFolder);
		Load("CampaignScene");
	}

	protected string Saved(string file)
	{
		return Path.Combine(SaveFolder, file);
	}

	protected static T Named<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static bool Showing(Component popup, string trigger = "Show")
	{
		return popup.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(trigger);
	}
}

public class Job01StartTests : MapTest
{
	[Fact]
	public void PlayerRegistersOnceAndKeepsItsIdAcrossARestart()
	{
		string id = LoadMapAndRegister();
		Assert.Equal("Singletons(Clone)", Player.Instance.name);
		Assert.Same(Player.Instance.gameObject, GameConfig.Instance.gameObject);
		Assert.Equal(id, ServerPlayer(id)["id"].str);
		Until(() => File.Exists(Saved("Player/instance.bytes")));

		Restart();
		Assert.Equal(id, Player.Instance.BackendId);
		Frames(400);
		Assert.Equal(id, Player.Instance.BackendId);
	}
}
