/*
 * Runs a dialog that pays credits for a Facebook login, a page like and friend invites. Open fills
 * the reward labels from the user's bundle config, asks UserManager whether the like was made, and
 * sets each button's sprite and clickability through UpdateBlocks. Each button click logs a stats
 * event and, after a login if needed, grants the login reward before its own action; invites then
 * run as a chain of batches through InviteCallback. InviteTargets is shared by that chain and the
 * friend-update handler, which Start subscribes and OnDestroy removes.
 */
using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;

public class FBViralDialog : MonoBehaviour
{
    public tk2dUIItem LogInButton;
    public tk2dUIItem LikeButton;
    public tk2dUIItem InviteButton;
    public tk2dUIItem CloseButton;
    public tk2dClippedSprite InviteProgress;
    public tk2dTextMesh FriendRewardAmount;
    public tk2dTextMesh FriendIndividualAmount;
    public tk2dTextMesh LogInRewardAmount;
    public tk2dTextMesh LikeRewardAmount;
    public GameObject Content;
    public FlyupText FlyupTextPrefab;

    public event Action OnClose;
    public event Action OnCreditGrant; // When a credit flyup appears to reward credits

    /// <summary>
    /// Refreshed from GetValidInviteFriends on every friend update and after every invite batch; it
    /// decides both the Invite button state and whether the chain goes on.
    /// </summary>
    private List<FBFriend> InviteTargets;

    void Start()
    {
        LogInButton.OnClick += LogInButton_OnClick;
        LikeButton.OnClick += LikeButton_OnClick;
        InviteButton.OnClick += InviteButton_OnClick;
        CloseButton.OnClick += CloseButton_OnClick;
        UserManager.Instance.OnFBFriendsUpdated += Instance_OnFBFriendsUpdated;
    }

    void OnDestroy()
    {
        UserManager.Instance.OnFBFriendsUpdated -= Instance_OnFBFriendsUpdated;
    }

    private void CloseButton_OnClick()
    {
        Close();
    }

    private void InviteButton_OnClick()
    {
        StatsManager.Instance.LogEvent("fbInviteButtonClick", new Dictionary<string, object>() {
			{"playerLevel", UserManager.Instance.User.Level.LevelNum.ToString()}
		});

        // One callback serves both paths: it runs at once when already logged in, or is passed to
        // FBLogin. Nothing happens if login fails.
        Action<bool> callback = (loginSuccess) =>
        {
            if (loginSuccess)
            {
                // Called on every successful path; a flyup only appears when the granted amount is
                // above 0.
                GrantLoginReward();
                InviteChain();
            }
        };

        if (FB.IsLoggedIn)
        {
            callback(true);
        }
        else
        {
            UserManager.Instance.FBLogin(callback);
        }
    }

    private void InviteChain()
    {
        // Stays disabled until InviteCallback re-enables it, which blocks a second chain while a
        // batch is pending. The experiment value picks the gift key: 1 for InviteBounty, 2 for
        // InstallBounty.
        InviteButton.enabled = false;
        if (UserManager.Instance.GetExperiment("FBInvite") == 1)
        {
            UserManager.Instance.SendInvites(InviteTargets, "InviteBounty", InviteCallback);
        }
        else if (UserManager.Instance.GetExperiment("FBInvite") == 2)
        {
            UserManager.Instance.SendInvites(InviteTargets, "InstallBounty", InviteCallback);
        }
    }

    public void InviteCallback(int count, double reward)
    {
        InviteButton.enabled = true;
        // Refreshes InviteTargets before the chain check below. A batch that sent invites and
        // still leaves valid friends starts the next batch, and a batch that sends 0 ends the
        // chain.
        Instance_OnFBFriendsUpdated();
        if (count > 0)
        {
            UserManager.Instance.SetQuestResource("Invites_Sent", count, true);
        }
        if (count > 0 && InviteTargets.Count > 0)
        {
            InviteChain();
        }
        ShowInviteReward(reward);
    }

