using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// A text that floats up from where it is fired, fades out and is destroyed.
/// </summary>
public class FlyupText : MonoBehaviour
{
	public tk2dTextMesh Text;

	public bool SmallMode;

	public void Fire(string text, Vector3 position)
	{
		this.transform.position = position;
		this.Text.text = text;
		if (this.SmallMode)
		{
			this.Text.scale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		this.Text.Commit();
		HOTween.To(this.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(0, 60, 0), true));
		HOTween.To(this.Text, 1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(new TweenDelegate.TweenCallback(() => {
			Destroy(this.gameObject);
		})));
	}
}
