using UnityEngine;

/// <summary>
/// The machine scene's logic, as far as its loading screen needs it.
/// </summary>
public class GameLogic : MonoBehaviour
{
	public UILogic UI;

	public GenericTextDialog TextDialog;

	public void LoadingBetReminder()
	{
		this.TextDialog.Show("Remember: the higher your bet, the bigger your wins!", null);
	}
}
