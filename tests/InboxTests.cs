// The inbox: the server's messages kept on disk once each, a reward collected once, the daily reward on a new day.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InboxTests : GameTest
{
	[Fact]
	public void ServerMessagesArriveOnceSurviveARestartPayOnceAndTheDailyRewardComesNextDay()
	{
		LoadMapAndRegister();
		MessageService service = Find<MessageService>();
		Until(() => service.Messages.Count == 2 && File.Exists(Saved("Messages/unread.bytes")));
		Assert.Equal(new[] { "Welcome!", "Create your own levels" }, service.Messages.Select(m => m.Title).OrderByDescending(t => t));

		// a restart loads them from disk, and syncing again adds none
		Restart();
		service = Find<MessageService>();
		Assert.Equal(2, service.Messages.Count);
		Frames(400);
		Assert.Equal(2, service.Messages.Count);

		Press(Named<Button>("Inbox"));
		MessageInboxEntry welcome = Find<MessageInboxPanel>().messagesList.GetComponentsInChildren<MessageInboxEntry>().Single(e => e.TitleText.text == "Welcome!");
		Tap(welcome.GetComponent<Toggle>());
		MessageInboxDetail detail = Find<MessageInboxDetail>();
		Assert.Equal("Here are some coins to start with.", detail.bodyText.text);
		Assert.Equal("+20", detail.actionButton.GemsAmountText.text);
		Press(detail.actionButton.GetComponent<Button>());
		Press(detail.actionButton.GetComponent<Button>());
		Assert.Equal(20u, Player.Instance.CurrentAmountGems());
		Assert.Equal("Create your own levels", service.Messages.Single().Title);

		// the last session was yesterday: the next start brings the daily reward
		Frames(70);
		string playerFile = Saved("Player/instance.bytes");
		File.WriteAllBytes(playerFile, SessionDateMovedBack(File.ReadAllBytes(playerFile), TimeSpan.FromDays(1)));
		Restart();
		Frames(2);
		Message daily = Find<MessageService>().Messages.First();
		Assert.Equal("Daily Reward", daily.Title);
		Assert.Equal(2 * GameConfig.Instance.gemsDailyReward, daily.Action.ValueUInt);

		// a message's "go to a screen" action: a button with its label and no coins; pressed, the message is read
		Find<MessageService>().AddMessage(Message.FromJSONObject(new JSONObject("{\"id\":\"screen\",\"title\":\"New portal\",\"body\":\"Have a look.\","
			+ "\"createdAt\":\"2020-01-01T00:00:00Z\",\"actionPath\":\"GoToScreen/Portal\",\"actionLabel\":\"Show\"}")));
		Press(Named<Button>("Inbox"));
		Tap(Find<MessageInboxPanel>().messagesList.GetComponentsInChildren<MessageInboxEntry>().Single(e => e.TitleText.text == "New portal").GetComponent<Toggle>());
		detail = Find<MessageInboxDetail>();
		Assert.Equal("Show", detail.actionButton.ButtonText.text);
		Assert.False(detail.actionButton.GemsRoot.gameObject.activeSelf);
		Press(detail.actionButton.GetComponent<Button>());
		Assert.DoesNotContain(Find<MessageService>().Messages, m => m.Title == "New portal");

		// a message's "play a level" action: another player's level opened in the solve scene
		string level = UploadLevel(NewPlayer(), MultiplayerPortal.PortalType.First);
		Find<MessageService>().AddMessage(Message.FromJSONObject(new JSONObject("{\"id\":\"play\",\"title\":\"Try this\",\"body\":\"A level for you.\","
			+ "\"createdAt\":\"2020-01-01T00:00:00Z\",\"actionPath\":\"PlayLevel/" + level + "\",\"actionLabel\":\"Play\"}")));
		Press(Named<Button>("Inbox"));
		Tap(Find<MessageInboxPanel>().messagesList.GetComponentsInChildren<MessageInboxEntry>().Single(e => e.TitleText.text == "Try this").GetComponent<Toggle>());
		detail = Find<MessageInboxDetail>();
		Assert.Equal("A level for you.", detail.bodyText.text);
		Assert.Equal("Play", detail.actionButton.ButtonText.text);
		Press(detail.actionButton.GetComponent<Button>());
		Until(() => Application.loadedLevelName == "CommunityLevelSolveScene" && Find<LevelManager>().CurrentLevel != null);
		Assert.Equal(level, Find<LevelManager>().CurrentLevel.backendIdentifier);
	}

	// The player's file holds the last session's date as DateTime.ToBinary(); the clock can't be set, so the date is moved
	static byte[] SessionDateMovedBack(byte[] bytes, TimeSpan by)
	{
		for (int i = 0; i + 8 <= bytes.Length; i++) {
			long value = BitConverter.ToInt64(bytes, i);
			DateTime date;
			try { date = DateTime.FromBinary(value); } catch (ArgumentException) { continue; }
			if (date.Kind == DateTimeKind.Local && Math.Abs((DateTime.Now - date).TotalMinutes) < 10) {
				BitConverter.GetBytes((date - by).ToBinary()).CopyTo(bytes, i);
				return bytes;
			}
		}
		throw new InvalidOperationException("no session date in the player's file");
	}
}
