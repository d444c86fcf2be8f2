/*
 * Tests the Facebook rewards dialog by clicking its buttons and checking credits, button sprites,
 * flyup texts and logged events. The constructor builds the dialog from bare objects, steps one
 * frame and opens it, on top of the fresh player and scene that the base class gives each test.
 * Tests then click buttons, simulate the app resuming through OnApplicationPause, and step frames
 * so that timed objects can finish.
 */
using Engine;
using UnityEngine;
using Xunit;

public class FBViralDialogTests : GameTest
{
	private FBViralDialog Dialog;

	public FBViralDialogTests()
	{
		Dialog = Make<FBViralDialog>();
		Dialog.LogInButton = Button();
		Dialog.LikeButton = Button();
		Dialog.InviteButton = Button();
		Dialog.CloseButton = Button();
		Dialog.FriendRewardAmount = Make<tk2dTextMesh>();
		Dialog.FriendIndividualAmount = Make<tk2dTextMesh>();
		Dialog.LogInRewardAmount = Make<tk2dTextMesh>();
		Dialog.LikeRewardAmount = Make<tk2dTextMesh>();
		Dialog.Content = new GameObject("Content");
		Dialog.LogInButton.transform.localPosition = new Vector3(10, 20, 0);
		// The FlyupText prefab, kept under an inactive holder, holds its text as a child.
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// With its holder inactive, the prefab gets no Awake, Start or Update, and
		// FindObjectOfType skips it, so Flyup only ever finds copies made from it.
		Dialog.FlyupTextPrefab = Make<FlyupText>(prefabs.transform);
		Dialog.FlyupTextPrefab.Text = Make<tk2dTextMesh>(Dialog.FlyupTextPrefab);
		// This frame runs Start on the active behaviours before Open is called.
		Frames.Step();
		Dialog.Open();
	}

	private static tk2dTextMesh Flyup()
	{
		var flyup = (FlyupText)Object.FindObjectOfType(typeof(FlyupText));
		return flyup == null ? null : flyup.Text;
	}

	private static double Credits
	{
		get { return User.GetResource("Credits").Count; }
	}

	[Fact]
	public void OpeningShowsTheGiftsAndTheButtonsFirstStates()
	{
		Assert.Equal("50,000", Dialog.FriendRewardAmount.text);
		Assert.Equal("(Earn 50 credits per invitation)", Dialog.FriendIndividualAmount.text);
		// These amounts are read from committedText, which changes only when Commit runs, so these
		// lines also check that the dialog committed them.
		Assert.Equal("500", Dialog.LikeRewardAmount.committedText);
		Assert.Equal("1,000", Dialog.LogInRewardAmount.committedText);
		Assert.Equal(new[] { "facebookconnect", "like", "invitefriends" }, new[] { Sprite(Dialog.LogInButton), Sprite(Dialog.LikeButton), Sprite(Dialog.InviteButton) });
		Assert.True(Dialog.Content.activeSelf);
		Assert.Contains("Event fbEarnCreditsDialogView playerLevel=1", Log.ToString());

		// With FBInvite at 2, reopening is expected to double both amounts and to switch to the
		// per-friend wording.
		User.LastBundleConfig.Experiments["FBInvite"] = 2;
		Dialog.Open();
		Assert.Equal("100,000", Dialog.FriendRewardAmount.text);
		Assert.Equal("(Earn 100 credits per friend)", Dialog.FriendIndividualAmount.text);
	}

	[Fact]
	public void LoggingInGrantsTheLoginRewardOnce()
	{
		Dialog.LogInButton.Click();

		Assert.True(FB.IsLoggedIn);
		Assert.Equal(1000, Credits);
		Assert.Equal("+1000 Credits", Flyup().text);
		// The flyup is expected at the log-in button's position, one unit lower in z.
		Assert.Equal(new Vector3(10, 20, -1), Flyup().transform.parent.position);
		Assert.Equal(1, Count("Playing CreditsRollUp"));
		Assert.Equal("done", Sprite(Dialog.LogInButton));
		Assert.False(Dialog.LogInButton.enabled);
		// At the default 1/32-second step this runs 36 frames, since 35 frames only reach 1.09375
		// s.
		Frames.Run(1.1f);
		Assert.Null(Flyup());

		Dialog.LikeButton.Click();
		Assert.Equal(1000, Credits);
		Assert.Null(Flyup());
	}

	[Fact]
	public void ALikeSeenOnResumeIsRewardedOnce()
	{
		FB.LikedPages.Add(UserManager.FAN_PAGE_ID);
		Dialog.LikeButton.Click();
		Assert.Equal("https://www.facebook.com/" + UserManager.FAN_PAGE_ID + "?ref=app", Application.OpenedURL);
		Assert.Equal(1000, Credits);

		// Two resumes with the page liked should pay the 500 like reward only once, taking 1000 to
		// 1500.
		Frames.OnApplicationPause(false);
		Frames.OnApplicationPause(false);

		Assert.Equal(1500, Credits);
		Assert.Equal(1, User.GetResource("LikeRewardGranted").Count);
		Assert.Equal(2, Count("Playing CreditsRollUp"));
		Assert.Equal("done", Sprite(Dialog.LikeButton));
	}

	[Fact]
	public void InvitingSendsToTheFriendsNotYetInvited()
	{
		FB.Friends.AddRange(new[] { "ann", "bob", "cy" });
		Dialog.LogInButton.Click();
		Frames.Run(1.1f);
		Dialog.InviteButton.Click();

		Assert.Equal(new[] { "ann", "bob", "cy" }, User.InvitedFriends);
		Assert.Equal(3, User.GetResource("Invites_Sent").Count);
		// 1000 from logging in plus 50 for each of the three friends gives 1150.
		Assert.Equal(1150, Credits);
		Assert.Equal("done", Sprite(Dialog.InviteButton));
		Assert.Equal("+150 Credits", Flyup().text);

		UserManager.Instance.Save(true);
		// After a save and a fresh start, no friend is left to invite, so the invited list is
		// expected to persist.
		NewStart();
		UserManager.Instance.FBLogin(result => { });
		Assert.Empty(UserManager.Instance.GetValidInviteFriends());
	}

	[Fact]
	public void InviteBountiesStopAtFiftyThousand()
	{
		User.LastBundleConfig.Experiments["FBInvite"] = 2;
		User.GetResource("InviteBountyTotal").Count = 49950;
		FB.Friends.AddRange(new[] { "ann", "bob" });
		Dialog.InviteButton.Click();

		Assert.Equal(1100, Credits);
		Assert.Equal(50050, User.GetResource("InviteBountyTotal").Count);
		Assert.Equal("done", Sprite(Dialog.InviteButton));
	}

	[Fact]
	public void WithoutLoginTheButtonsGoBackToTheirFirstStates()
	{
		FB.LikedPages.Add(UserManager.FAN_PAGE_ID);
		Dialog.LikeButton.Click();
		Frames.OnApplicationPause(false);
		FB.IsLoggedIn = false;

		Dialog.Open();

		Assert.Equal(new[] { "facebookconnect", "like", "invitefriends" }, new[] { Sprite(Dialog.LogInButton), Sprite(Dialog.LikeButton), Sprite(Dialog.InviteButton) });
		Assert.True(Dialog.LogInButton.enabled && Dialog.LikeButton.enabled);
	}

	[Fact]
	public void ClosingHidesTheContent()
	{
		bool closed = false;
		Dialog.OnClose += () => closed = true;

		Dialog.CloseButton.Click();

		Assert.True(closed);
		Assert.False(Dialog.Content.activeSelf);
	}
}
