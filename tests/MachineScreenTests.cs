/*
 * Covers the staged big-win display, a tween plugin for doubles, the paytable help dialog, the
 * generic text dialog, a machine loading screen and credit formatting. Fire gives a BigWin one
 * sprite per tier plus a text mesh and starts it. It records the reported music length in Music
 * and counts callback calls in Hits. The big-win tests then run set amounts of simulated time and
 * check sprite position, alpha and visibility, plus "Playing VO_" log lines. TextDialog builds a
 * dialog with body text, close and action buttons and steps one frame.
 */
using System.Collections.Generic;
using Engine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;
using Xunit;

public class MachineScreenTests : GameTest
{
	/// <summary>
	/// Counts calls of the callback given to FireBigWin. The first big-win test expects one call
	/// after 0.25 s.
	/// </summary>
	private int Hits;

	/// <summary>
	/// Holds the length passed to OnMusicPlayed. A 6 s mega win reports 5.
	/// </summary>
	private float Music;

	/// <summary>
	/// Kept as a public property because the tween finds it by the name "Credits".
	/// </summary>
	public double Credits { get; set; }

	private BigWin Fire(float time, BigWinType type)
	{
		BigWin win = Make<BigWin>();
		win.Big = Make<tk2dSprite>();
		win.Mega = Make<tk2dSprite>();
		win.Epic = Make<tk2dSprite>();
		win.FiveOfAKind = Make<tk2dSprite>();
		win.WinningText = Make<tk2dTextMesh>();
		win.OnMusicPlayed += length => Music = length;
		win.FireBigWin(time, type, () => Hits++);
		return win;
	}

	private static bool Shown(tk2dSprite sprite)
	{
		return sprite.gameObject.activeSelf;
	}

	private static GenericTextDialog TextDialog()
	{
		GenericTextDialog dialog = Make<GenericTextDialog>();
		dialog.BodyText = Make<tk2dTextMesh>(dialog);
		dialog.CloseButton = Button(dialog);
		dialog.ActionButton = Button(dialog);
		Frames.Step();
		return dialog;
	}

	[Fact]
	public void ABigWinDropsItsSpriteFlashesTheTextAndClearsAtTheEnd()
	{
		// Traces a 5 s big win. At the start the sprite is at y 450 and transparent. At 0.25 s it
		// is at 330, opaque, and the callback has run once. At 0.375 s the text scale is 25 with a
		// flash of 0.5. At 0.625 s they are back to 20 and 0, with one voice line logged. At 4.875
		// s the sprite still shows, and at 5 s it is hidden.
		BigWin win = Fire(5, BigWinType.BigWin);
		Assert.Equal(450, win.Big.transform.localPosition.y);
		Assert.Equal(0, win.Big.color.a);
		Frames.Run(0.25f);
		Assert.Equal(330, win.Big.transform.localPosition.y);
		Assert.Equal(1, win.Big.color.a);
		Assert.Equal(1, Hits);
		Frames.Run(0.125f);
		Assert.Equal(25, win.WinningText.scale.x);
		Assert.Equal(0.5f, win.WinningTextFlash);
		Frames.Run(0.25f);
		Assert.Equal(20, win.WinningText.scale.x);
		Assert.Equal(0, win.WinningTextFlash);
		Assert.Equal(1, Count("Playing VO_"));
		Frames.Run(4.25f);
		Assert.True(Shown(win.Big));
		Frames.Run(0.125f);
		Assert.False(Shown(win.Big));

		// RaiseShake passes straight through to OnShakeScreen subscribers.
		bool shaken = false;
		win.OnShakeScreen += () => shaken = true;
		win.RaiseShake();
		Assert.True(shaken);
	}

	[Fact]
	public void AMegaWinPlaysTheRollUpAndDropsMegaHalfway()
	{
		// For a 6 s mega win, Mega is shown by 2.5 s. By 3 s Big is hidden and a second voice line
		// has played, and by 6 s Mega is gone.
		BigWin win = Fire(6, BigWinType.MegaWin);
		Assert.Equal(5, Music);
		Frames.Run(2.5f);
		Assert.True(Shown(win.Mega));
		Frames.Run(0.5f);
		Assert.False(Shown(win.Big));
		Assert.Equal(2, Count("Playing VO_"));
		Frames.Run(3f);
		Assert.False(Shown(win.Mega));
	}

	[Fact]
	public void AnEpicWinGoesThroughThreeStages()
	{
		// For a 9 s epic win, Mega shows alone at 2.5 s. Epic shows at 5 s with its own voice
		// line, and every tier is hidden by 9 s.
		BigWin win = Fire(9, BigWinType.EpicWin);
		Frames.Run(2.5f);
		Assert.True(Shown(win.Mega) && !Shown(win.Epic));
		Frames.Run(2.5f);
		Assert.True(Shown(win.Epic));
		Assert.Contains("Playing VO_Unbelievable_01", Log.ToString());
		Frames.Run(4f);
		Assert.False(Shown(win.Epic) || Shown(win.Mega) || Shown(win.Big));
	}

