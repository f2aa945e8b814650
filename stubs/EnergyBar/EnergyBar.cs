// Stand-in for EnergyBar Toolkit: the bar keeps its current and maximum values and the colour of its filled part.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent;
    public int valueMax = 100;

    public void SetValueMax(int value) { valueMax = value; }
    public void SetValueCurrent(int value) { valueCurrent = (int)Mathf.Clamp(value, 0, valueMax); }
}

namespace EnergyBarToolkit
{
    public class FilledRenderer3D : MonoBehaviour
    {
        public Color textureBarColor;
    }
}
