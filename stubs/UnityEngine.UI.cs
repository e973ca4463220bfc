// Stand-in for Unity's UI: the slider and image that GameManager uses.
namespace UnityEngine.UI;

public class Slider : MonoBehaviour {
    public float maxValue = 1f;
    float current;

    // Kept between its minimum, 0, and maxValue.
    public float value {
        get => current;
        set => current = System.Math.Clamp(value, 0f, maxValue);
    }
}

public class Image : MonoBehaviour {
    public Color color;
}