	[Fact]
	public void FiveOfAKindDropsItsOwnSprite()
	{
		BigWin win = Fire(5, BigWinType.FiveOfAKind);
		Assert.True(Shown(win.FiveOfAKind) && !Shown(win.Big));
		Assert.Contains("Playing VO_5OfAKind_0", Log.ToString());
	}

	[Fact]
	public void CancellingHidesEveryTierAtOnce()
	{
		// Cancelling at 3 s hides Mega at once. Epic never appears, even after time passes its 5 s
		// stage.
		BigWin win = Fire(9, BigWinType.EpicWin);
		Frames.Run(3f);
		win.CancelBigWin();
		Assert.False(Shown(win.Mega));
		Frames.Run(6f);
		Assert.False(Shown(win.Epic));
	}

	[Fact]
	public void PlugDoubleEasesADoubleToItsEnd()
	{
		// Credits starts at 0 and eases toward 1000 over one second. It is already at 750 halfway,
		// so the easing is not linear.
		HOTween.To(this, 1f, new TweenParms().Prop("Credits", new PlugDouble(1000)));
		Frames.Run(0.5f);
		Assert.Equal(750, Credits);
		Frames.Run(0.5f);
		Assert.Equal(1000, Credits);

		// The true flag makes the value relative, so 10 is added to the current 1000, giving 1010.
		HOTween.To(this, 1f, new TweenParms().Prop("Credits", new PlugDouble(10, true)));
		Frames.Run(1f);
		Assert.Equal(1010, Credits);
	}

	[Fact]
	public void ThePaytableLaysOutRowsAndClipsTheChosenCell()
	{
		HelpDialog help = Make<HelpDialog>();
		var prefabs = new GameObject("Prefabs");
		// The prefabs sit under an inactive parent.
		prefabs.SetActive(false);
		help.LoadingPanelEntryPrefab = Make<LoadingPanelEntry>(prefabs.transform);
		help.LoadingPanelEntryPrefab.Sprite = Make<tk2dClippedSprite>(help.LoadingPanelEntryPrefab);
		help.LoadingPanelEntryPrefab.Text = Make<tk2dTextMesh>(help.LoadingPanelEntryPrefab);
		help.LoadingPanelSeperatorPrefab = new GameObject("Seperator");
		help.Content = new GameObject("Content");
		help.Scroll = Make<tk2dUIScrollableArea>();
		help.PlayButton = Button();
		var art = Make<tk2dSpriteCollectionData>();
		// The sprite sizes feed the row scales: a text sprite scale of 0.5 and a symbol sprite
		// scale of 0.75.
		art.spriteSizes["wild"] = new Vector3(15, 5, 0);
		art.spriteSizes["cherry"] = new Vector3(6, 40, 0);
		var cherry = new Symbol();
		var config = new SlotConfig
		{
			PaytableLayout = new List<PaytableEntry> { new PaytableEntry { Type = "Text", Text = "Wilds", Image = "wild" }, new PaytableEntry { Type = "Seperator" }, new PaytableEntry { Type = "Symbol", Image = "cherry:2:4", Symbol = cherry } },
			Payouts = new List<Payout> { new Payout { Symbol = cherry, Count = 3, Amount = 5 }, new Payout { Symbol = new Symbol(), Count = 3, Amount = 1 }, new Payout { Symbol = cherry, Count = 4, Amount = 120 } }
		};
		bool played = false;
		help.OnPlayClicked += () => played = true;
		Frames.Step();

		// Three rows are laid out: a text row at y 70, a separator at y -10 and a symbol row at y
		// -20, for a scroll length of 160. The ":2:4" suffix clips the cherry to a quarter-height
		// slice starting halfway up. Only the two cherry payouts are listed, with amounts 5 and
		// 120 shown as 50 and 1,200.
		help.BuildDialog(config, art);

		Transform content = help.Content.transform;
		LoadingPanelEntry text = content.GetChild(0).GetComponent<LoadingPanelEntry>(), symbol = content.GetChild(2).GetComponent<LoadingPanelEntry>();
		Assert.Equal(new Vector3(133, 70, -5), text.transform.localPosition);
		Assert.Equal(new Vector3(127, -10, -5), content.GetChild(1).localPosition);
		Assert.Equal(new Vector3(133, -20, -5), symbol.transform.localPosition);
		Assert.Equal(160, help.Scroll.ContentLength);
		Assert.Equal("Wilds", text.Text.committedText);
		Assert.Equal(0.5, text.Sprite.scale.x, 5);
		Assert.Equal(new Rect(0, 0.5f, 1, 0.25f), symbol.Sprite.ClipRect);
		Assert.Equal(-5, symbol.Sprite.transform.localPosition.y);
		Assert.Equal(0.75, symbol.Sprite.scale.x, 5);
		Assert.Equal("3x = 50\n4x = 1,200", symbol.Text.committedText);
		help.PlayButton.Click();
		Assert.True(played);
	}

