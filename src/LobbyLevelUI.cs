/*
 * Setting Exp works out the level through GameConfig, shows only its level number on the text
 * mesh, and commits the change.
 */
using UnityEngine;

public class LobbyLevelUI : MonoBehaviour
{
	public tk2dTextMesh Numbers;

	private double exp;

	public double Exp
	{
		get
		{
			return this.exp;
		}
		set
		{
			this.exp = value;
			Engine.LevelWithPercentage levelWithPercentage = Engine.GameConfig.Instance.CalculateLevelForExp(value);
			this.Numbers.text = levelWithPercentage.Level.LevelNum.ToString();
			this.Numbers.Commit();
		}
	}
}
