using UnityEngine;

/// <summary>
/// The backdrop behind the road; its renderer (and those of its children) takes the theme's
/// background colour.
/// </summary>
public class Background : MonoBehaviour
{
    public void ApplyTheme(Theme theme)
    {
        iTween.ColorTo(gameObject, theme.BackgroundColor, 0.3f);
    }
}