	[Fact]
	public void TheTextDialogRunsItsActionOnceAndForgetsIt()
	{
		GenericTextDialog dialog = TextDialog();
		int acted = 0, closed = 0;
		dialog.OnClose = () => closed++;
		// With an action, the action button shows and close moves to x -85. One action click runs
		// the action and OnClose once each and hides the dialog.
		dialog.Show("Spin?", () => acted++);
		Assert.True(dialog.ActionButton.gameObject.activeSelf);
		Assert.Equal(-85, dialog.CloseButton.transform.localPosition.x);
		dialog.ActionButton.Click();
		Assert.Equal(new[] { 1, 1 }, new[] { acted, closed });
		Assert.False(dialog.gameObject.activeSelf);

		// Without an action, the action button hides and close moves to x -5. Both counts stay at
		// 1, so the earlier action and OnClose were dropped after use.
		dialog.Show("Bye", null);
		Assert.False(dialog.ActionButton.gameObject.activeSelf);
		Assert.Equal(-5, dialog.CloseButton.transform.localPosition.x);
		dialog.CloseButton.Click();
		Assert.Equal(new[] { 1, 1 }, new[] { acted, closed });

		// An action that opens the dialog again keeps the new action and OnClose for the next click.
		dialog.OnClose = () => closed++;
		dialog.Show("Spin?", () => { dialog.Show("Again?", () => acted++); dialog.OnClose = () => closed += 10; });
		dialog.ActionButton.Click();
		// The first click ran the old OnClose, and the dialog is open again. The next click runs
		// the new action and the new OnClose, bringing closed from 2 to 12.
		Assert.Equal(2, closed);
		Assert.True(dialog.gameObject.activeSelf);
		dialog.ActionButton.Click();
		Assert.Equal(new[] { 2, 12 }, new[] { acted, closed });
	}

	[Fact]
	public void TheMachineLoaderShowsContinueThenTheBetReminderOnce()
	{
		GameLogic logic = Make<GameLogic>();
		logic.UI = Make<UILogic>();
		logic.UI.Modal = ModalMode.On;
		logic.TextDialog = TextDialog();
		MayanLoad load = Make<MayanLoad>();
		load.Content = new GameObject("Content");
		load.Progress = Make<tk2dUIProgressBar>();
		load.ContinueButton = Button();
		Frames.Step();
		// Continue stays hidden on the first frame. On the second it appears and the progress bar
		// hides.
		Assert.False(load.ContinueButton.gameObject.activeSelf);
		Frames.Step();
		Assert.True(load.ContinueButton.gameObject.activeSelf);
		Assert.False(load.Progress.gameObject.activeSelf);

		// Continue turns the modal off, shows a reminder starting "Remember", destroys the loader
		// and hides its content.
		load.ContinueButton.Click();
		Assert.Equal(ModalMode.Off, logic.UI.Modal);
		Assert.StartsWith("Remember", logic.TextDialog.BodyText.committedText);
		Assert.Null(Object.FindObjectOfType(typeof(MayanLoad)));
		Assert.False(load.Content.activeSelf);
		logic.TextDialog.gameObject.SetActive(false);
		// A second press does not bring the hidden reminder back, so it shows only once.
		load.ContinueButton.Click();
		Assert.False(logic.TextDialog.gameObject.activeSelf);
	}

	[Fact]
	public void CreditsAreAbbreviatedAndRoundedAsAsked()
	{
		// 1000 stays "1,000" while 2000 becomes "2K". 2500 with the third flag false gives
		// "2.50K". 2.5 million abbreviates to "2.50M" with both flags true but prints in full,
		// dropping the fraction, with both false. 3 with ShowDecimals gives "3.00", and the
		// defaults round 1234.4 to "1,234".
		Assert.Equal("1,000", Util.CreditFormat(1000, true, true, Util.DecimalFormat.OptionalDecimals));
		Assert.Equal("2K", Util.CreditFormat(2000, true, true, Util.DecimalFormat.OptionalDecimals));
		Assert.Equal("2.50K", Util.CreditFormat(2500, true, false, Util.DecimalFormat.OptionalDecimals));
		Assert.Equal("2.50M", Util.CreditFormat(2500000, true, true, Util.DecimalFormat.NoDecimalsOverMillion));
		Assert.Equal("2,500,000", Util.CreditFormat(2500000.25, false, false, Util.DecimalFormat.NoDecimalsOverMillion));
		Assert.Equal("3.00", Util.CreditFormat(3, false, false, Util.DecimalFormat.ShowDecimals));
		Assert.Equal("1,234", Util.CreditFormat(1234.4));
	}
}
