using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Engine
{
	/// <summary>
	/// A reward to collect between TargetTime and ExpireTime; the kinds are named so that a saved user
	/// keeps them.
	/// </summary>
	[JsonDerivedType(typeof(RetentionIncentive), "Retention")]
	[JsonDerivedType(typeof(NoonIncentive), "Noon")]
	[JsonDerivedType(typeof(DailyBonusCollectIncentive), "DailyBonus")]
	public class Incentive
	{
		public DateTime CreationTime;

		public DateTime TargetTime;

		public DateTime ExpireTime;

		public List<Resource> Reward;

		public bool Collected;

		public virtual void Refresh()
		{
		}

		public virtual void Clear()
		{
		}
	}

	public class Resource
	{
		public string Name;

		public double Count;
	}
}
