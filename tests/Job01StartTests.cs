// Job 1, the start: the singletons, the player registered with the server and kept across a restart; and MapTest, the world map tests' base.
using System.IO;
using UnityEngine;
using Xunit;

public abstract class MapTest : GameTest
{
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
}

public class Job01StartTests : MapTest
{
	[Fact]
	public void PlayerRegistersOnceAndKeepsItsIdAcrossARestart()
	{
		string id = LoadMapAndRegister();
		Assert.Equal("Singletons(Clone)", Player.Instance.name);
		Assert.Same(Player.Instance.gameObject, GameConfig.Instance.gameObject);
		Assert.Equal(id, Server("/Player/WithID", "playerId", id)["id"].str);
		Until(() => File.Exists(Saved("Player/instance.bytes")));

		Restart();
		Assert.Equal(id, Player.Instance.BackendId);
		Frames(400);
		Assert.Equal(id, Player.Instance.BackendId);
	}
}
