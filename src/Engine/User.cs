/*
 * The player record that UserManager saves with System.Text.Json: public fields are written, while
 * LastBundleConfig and the computed Level are marked JsonIgnore and left out. EnsureSetup fills
 * defaults into fields left empty, and a resource is created at Count 0 on its first lookup by
 * name, so callers can add to any resource without checking.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Engine
{
	/// <summary>
	/// The player: what UserManager saves and loads.
	/// </summary>
	public class User
	{
		public string UserID;

		public double Exp;

		public string CurrentLobby;

		public int DailyBonusMinuteDuration;

		public List<Resource> Resources = new List<Resource>();

		public UserStats Stats = new UserStats();

		public Dictionary<string, DateTime> Dates = new Dictionary<string, DateTime>();

		public List<Incentive> PendingIncentives = new List<Incentive>();

		public List<string> InvitedFriends = new List<string>();

		[JsonIgnore]
		public BundleConfig LastBundleConfig;

		[JsonIgnore]
		public Level Level
		{
			get { return GameConfig.Instance.CalculateLevelForExp(this.Exp).Level; }
		}

		/// <summary>
		/// Fills what a new or loaded user lacks.
		/// </summary>
		public void EnsureSetup()
		{
			if (this.UserID == null)
			{
				this.UserID = Guid.NewGuid().ToString("N");
			}
			if (this.CurrentLobby == null)
			{
				this.CurrentLobby = "Classic";
			}
			// A saved 0 cannot be told from unset, so 0 always becomes 1440 minutes, one day.
			if (this.DailyBonusMinuteDuration == 0)
			{
				this.DailyBonusMinuteDuration = 24 * 60;
			}
		}

		public Resource GetResource(string name)
		{
			Resource resource = this.Resources.Find(r => r.Name == name);
			if (resource == null)
			{
				resource = new Resource { Name = name };
				this.Resources.Add(resource);
			}
			return resource;
		}

		public void UpdateResources(List<Resource> resources)
		{
			foreach (Resource resource in resources)
			{
				// Counts are added, so a negative count subtracts, and a name listed twice is
				// added twice.
				this.GetResource(resource.Name).Count += resource.Count;
			}
		}
	}

	public class UserStats
	{
		public Dictionary<string, double> Inflow = new Dictionary<string, double>();

		public void TrackInflow(string source, double amount)
		{
			double total;
			// For a new source TryGetValue leaves total at 0, so the first call stores just the
			// amount.
			this.Inflow.TryGetValue(source, out total);
			this.Inflow[source] = total + amount;
		}
	}
}
