using UnityEngine;

/// <summary>
/// Font swapper slot of MiscManagers. Nothing in the game asks it for anything, so it holds
/// nothing.
/// </summary>
public class FontSwapper : MonoBehaviour
{
}
