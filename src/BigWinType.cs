/// <summary>
/// Four kinds of big win, with default values 0 to 3 in order.
/// </summary>
public enum BigWinType
{
	BigWin,
	MegaWin,
	EpicWin,
	FiveOfAKind
}
