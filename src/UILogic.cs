/*
 * A UI component that holds its camera and a two-state modal flag.
 */
using UnityEngine;

public class UILogic : MonoBehaviour
{
	public Camera Camera;

	public ModalMode Modal;
}

public enum ModalMode
{
	Off,
	On
}
