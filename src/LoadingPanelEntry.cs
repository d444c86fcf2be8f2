/*
 * A component that holds a clipped sprite and a text mesh set in the inspector.
 */
using Engine;
using UnityEngine;

public class LoadingPanelEntry : MonoBehaviour
{
	public tk2dClippedSprite Sprite;

	public tk2dTextMesh Text;
}
