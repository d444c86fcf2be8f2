/*
 * Plays a tiered big-win celebration. FireBigWin stores the tier, duration and hit callback, then
 * starts a coroutine that drops the Big or Five-of-a-Kind sprite, steps up through Mega and Epic
 * for higher tiers, flashes the winning text once more, and fades the last sprite out. Each drop
 * is a HOTween sequence that also pulses the text's scale and shader amount and calls the hit
 * callback as the sprite lands. The field animation holds only the newest sequence, which
 * CancelBigWin kills along with the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class BigWin : MonoBehaviour
{
    
	public tk2dSprite Big, Epic, Mega, FiveOfAKind;
	public tk2dTextMesh WinningText;
	public BigWinType WinType;
	public float AnimTime;
	public GameObject BigWinExplosion;

	/// <summary>
	/// Overwritten by every drop and by the closing flash, so only the latest sequence can be
	/// killed on cancel.
	/// </summary>
	private Sequence animation;
	private float winningTextFlash;
	private Action ActionOnHit;
	public event Action OnShakeScreen;
	public event Action<float> OnMusicPlayed;	// Length of the music that was played
	public event Action OnAnimationHit;

	/// <summary>
	/// Fades the sprite in while it falls from y 450 to 330 in 0.25 s. At 0.25 s it lands and the
	/// callback fires, and the text swells to scale 25 and settles to 20 by 0.625 s. Over the same
	/// span the flash rises to 0.5 and falls back to 0. Scale and position are reset first, so a
	/// sprite shrunk by ClearSprite drops again at full size.
	/// </summary>
	public void DropSpriteAndFlashNumbers(tk2dSprite toDrop, Action actionOnHit)
	{
		toDrop.gameObject.SetActive(true);
		toDrop.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		toDrop.transform.localScale = new Vector3(1f, 1f, 1f);
		toDrop.transform.localPosition = new Vector3(0f, 450f, 0f);

		Sequence seq = new Sequence();
		animation = seq;
		seq.Insert(0.25f, HOTween.To(WinningText, 0.125f, new TweenParms().Prop("scale", new Vector3(25, 25, 25)).Ease(EaseType.EaseOutQuad)));
		seq.Insert(0.375f, HOTween.To(WinningText, 0.25f, new TweenParms().Prop("scale", new Vector3(20, 20, 20)).Ease(EaseType.EaseInQuad)));
		seq.Insert(0.00f, HOTween.To(toDrop.transform, 0.25f, new TweenParms().Prop("localPosition",  new Vector3(0, 330, 0)).Ease(EaseType.Linear)));
		seq.Insert(0.00f, HOTween.To(toDrop, 0.25f, new TweenParms().Prop("color",  Color.white).Ease(EaseType.Linear)));
        // HOTween finds WinningTextFlash by this name string, so renaming the property stops the
        // flash tweens from reaching it.
        seq.Insert(0.25f, HOTween.To(this, 0.125f, new TweenParms().Prop("WinningTextFlash", 0.5f).Ease(EaseType.EaseOutQuad)));
        seq.Insert(0.375f, HOTween.To(this, 0.25f, new TweenParms().Prop("WinningTextFlash", 0).Ease(EaseType.EaseInQuad)));

		if (actionOnHit != null)
		{
			seq.InsertCallback(0.25f, new TweenDelegate.TweenCallback(()=>
			{
				actionOnHit();
			}));
		}
		seq.Play ();
    }

	public void ClearSprite(tk2dSprite toClear)
	{
		// The three tweens run in parallel over 0.5 s, and only the fade's completion hides the
		// object.
		HOTween.To (toClear, 0.5f, new TweenParms ().Prop ("color", new Color (1.0f, 1.0f, 1.0f, 0f)).OnComplete (new TweenDelegate.TweenCallback (() => {
			toClear.gameObject.SetActive(false);
		})));
		HOTween.To (toClear.transform, 0.5f, new TweenParms ().Prop ("localScale", new Vector3 (0.1f, 0.1f, 0.1f)));
		HOTween.To (toClear.transform, 0.5f, new TweenParms ().Prop ("localPosition",new Vector3(120, 50, 0)));

	}

	public float WinningTextFlash
	{
		get { return winningTextFlash; }
		set
		{
			winningTextFlash = value;
			// Each set pushes the value to the material's _Amount float, which is how tweening
			// this property makes the text flash.
			WinningText.renderer.material.SetFloat("_Amount", value);
		}
	}

	public void FireBigWin (float time, BigWinType type, Action actionOnHit)
	{
		WinType = type;
		AnimTime = time;
		ActionOnHit = actionOnHit;
		// Started by name so that StopCoroutine with the same name in CancelBigWin can stop it;
		// the fields are set first because the coroutine reads them.
		StartCoroutine("BigWinAnimation");
	}

	public IEnumerator BigWinAnimation()
	{
		float timePassed = 0f;
		float travelTime = 0.25f;
        
		List<tk2dSprite> sprites = new List<tk2dSprite>() { Big, Epic, Mega, FiveOfAKind };
		foreach (tk2dSprite sprite in sprites)
		{
			sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			sprite.gameObject.SetActive(false);
		}

		if (WinType == BigWinType.FiveOfAKind)
		{
            SlotsAudioManager.Instance.PlayFromSet(new List<string>() { "VO_5OfAKind_01", "VO_5OfAKind_02" });
			DropSpriteAndFlashNumbers(FiveOfAKind, ActionOnHit);
		}
		else
		{
			DropSpriteAndFlashNumbers(Big, ActionOnHit);
            SlotsAudioManager.Instance.PlayFromSet(new List<string>() { "VO_BigWin_01", "VO_BigWin_02", "VO_WayToGo_02", "VO_GreatJob_01" });

			if (WinType == BigWinType.MegaWin || WinType == BigWinType.EpicWin)
			{
				AudioClip rollup = Resources.Load("Audio/CreditRoll_MusicLoop") as AudioClip;
				float length = SlotsAudioManager.Instance.Play(rollup, 1f, 0f, AnimTime - 1f);
				if (OnMusicPlayed != null)
				{
					OnMusicPlayed(length);
				}

				// For example, MegaWin with AnimTime 6 waits 6 / 2 - 0.5 = 2.5 s before Mega
				// drops, while EpicWin uses a third, 1.5 s, both before Mega and again before
				// Epic.
				float baseTime = 0f;

				if(WinType == BigWinType.MegaWin)
				{
					baseTime = (AnimTime/2)-(travelTime*2);
				} 
				else
				{
					baseTime = (AnimTime/3)-(travelTime*2);
				}

				yield return new WaitForSeconds(baseTime);
				timePassed += baseTime;
				
				ClearSprite(Big);
				DropSpriteAndFlashNumbers(Mega, ActionOnHit);
                SlotsAudioManager.Instance.PlayFromSet(new List<string>() { "VO_ThatsIncredible_01", "VO_ThatsAmazing_03" });
			}

			if (WinType == BigWinType.EpicWin)
			{
				float baseTime = (AnimTime/3)-(travelTime*2);
				
				yield return new WaitForSeconds(baseTime);
				timePassed += baseTime;
				
				ClearSprite(Mega);
				DropSpriteAndFlashNumbers(Epic, ActionOnHit);
                SlotsAudioManager.Instance.PlayFromSet(new List<string>() { "VO_Unbelievable_01" });
			}

		}

		// Takes off 0.5 for the closing flash wait and 0.5 for the fade, so the show spans
		// AnimTime. For example, with AnimTime 6, MegaWin waits 6 - 1 - 2.5 = 2.5 s here and
		// EpicWin waits 6 - 1 - 3 = 2 s.
		yield return new WaitForSeconds(AnimTime-0.5f-0.5f-timePassed);


		Sequence seq = new Sequence();
		animation = seq;

		seq.Insert(0, HOTween.To(this, 0.125f, new TweenParms().Prop("WinningTextFlash", 0.5f).Ease(EaseType.EaseOutQuad)));
		seq.Insert(0.125f, HOTween.To(this, 0.25f, new TweenParms().Prop("WinningTextFlash", 0).Ease(EaseType.EaseInQuad)));
		
		seq.Play ();

		yield return new WaitForSeconds(0.5f);
		// Fades only the sprite for the final tier; earlier tiers were already cleared as the next
		// one dropped.
		ClearSprites();
	}

	public void ClearSprites()
	{	
		switch(WinType)
		{
			case BigWinType.FiveOfAKind:
				ClearSprite(FiveOfAKind);
				break;
			case BigWinType.BigWin:
				ClearSprite(Big);	
				break;
			case BigWinType.MegaWin:
				ClearSprite(Mega);	
				break;
			case BigWinType.EpicWin:
				ClearSprite(Epic);	
				break;
		}
	}

	public void RaiseShake()
	{
		if(OnShakeScreen != null)
		{
			OnShakeScreen();
		} 
	}
	
	/// <summary>
	/// Stops the coroutine and the last sequence it played, and hides all tier sprites at once,
	/// without fading them out.
	/// </summary>
	public void CancelBigWin()
	{
		StopCoroutine("BigWinAnimation");
		if (animation != null)
		{
			animation.Kill();
		}
		
		
		List<tk2dSprite> sprites = new List<tk2dSprite>() { Big, Epic, Mega, FiveOfAKind  };
		foreach (tk2dSprite sprite in sprites)
		{
			sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			sprite.gameObject.SetActive(false);
		}
	}
}