    private void LikeButton_OnClick()
    {
        StatsManager.Instance.LogEvent("fbLikeButtonClick", new Dictionary<string, object>() {
			{"playerLevel", UserManager.Instance.User.Level.LevelNum.ToString()}
		});

        Action<bool> callback = (loginSuccess) =>
        {
            if (loginSuccess)
            {
                GrantLoginReward();
                Application.OpenURL("https://www.facebook.com/" + UserManager.FAN_PAGE_ID + "?ref=app");
            }
        };

        if (FB.IsLoggedIn)
        {
            callback(true);
        }
        else
        {
            UserManager.Instance.FBLogin(callback);
        }
    }

    private void GrantLoginReward()
    {
        double reward = UserManager.Instance.GrantLoginReward();

        if (reward > 0)
        {
            // Count flyup from login button
            FlyupText text = Instantiate(FlyupTextPrefab, Vector3.zero, Quaternion.identity) as FlyupText;
            text.SmallMode = true;
            text.Fire("+" + reward + " Credits", LogInButton.transform.position + new Vector3(0, 0, -1));
            SlotsAudioManager.Instance.Play(Resources.Load("Audio/CreditsRollUp") as AudioClip);

            if (OnCreditGrant != null)
            {
                OnCreditGrant();
            }
        }
    }

    /// <summary>
    /// Shares its body with GrantLoginReward and ShowInviteReward apart from the button the flyup
    /// rises from. Amounts of 0 or less show nothing and raise no OnCreditGrant.
    /// </summary>
    private void ShowLikeReward(double amount)
    {
        if (amount > 0)
        {
            // Count flyup from like button
            FlyupText text = Instantiate(FlyupTextPrefab, Vector3.zero, Quaternion.identity) as FlyupText;
            text.SmallMode = true;
            text.Fire("+" + amount + " Credits", LikeButton.transform.position + new Vector3(0, 0, -1));
            SlotsAudioManager.Instance.Play(Resources.Load("Audio/CreditsRollUp") as AudioClip);

            if (OnCreditGrant != null)
            {
                OnCreditGrant();
            }
        }
    }

    private void ShowInviteReward(double amount)
    {
        if (amount > 0)
        {
            // Count flyup from invite button
            FlyupText text = Instantiate(FlyupTextPrefab, Vector3.zero, Quaternion.identity) as FlyupText;
            text.SmallMode = true;
            text.Fire("+" + amount + " Credits", InviteButton.transform.position + new Vector3(0, 0, -1));
            SlotsAudioManager.Instance.Play(Resources.Load("Audio/CreditsRollUp") as AudioClip);

            if (OnCreditGrant != null)
            {
                OnCreditGrant();
            }
        }
    }

    void Instance_OnFBFriendsUpdated()
    {
        // Invite stays clickable only while valid friends remain and InviteBountyTotal is below
        // the cap; otherwise the button shows done and is disabled.
        InviteTargets = UserManager.Instance.GetValidInviteFriends();
        if (InviteTargets.Count > 0 && UserManager.Instance.User.GetResource("InviteBountyTotal").Count < 50000) // Max payout for invite bounty
        {
            SetButtonToState(InviteButton, FBViralButtonState.Invite);
        }
        else
        {
            SetButtonToState(InviteButton, FBViralButtonState.Done);
        }
    }

    private void LogInButton_OnClick()
    {
        StatsManager.Instance.LogEvent("fbConnectButtonClick", new Dictionary<string, object>() {
			{"playerLevel", UserManager.Instance.User.Level.LevelNum.ToString()}
		});
        // Clicking while logged in only logs the event and refreshes the buttons. Otherwise the
        // blocks refresh now and again once FBLogin reports back.
        if (!FB.IsLoggedIn)
        {
            UserManager.Instance.FBLogin((result) =>
            {
                if (result)
                {
                    GrantLoginReward();
                }
                UpdateBlocks();
            });
        }
        UpdateBlocks();
    }

