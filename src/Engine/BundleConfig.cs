/*
 * Parses the bundle config XML from a stream in one pass: the root's LobbyCardsVersion attribute,
 * then every Machine, Lobby, Gift and Experiment child into its list or map, which the Get methods
 * then search by name. A missing attribute makes its int, bool or double cast throw, while a
 * missing string attribute gives null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Engine
{
	/// <summary>
	/// Bundles.bytes: the machines' bundles, the lobbies, the gifts and the experiments.
	/// </summary>
	public class BundleConfig
	{
		public enum PromoPlatform
		{
			UnityEditor,
			iOS,
			Amazon,
			Android
		}

		public int LobbyCardsVersion;

		public List<Bundle> Bundles;

		public Dictionary<string, int> Experiments;

		private List<LobbyConfig> Lobbies;

		private List<Resource> Gifts;

		public BundleConfig(Stream stream)
		{
			XElement root = XDocument.Load(stream).Root;
			this.LobbyCardsVersion = (int)root.Attribute("LobbyCardsVersion");
			this.Bundles = root.Elements("Machine").Select(e => new Bundle { Name = (string)e.Attribute("Name"), Level = (int)e.Attribute("Level"), Version = (int)e.Attribute("Version"), Filename = (string)e.Attribute("Filename") }).ToList();
			this.Lobbies = root.Elements("Lobby").Select(e => new LobbyConfig { Name = (string)e.Attribute("Name"), Version = (int)e.Attribute("Version"), Filename = (string)e.Attribute("Filename"), IsRemote = (bool)e.Attribute("IsRemote") }).ToList();
			this.Gifts = root.Elements("Gift").Select(e => new Resource { Name = (string)e.Attribute("Name"), Count = (double)e.Attribute("Count") }).ToList();
			// Two Experiment elements with the same Name make ToDictionary throw
			// ArgumentException.
			this.Experiments = root.Elements("Experiment").ToDictionary(e => (string)e.Attribute("Name"), e => (int)e.Attribute("Value"));
		}

		public static int FindVersionNumber(Stream stream)
		{
			// XDocument.Load reads the stream through, so a stream used here must be rewound
			// before it is handed to the constructor.
			return GameConfig.FindVersionNumber(stream);
		}

		public Bundle GetBundle(string name)
		{
			// The first bundle with that name in file order, or null when there is none.
			return this.Bundles.Find(b => b.Name == name);
		}

		public LobbyConfig GetLobbyConfig(string name)
		{
			return this.Lobbies.Find(l => l.Name == name);
		}

		public Resource GetGift(string name)
		{
			// A gift missing from the config gives a Resource with Count 0, never null, so
			// granting it adds nothing.
			return this.Gifts.Find(g => g.Name == name) ?? new Resource { Name = name };
		}
	}

	/// <summary>
	/// One machine's asset bundle.
	/// </summary>
	public class Bundle
	{
		public string Name;

		public int Level;

		public int Version;

		public string Filename;
	}

	public class LobbyConfig
	{
		public string Name;

		public int Version;

		public string Filename;

		public bool IsRemote;
	}
}
