using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Engine
{
	/// <summary>
	/// The level table of Game.bytes: the experience that each level needs, in rising order.
	/// </summary>
	public class GameConfig
	{
		private static GameConfig instance;

		private List<Level> Levels = new List<Level>();

		public static GameConfig Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameConfig();
				}
				return instance;
			}
		}

		public void LoadConfig(Stream stream)
		{
			this.Levels = XDocument.Load(stream).Root.Elements("Level").Select(e => new Level { LevelNum = (int)e.Attribute("Num"), Exp = (double)e.Attribute("Exp") }).ToList();
		}

		public static int FindVersionNumber(Stream stream)
		{
			return (int)XDocument.Load(stream).Root.Attribute("Version");
		}

		/// <summary>
		/// The highest level whose experience is reached, and the share of the way to the next one
		/// (1 at the top level).
		/// </summary>
		public LevelWithPercentage CalculateLevelForExp(double exp)
		{
			int index = System.Math.Max(0, this.Levels.FindLastIndex(l => l.Exp <= exp));
			Level level = this.Levels[index];
			double percentage = 1.0;
			if (index + 1 < this.Levels.Count)
			{
				percentage = (exp - level.Exp) / (this.Levels[index + 1].Exp - level.Exp);
			}
			return new LevelWithPercentage { Level = level, Percentage = percentage };
		}
	}

	public class Level
	{
		public int LevelNum;

		public double Exp;
	}

	public class LevelWithPercentage
	{
		public Level Level;

		public double Percentage;
	}
}
