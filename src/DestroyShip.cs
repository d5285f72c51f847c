using UnityEngine;

/// <summary>
/// Switched on by GameManager when the player's ship sinks.
/// </summary>
public class DestroyShip : MonoBehaviour
{
    /// <summary>
    /// Raised when a target sinks; GameManager.Update shows the popup and clears it.
    /// </summary>
    public static bool des = false;
}
