using System.Collections.Generic;

namespace Engine
{
	/// <summary>
	/// A machine's paytable, as HelpDialog is handed it.
	/// </summary>
	public class SlotConfig
	{
		public List<PaytableEntry> PaytableLayout;

		public List<Payout> Payouts;
	}

	public class PaytableEntry
	{
		public string Type;

		public string Text;

		public string Image;

		public Symbol Symbol;
	}

	public class Symbol
	{
	}

	public class Payout
	{
		public Symbol Symbol;

		public int Count;

		public double Amount;
	}

	public enum StatTarget
	{
		All
	}
}
