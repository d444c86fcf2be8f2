// The start: the host's part, done as the Unity scenes would. It builds each scene's objects, steps the
// frames, and the game prints what it logs.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
		PlatformConstants.S3_BASE = "file://" + Path.Combine(AppContext.BaseDirectory, "content");

		// The PreLobby scene.
		UILogic ui = new GameObject("UI").AddComponent<UILogic>();
		ui.Camera = new GameObject("UICamera").AddComponent<Camera>();
		tk2dUIProgressBar bar = new GameObject("ProgressBar").AddComponent<tk2dUIProgressBar>();
		PreLobbyLogic preLobby = new GameObject("PreLobby").AddComponent<PreLobbyLogic>();
		preLobby.LoadCam = new GameObject("LoadCamera").AddComponent<Camera>();
		preLobby.ProgressBar = bar;
		StepUntilLevel("LobbyLoader");
		Debug.Log("Progress: " + bar.Value);
		UnityEngine.Object.Destroy(preLobby.gameObject);

		// The LobbyLoader scene.
		LobbyLoaderLogic loader = new GameObject("LobbyLoader").AddComponent<LobbyLoaderLogic>();
		loader.LoadCam = preLobby.LoadCam;
		loader.ProgressBar = bar;
		StepUntilLevel("Lobby1");
		Frames.Step();
		Debug.Log("Progress: " + bar.Value + ", UI camera shown: " + ui.Camera.gameObject.activeSelf);
		UnityEngine.Object.Destroy(loader.gameObject);

		// The Lobby1 scene.
		new GameObject("Lobby").AddComponent<LobbyLogic>();
		Frames.Step();
	}

	private static void StepUntilLevel(string level)
	{
		for (int frame = 0; Application.loadedLevelName != level; frame++)
		{
			if (frame == 1000)
			{
				throw new TimeoutException("The level " + level + " was never loaded.");
			}
			Frames.Step();
		}
		Debug.Log("Level loaded: " + level);
	}
}
