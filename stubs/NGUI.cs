// Stand-in for NGUI's widgets: a label's text, a slider's value and a sprite's name; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
    public string text = "";
}

public class UISlider : MonoBehaviour {
    public float value;
}

public class UISprite : MonoBehaviour {
    public string spriteName;
}
