using UnityEngine;

/// <summary>
/// The ship's radar; GameManager switches it on when the briefing ends and off while the game is
/// paused or over.
/// </summary>
public class RadarSystem : MonoBehaviour
{
}
