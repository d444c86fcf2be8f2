using UnityEngine;

/// <summary>
/// A slot machine shown on the lobby map.
/// </summary>
public class SlotMachineView : MonoBehaviour
{
}