    public void Open()
    {
        if (UserManager.Instance.GetExperiment("FBInvite") == 2)
        {
            // Experiment 2 advertises the install bounty per friend, and any other value
            // advertises the invite bounty per invitation. The headline is the per-unit gift Count
            // times 1000, so a Count of 50 shows 50000 formatted.
            FriendRewardAmount.text = Util.CreditFormat(UserManager.Instance.User.LastBundleConfig.GetGift("InstallBounty").Count * 1000, false, false, Util.DecimalFormat.NoDecimals);
            FriendIndividualAmount.text = "(Earn " + Util.CreditFormat(UserManager.Instance.User.LastBundleConfig.GetGift("InstallBounty").Count, false, false, Util.DecimalFormat.NoDecimals) + " credits per friend)";
        }
        else
        {
            FriendRewardAmount.text = Util.CreditFormat(UserManager.Instance.User.LastBundleConfig.GetGift("InviteBounty").Count * 1000, false, false, Util.DecimalFormat.NoDecimals);
            FriendIndividualAmount.text = "(Earn " + Util.CreditFormat(UserManager.Instance.User.LastBundleConfig.GetGift("InviteBounty").Count, false, false, Util.DecimalFormat.NoDecimals) + " credits per invitation)";
        }

        LikeRewardAmount.text = Util.CreditFormat(UserManager.Instance.User.LastBundleConfig.GetGift("LikeReward").Count, false, false, Util.DecimalFormat.NoDecimals);
        LogInRewardAmount.text = Util.CreditFormat(UserManager.Instance.User.LastBundleConfig.GetGift("FBLoginReward").Count, false, false, Util.DecimalFormat.NoDecimals);

        // tk2d text meshes only rebuild their geometry on Commit, so each label set above needs
        // it.
        LikeRewardAmount.Commit();
        LogInRewardAmount.Commit();
        FriendRewardAmount.Commit();
        FriendIndividualAmount.Commit();

        // The like check reports back through a callback that refreshes the buttons and shows any
        // like reward; the UpdateBlocks call after it sets the states without waiting.
        UserManager.Instance.CheckLike((result, amount) =>
        {
            UpdateBlocks();
            ShowLikeReward(amount);
        });
        UpdateBlocks();

        Content.SetActive(true);
        StatsManager.Instance.LogEvent("fbEarnCreditsDialogView", new Dictionary<string, object>() {
			{"playerLevel", UserManager.Instance.User.Level.LevelNum.ToString()}
		});
    }

    public void Close()
    {
        Content.SetActive(false);
        if (OnClose != null)
        {
            OnClose();
        }
    }

    void UpdateBlocks()
    {
        // When logged in, login shows done, Like shows done once LikeRewardGranted reaches 1, and
        // Invite follows the friend rules. When logged out, all three stay clickable, and Like or
        // Invite go through login first.
        if (FB.IsLoggedIn)
        {
            SetButtonToState(LogInButton, FBViralButtonState.Done);

            if (UserManager.Instance.User.GetResource("LikeRewardGranted").Count >= 1)
            {
                SetButtonToState(LikeButton, FBViralButtonState.Done);
            }
            else
            {
                SetButtonToState(LikeButton, FBViralButtonState.Like);
            }

            Instance_OnFBFriendsUpdated();
        }
        else
        {
            SetButtonToState(LikeButton, FBViralButtonState.Like);
            SetButtonToState(InviteButton, FBViralButtonState.Invite);
            SetButtonToState(LogInButton, FBViralButtonState.LogIn);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Runs only on resume (pauseStatus false) while the dialog is showing, and rechecks the
        // like the same way Open does.
        if (Content.activeInHierarchy && !pauseStatus)
        {
            UserManager.Instance.CheckLike((result, amount) =>
            {
                UpdateBlocks();
                ShowLikeReward(amount);
            });
        }
    }

    private enum FBViralButtonState
    {
        LogInRequired,
        Done,
        LogIn,
        Like,
        Invite
    }

    /// <summary>
    /// Re-enables the button before the switch, so a button once set to Done or LogInRequired can
    /// become clickable again; only those two states disable it.
    /// </summary>
    private void SetButtonToState(tk2dUIItem button, FBViralButtonState state)
    {
        tk2dSprite spr = button.GetComponent<tk2dSprite>();
        button.enabled = true;

        switch (state)
        {
            case FBViralButtonState.LogInRequired:
                spr.SetSprite("loginfirst");
                button.enabled = false;
                break;
            case FBViralButtonState.Done:
                spr.SetSprite("done");
                button.enabled = false;
                break;
            case FBViralButtonState.Like:
                spr.SetSprite("like");
                break;
            case FBViralButtonState.LogIn:
                spr.SetSprite("facebookconnect");
                break;
            case FBViralButtonState.Invite:
                spr.SetSprite("invitefriends");
                break;
        }
    }
}
