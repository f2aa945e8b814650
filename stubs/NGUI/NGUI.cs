// Stand-in for NGUI's widgets: labels, sprites, sliders and buttons hold what the screen would show; a click runs the button's handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}

public class UISlider : MonoBehaviour
{
    public float value = 1f;
}

public class UIButton : MonoBehaviour
{
    // The button whose click is being handled.
    public static UIButton current;

    public readonly List<Action> onClick = new List<Action>();

    public void Click()
    {
        UIButton previous = current;
        current = this;
        try
        {
            foreach (Action handler in onClick.ToArray()) handler();
        }
        finally
        {
            current = previous;
        }
    }
}
