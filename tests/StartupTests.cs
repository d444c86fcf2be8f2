/*
 * Covers startup: choosing between disk and built-in configs, loading and saving the user, and
 * where the lobby cards come from. PreLobby builds the UI camera and a PreLobbyLogic with its
 * camera and progress bar. WriteDiskConfigs writes game and bundle configs of the given version
 * into persistent data. Run frames a single loader coroutine between two short time steps so it
 * can be checked alone.
 */
using System.Collections;
using System.IO;
using Engine;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
	private PreLobbyLogic PreLobby()
	{
		Make<UILogic>().Camera = Make<Camera>();
		PreLobbyLogic preLobby = Make<PreLobbyLogic>();
		preLobby.LoadCam = Make<Camera>();
		preLobby.ProgressBar = Make<tk2dUIProgressBar>();
		return preLobby;
	}

	private void WriteDiskConfigs(int version)
	{
		File.WriteAllText(Application.persistentDataPath + "/Game.bytes", "<Game Version=\"" + version + "\"><Level Num=\"1\" Exp=\"0\" /><Level Num=\"2\" Exp=\"10\" /></Game>");
		File.WriteAllText(Application.persistentDataPath + "/Bundles.bytes", "<Bundles Version=\"" + version + "\" LobbyCardsVersion=\"1\"><Gift Name=\"LikeReward\" Count=\"7\" /></Bundles>");
	}

	private void Run(IEnumerator routine)
	{
		Frames.Run(0.1f);
		Make<UILogic>().StartCoroutine(routine);
		Frames.Run(0.1f);
	}

	[Fact]
	public void StartLoadsNewerDiskConfigsAndTheUserThenAsksForTheLobbyLoader()
	{
		// Version 2 is newer, so the disk values win: 10 experience reaches level 2 and LikeReward
		// counts 7. The user is then saved to User.json and the LobbyLoader level is requested.
		WriteDiskConfigs(2);
		PreLobbyLogic preLobby = PreLobby();
		Frames.Run(1f);

		Assert.Equal("LobbyLoader", Application.loadedLevelName);
		Assert.Equal(1f, preLobby.ProgressBar.Value);
		Assert.Equal(2, GameConfig.Instance.CalculateLevelForExp(10).Level.LevelNum);
		Assert.Equal(7, User.LastBundleConfig.GetGift("LikeReward").Count);
		Assert.Contains("User Loaded - " + User.UserID, Log.ToString());
		Assert.Contains(User.UserID, File.ReadAllText(Application.persistentDataPath + "/User.json"));
	}

	[Fact]
	public void DiskConfigsOfTheSameVersionLeaveTheBuiltInOnes()
	{
		// With version 1 the built-in configs stay: 10 experience is still level 1 and LikeReward
		// keeps 500.
		WriteDiskConfigs(1);
		PreLobbyLogic preLobby = PreLobby();
		Run(preLobby.LoadGameConfig());
		Run(preLobby.LoadBundleConfig(User));

		Assert.Contains("Game file loaded locally", Log.ToString());
		Assert.Contains("Bundle file loaded locally", Log.ToString());
		Assert.Equal(1, GameConfig.Instance.CalculateLevelForExp(10).Level.LevelNum);
		Assert.Equal(500, User.LastBundleConfig.GetGift("LikeReward").Count);
	}

	[Fact]
	public void LobbyCardsComeFromTheCacheOnlyWhenThatVersionIsCached()
	{
		PreLobbyLogic preLobby = PreLobby();
		Run(preLobby.LoadLobbyCards());
		Assert.Contains("Lobby cards loaded locally", Log.ToString());

		// Caching version 1 of the lobby card bundle makes the next load read from the cache and
		// set LobbyCardData.
		WWW.LoadFromCacheOrDownload(PlatformConstants.S3_BASE + "/Content/1.0/Android/LobbyCards.unity3d", 1);
		Run(preLobby.LoadLobbyCards());
		Assert.Contains("Lobby cards loaded from cache", Log.ToString());
		Assert.NotNull(LobbyLogic.LobbyCardData);
	}
}
