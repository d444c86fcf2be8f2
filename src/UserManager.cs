using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Engine;
using UnityEngine;

/// <summary>
/// Holds the player's User, saved in persistentDataPath, and the Facebook side of the player: the
/// friends, the login and like rewards and the invites.
/// </summary>
public class UserManager
{
	public const string FAN_PAGE_ID = "100000000000001";

	private static UserManager instance;

	private static JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	private User user;

	private List<FBFriend> Friends = new List<FBFriend>();

	public event Action OnFBFriendsUpdated;

	public static UserManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UserManager();
			}
			return instance;
		}
	}

	private static string UserPath
	{
		get { return Application.persistentDataPath + "/User.json"; }
	}

	/// <summary>
	/// Loaded on first use, else a new user with the install incentives.
	/// </summary>
	public User User
	{
		get
		{
			if (this.user == null)
			{
				bool isNew = !File.Exists(UserPath);
				this.user = isNew ? new User() : JsonSerializer.Deserialize<User>(File.ReadAllText(UserPath), JsonOptions);
				IncentiveManager.Instance.Init(this.user);
				if (isNew)
				{
					IncentiveManager.Instance.BuildInstallIncentives();
				}
			}
			return this.user;
		}
	}

	/// <summary>
	/// With no server to sync, every save writes the file.
	/// </summary>
	public void Save(bool force)
	{
		File.WriteAllText(UserPath, JsonSerializer.Serialize(this.User, JsonOptions));
	}

	public int GetExperiment(string name)
	{
		int value;
		this.User.LastBundleConfig.Experiments.TryGetValue(name, out value);
		return value;
	}

	public void SetQuestResource(string name, double count, bool add)
	{
		Resource resource = this.User.GetResource(name);
		resource.Count = add ? resource.Count + count : count;
	}

	public void FBLogin(Action<bool> callback)
	{
		FB.Login(result =>
		{
			if (result)
			{
				this.Friends = FB.Friends.Select(id => new FBFriend { ID = id }).ToList();
				if (this.OnFBFriendsUpdated != null)
				{
					this.OnFBFriendsUpdated();
				}
			}
			callback(result);
		});
	}

	/// <summary>
	/// The FBLoginReward gift, granted once; 0 after that.
	/// </summary>
	public double GrantLoginReward()
	{
		return this.GrantGiftOnce("FBLoginReward", "FBLoginRewardGranted");
	}

	/// <summary>
	/// Calls back whether the player likes the fan page, and the LikeReward granted for it the
	/// first time.
	/// </summary>
	public void CheckLike(Action<bool, double> callback)
	{
		bool liked = FB.IsLoggedIn && FB.LikedPages.Contains(FAN_PAGE_ID);
		callback(liked, liked ? this.GrantGiftOnce("LikeReward", "LikeRewardGranted") : 0.0);
	}

	public List<FBFriend> GetValidInviteFriends()
	{
		return this.Friends.FindAll(f => !this.User.InvitedFriends.Contains(f.ID));
	}

	/// <summary>
	/// Sends the app request; each friend it went to is marked invited and pays the bounty gift
	/// while InviteBountyTotal is under 50000. Calls back with the number sent and the credits.
	/// </summary>
	public void SendInvites(List<FBFriend> friends, string bountyGift, Action<int, double> callback)
	{
		FB.AppRequest("Come and play with me!", friends.Select(f => f.ID).ToArray(), sent =>
		{
			double granted = 0.0;
			Resource total = this.User.GetResource("InviteBountyTotal");
			foreach (string id in sent)
			{
				this.User.InvitedFriends.Add(id);
				if (total.Count < 50000)
				{
					double amount = this.GrantCredits(bountyGift);
					total.Count += amount;
					granted += amount;
				}
			}
			callback(sent.Length, granted);
		});
	}

	private double GrantGiftOnce(string gift, string marker)
	{
		if (this.User.GetResource(marker).Count >= 1)
		{
			return 0.0;
		}
		this.User.GetResource(marker).Count = 1;
		return this.GrantCredits(gift);
	}

	private double GrantCredits(string gift)
	{
		double amount = this.User.LastBundleConfig.GetGift(gift).Count;
		this.User.GetResource("Credits").Count += amount;
		this.User.Stats.TrackInflow(gift, amount);
		return amount;
	}
}
