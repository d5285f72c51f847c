// Stand-in for NGUI, the engine's UI kit: its widgets hold the values that GameManager reads and
// writes; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour
{
    public float value = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}
