/*
 * Recolors the app bar from a button index, then picks light or dark icons and title text to
 * contrast with the new panel color.
 */
using UnityEngine;
using MaterialUI;

public class Example12 : MonoBehaviour
{
    [SerializeField]
    private MaterialAppBar m_MaterialAppBar;

    readonly Color[] m_BarColors = new Color[] { MaterialColor.teal500, Color.white, MaterialColor.grey800 };

    public void ChangeBarColor(int i)
    {
        // Any index past the three presets, such as 3, keeps the current panel color but makes it
        // fully transparent.
        Color c = i < m_BarColors.Length ? m_BarColors[i] : m_MaterialAppBar.panelGraphic.color.WithAlpha(0f);
        m_MaterialAppBar.SetPanelColor(c);

        m_MaterialAppBar.SetButtonsGraphicColors(MaterialColor.LightOrDarkElements(c) ? MaterialColor.iconLight : MaterialColor.iconDark, MaterialAppBar.ButtonElement.Icon);
        m_MaterialAppBar.SetTitleTextColor(MaterialColor.LightOrDarkElements(c) ? MaterialColor.textLight : MaterialColor.textDark);
    }
}
