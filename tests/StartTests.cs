// The start: the singletons, the player registered with the server and kept across a restart.
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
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

	[Fact]
	public void ASaveTheStorageRefusesLeavesLaterSavesWorking()
	{
		// the player's file can't be written at first (a folder in its place)
		Directory.CreateDirectory(Saved("Player/instance.bytes"));
		string id = LoadMapAndRegister();
		Frames(70);
		Directory.Delete(Saved("Player/instance.bytes"));

		// the next change (the server acknowledging the OpenUDID) is saved, and the id survives a restart
		Until(() => Player.Instance.AcknowledgedOpenUDID != null);
		Frames(70);
		Assert.True(File.Exists(Saved("Player/instance.bytes")));
		Restart();
		Assert.Equal(id, Player.Instance.BackendId);
	}
}
