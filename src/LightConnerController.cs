using UnityEngine;

/// <summary>
/// Corner of the beam; keeps its colour so UpdateColor can apply it again after a reactivation.
/// </summary>
public class LightConnerController : MonoBehaviour
{
    private LightColor Color { get; set; }

    public void SetColor(LightColor light_color)
    {
        Color = light_color;
        UpdateColor();
    }

    public void UpdateColor()
    {
        GetComponent<SpriteRenderer>().color = Color == LightColor.RED ? InGameController.Instance.LIGHT_RED_COLOR : InGameController.Instance.LIGHT_WHITE_COLOR;
    }
}
