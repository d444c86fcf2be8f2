// Stand-in for 2D Toolkit (outside code): sprites, text meshes and UI items, with no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites' names and sizes; the art itself is not here.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public Dictionary<string, Vector3> spriteSizes = new Dictionary<string, Vector3>();
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;

	public Vector3 scale = new Vector3(1f, 1f, 1f);

	public tk2dSpriteCollectionData Collection;

	public string spriteName;

	public void SetSprite(string name)
	{
		this.spriteName = name;
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string name)
	{
		this.Collection = collection;
		this.spriteName = name;
	}

	/// <summary>
	/// The chosen sprite's size times scale; a clip does not change it.
	/// </summary>
	public Bounds GetBounds()
	{
		Vector3 size = this.Collection.spriteSizes[this.spriteName];
		return new Bounds { size = new Vector3(size.x * this.scale.x, size.y * this.scale.y, size.z * this.scale.z) };
	}
}

public class tk2dClippedSprite : tk2dSprite
{
	public Rect ClipRect;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;

	public Vector3 scale = new Vector3(1f, 1f, 1f);

	public Color color = Color.white;

	public string committedText;

	/// <summary>
	/// What is drawn changes only here.
	/// </summary>
	public void Commit()
	{
		this.committedText = this.text;
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;

	/// <summary>
	/// The player's click; an item that is off or hidden takes none.
	/// </summary>
	public void Click()
	{
		if (this.enabled && this.gameObject.activeInHierarchy && this.OnClick != null)
		{
			this.OnClick();
		}
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public float Value;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
}
