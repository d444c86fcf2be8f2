/*
 * Covers loading a lobby background, machine cards on the map, map buttons, the level display and
 * notification jewels. Each test creates components with Make, moves simulated time forward with
 * Frames.Step or Frames.Run, and then checks object state or log text. LoadLobby points the user
 * at a lobby and builds the UI and loader objects. It runs the loader and asserts that the loader
 * switched to "Lobby1", hid the UI camera and filled its bar, then returns LobbyLogic.LobbyBG.
 * Card builds a MapCard, records its play event in Clicked and presses play, so card tests only
 * read Clicked afterward.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	/// <summary>
	/// Holds the last event raised by a card's play button. Tests set it to null first when they
	/// expect a click to raise nothing.
	/// </summary>
	private MachineClickedEvent Clicked;

	private static GameObject LoadLobby(string lobby)
	{
		User.CurrentLobby = lobby;
		// Clearing the level name means the later equality check can only pass if the loader set
		// "Lobby1" during this run.
		Application.loadedLevelName = null;
		UILogic ui = Make<UILogic>();
		ui.Camera = Make<Camera>();
		LobbyLoaderLogic loader = Make<LobbyLoaderLogic>();
		loader.LoadCam = Make<Camera>();
		loader.ProgressBar = Make<tk2dUIProgressBar>();
		// Runs enough simulated time for the loader to finish before the checks.
		Frames.Run(0.2f);
		Assert.Equal("Lobby1", Application.loadedLevelName);
		Assert.False(ui.Camera.gameObject.activeSelf);
		Assert.Equal(1f, loader.ProgressBar.Value);
		Frames.Reset();
		// Returns the background that LobbyLogic recorded. The cache test expects null when a
		// lobby cannot be found.
		return LobbyLogic.LobbyBG;
	}

	private MapCard Card(string machine, string description = "")
	{
		MapCard card = Make<MapCard>();
		card.MachineName = machine;
		card.LoadType = "Download";
		card.PlayButton = Button(card);
		// The animator is added so the locked case can prove that the card strips it from the play
		// button.
		card.PlayButton.gameObject.AddComponent<tk2dSpriteAnimator>();
		card.PlayButtonSprite = card.PlayButton.GetComponent<tk2dSprite>();
		card.DownloadProgressBar = Make<tk2dUIProgressBar>(card);
		card.DescriptionText = Make<tk2dTextMesh>(card);
		card.DescriptionText.text = description;
		card.HeaderSprite = Make<tk2dSprite>(card);
		card.LockedLevel = Make<tk2dTextMesh>(card);
		card.OnPlayClicked += (sender, e) => Clicked = e;
		// A frame runs first so the card has set itself up from these fields before play is
		// pressed.
		Frames.Step();
		card.PlayButton.Click();
		return card;
	}

	[Fact]
	public void ALocalLobbyLoadsFromResourcesAndIsShown()
	{
		Assert.Equal("Classic", LoadLobby("Classic").name);
		Make<LobbyLogic>();
		Frames.Step();
		Assert.Contains("Lobby background shown: Classic", Log.ToString());
	}

	[Fact]
	public void ARemoteLobbyIsDownloadedFromTheContentServer()
	{
		Assert.Equal("Jungle", LoadLobby("Jungle").name);
		// A lobby that is not built in is requested from the content base plus a
		// Content/1.0/Android/Lobbies path ending in the bundle name.
		Assert.Contains("Attempting to load remote lobby from: " + PlatformConstants.S3_BASE + "/Content/1.0/Android/Lobbies/Jungle.unity3d", Log.ToString());
	}

	[Fact]
	public void RemoteLobbiesComeFromTheCacheAndMissingOnesLeaveNoBackground()
	{
		string lobbies = Path.Combine(Application.persistentDataPath, "Content/1.0/Android/Lobbies");
		Directory.CreateDirectory(lobbies);
		File.WriteAllText(lobbies + "/Plain", "tk2dSprite");
		PlatformConstants.S3_BASE = "file://" + Application.persistentDataPath;
		User.LastBundleConfig = Bundles("<Lobby Name=\"Plain\" Version=\"1\" Filename=\"Plain\" IsRemote=\"true\" /><Lobby Name=\"Gone\" Version=\"1\" Filename=\"Gone.unity3d\" IsRemote=\"true\" />");

		Assert.Equal("Plain", LoadLobby("Plain").name);
		File.Delete(lobbies + "/Plain");
		// The file was deleted, so this second load can only succeed from the cached copy.
		Assert.Equal("Plain", LoadLobby("Plain").name);
		// Gone is declared but its file was never written. Nowhere is not declared at all. Both
		// give no background.
		Assert.Null(LoadLobby("Gone"));
		Assert.Null(LoadLobby("Nowhere"));
	}

	[Fact]
	public void AMachineCardPlaysOnlyUpToThePlayersLevel()
	{
		// Mayan is open at the starting experience. The click raises the event with the card's
		// name and "Download" load type, and the level label stays hidden.
		MapCard open = Card("Mayan");
		Assert.Equal("Mayan", Clicked.MachineName);
		Assert.Equal("Download", Clicked.LoadType);
		Assert.False(open.LockedLevel.gameObject.activeSelf);

		Clicked = null;
		// Pharaoh is locked at this experience. The click raises nothing, the sprite becomes
		// "locked", the animator is removed and the label shows the needed level, 5.
		MapCard locked = Card("Pharaoh");
		Assert.Null(Clicked);
		Assert.Equal("locked", locked.PlayButtonSprite.spriteName);
		Assert.Null(locked.PlayButtonSprite.GetComponent<tk2dSpriteAnimator>());
		Assert.Equal("5", locked.LockedLevel.committedText);
		Assert.True(locked.LockedLevel.gameObject.activeSelf);

		// A machine the config does not know gets the "lobby_100" sprite.
		Assert.Equal("lobby_100", Card("Unknown").PlayButtonSprite.spriteName);
	}

	[Fact]
	public void AMachineAtThePlayersLevelIsOpen()
	{
		// With 1000 experience Pharaoh's level is reached, so the same click goes through.
		User.Exp = 1000;
		Card("Pharaoh");
		Assert.Equal("Pharaoh", Clicked.MachineName);
	}

	[Fact]
	public void AHashDescriptionLiftsTheHeaderAndHidesTheText()
	{
		// A bare "#" puts the header at y -60, while "#-40" puts it at -40. With either, the
		// description text is hidden.
		MapCard lone = Card("Mayan", "#");
		MapCard forty = Card("Mayan", "#-40");

		Assert.Equal(-60, lone.HeaderSprite.transform.localPosition.y);
		Assert.Equal(-40, forty.HeaderSprite.transform.localPosition.y);
		Assert.False(forty.DescriptionText.gameObject.activeSelf);
	}

	[Fact]
	public void ACardWaitsForItsMachineDownloadThenPlays()
	{
		AssetBundleManager.Instance.RefreshBundleConfig();
		Assert.False(AssetBundleManager.Instance.IsMachineLoaded("Pharaoh"));
		MapCard card = Card("Pharaoh");
		// While the machine is not loaded, AwaitDownload shows the progress bar and holds back the
		// play event. After 0.3 s of frames the download finishes and the event arrives.
		card.StartCoroutine(card.AwaitDownload());
		Assert.True(card.DownloadProgressBar.gameObject.activeSelf);
		Assert.Null(Clicked);

		Frames.Run(0.3f);

		Assert.Equal("Pharaoh", Clicked.MachineName);
		Assert.True(AssetBundleManager.Instance.IsMachineLoaded("Mayan"));
	}

	[Fact]
	public void AFailedMachineDownloadStopsTheWait()
	{
		// "Lost" is declared with a bundle file that does not exist, so its download fails.
		User.LastBundleConfig = Bundles("<Machine Name=\"Lost\" Level=\"1\" Version=\"1\" Filename=\"Lost.unity3d\" />");
		AssetBundleManager.Instance.RefreshBundleConfig();
		MapCard card = Card("Lost");
		Clicked = null;
		card.StartCoroutine(card.AwaitDownload());

		Frames.Run(0.3f);

		Assert.True(AssetBundleManager.Instance.PromotedDownloadFailure);
		Assert.False(AssetBundleManager.Instance.IsMachineLoaded("Lost"));
		// The failure is flagged and the machine stays unloaded. The play event is still raised,
		// so the wait ends instead of hanging.
		Assert.Equal("Lost", Clicked.MachineName);
	}

	[Fact]
	public void MapButtonsPopTheirActionButtonInAndOut()
	{
		MapManager map = Make<MapManager>();
		map.ActionButtons = new[] { Make<MapButton>(), Make<MapButton>(), Make<MapButton>() };
		map.MapButtons = new[] { Make<MapButton>(), Make<MapButton>(), Make<MapButton>() };
		map.SlotMachines = new SlotMachineView[0];
		// Reads which action buttons are currently active, in order.
		Func<bool[]> shown = () => map.ActionButtons.Select(b => b.gameObject.activeSelf).ToArray();
		Frames.Step();
		// After the first frame only the first action button shows.
		Assert.Equal(new[] { true, false, false }, shown());

		// Clicking map button 2 shows only action button 2. It starts at scale 0.3, is partway
		// grown at 0.25 s and is exactly 1 at 0.5 s.
		map.MapButtons[2].RaiseClicked();
		Assert.Equal(new[] { false, false, true }, shown());
		Assert.Equal(0.3f, map.ActionButtons[2].transform.localScale.x);
		Frames.Run(0.25f);
		Assert.InRange(map.ActionButtons[2].transform.localScale.x, 0.31f, 1.2f);
		Frames.Run(0.25f);
		Assert.Equal(1f, map.ActionButtons[2].transform.localScale.x);

		// A second click on the same map button hides its action button, leaving none shown.
		map.MapButtons[2].RaiseClicked();
		Assert.Equal(new[] { false, false, false }, shown());
	}

	[Fact]
	public void TheLevelShownFollowsTheExperience()
	{
		LobbyLevelUI ui = Make<LobbyLevelUI>();
		ui.Numbers = Make<tk2dTextMesh>();
		// 299 experience shows level 2 and 300 shows level 3, so 300 is the boundary here.
		ui.Exp = 299;
		Assert.Equal("2", ui.Numbers.committedText);
		ui.Exp = 300;
		Assert.Equal("3", ui.Numbers.committedText);
	}

	[Fact]
	public void AJewelStaysHiddenUntilItsDate()
	{
		// "seen" has a date one day ahead and stays hidden. "fresh" has no stored date and is
		// shown.
		User.Dates["seen"] = DateTime.UtcNow.AddDays(1);
		NotifJewel seen = Make<NotifJewel>(), fresh = Make<NotifJewel>();
		seen.DateTimeKey = "seen";
		fresh.DateTimeKey = "fresh";
		Frames.Step();
		Assert.False(seen.gameObject.activeSelf);
		Assert.True(fresh.gameObject.activeSelf);

		// Trigger stores a hide-until date. After saving and restarting, the jewel stays hidden,
		// the date is about five to eight days ahead, and it is unchanged by the restart.
		fresh.Trigger();
		DateTime hiddenUntil = User.Dates["fresh"];
		UserManager.Instance.Save(true);
		NewStart();

		Assert.False(fresh.gameObject.activeSelf);
		Assert.InRange((hiddenUntil - DateTime.UtcNow).TotalDays, 4.99, 8);
		Assert.Equal(hiddenUntil, User.Dates["fresh"]);
	}
}
