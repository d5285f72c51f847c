using UnityEngine;

public class ShipController : MonoBehaviour
{
    /// <summary>
    /// The ship's health fraction, 1 when the battle begins; enemy fire lowers it and GameManager
    /// shows it in myHealth.
    /// </summary>
    public float myhealthbar = 1f;
}
