// The start: does the host's part (paths, prefabs, scenes), loads a scene and steps the game's frames.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "CampaignScene";
		string saveFolder = "save";
		int frames = -1;
		bool autoPlay = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--save") saveFolder = args[++i];
			else if (args[i] == "--frames") frames = int.Parse(args[++i]);
			// the community portal the world map would have chosen before entering the editor or a community level
			else if (args[i] == "--portal") MultiplayerPortal.CurrentType = (MultiplayerPortal.PortalType)Enum.Parse(typeof(MultiplayerPortal.PortalType), args[++i]);
			else if (args[i] == "--autoplay") autoPlay = true;
			else scene = args[i];
		}
		Directory.CreateDirectory(saveFolder);
		GameStart.Register(Path.GetFullPath("Assets"), Path.GetFullPath(saveFolder), autoPlay);
		Application.LoadLevel(scene);
		for (int frame = 0; frames < 0 || frame < frames; frame++) {
			EngineHost.Step(1f / 60f);
			Thread.Sleep(16);
		}
		EngineHost.Quit();
	}
}
