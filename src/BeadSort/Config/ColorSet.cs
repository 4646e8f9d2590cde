/*
 * Holds the colors of one color theme, which are read from config as hex strings and turned into
 * Unity colors by Init. It also holds the plain prefab-name entries for stage backgrounds, beads
 * and containers.
 */
using UnityEngine;
namespace BeadSort.Config
{
public class ColorSet : IdBase
{
    /// <summary>
    /// Fallback theme with every color white; hasEmiColor stays false.
    /// </summary>
    public static readonly ColorSet Default = new ColorSet()
    {
        id = "Default",
        uiColor = Color.white,
        beadColor = Color.white,
        beadEmiColor = Color.white,
        ctnrColor = Color.white,
        twinkleColor = Color.white
    };
    public string uiColorHEX;
    public string beadColorHEX;
    public string beadEmiColorHEX;
    public string ctnrColorHEX;
    public string twinkleColorHEX;
    public Color uiColor;
    public Color beadColor;
    public Color beadEmiColor;
    public Color ctnrColor;
    public Color twinkleColor;
    public bool hasEmiColor;

    [ContextMenu("Init")]
    public void Init()
    {
        uiColor = Util.Color.Parse(uiColorHEX);
        beadColor = Util.Color.Parse(beadColorHEX);
        // A null or empty emission hex means no emission: beadEmiColor keeps whatever it held, and
        // hasEmiColor records which case applies.
        hasEmiColor = !string.IsNullOrEmpty(beadEmiColorHEX);
        if(hasEmiColor)
            beadEmiColor = Util.Color.Parse(beadEmiColorHEX);
        ctnrColor = Util.Color.Parse(ctnrColorHEX);
        twinkleColor = Util.Color.Parse(twinkleColorHEX);
    }
}
public class StageBg: PfbBase
{
}
public class Bead: PfbBase
{
}
public class Container: PfbBase
{
    public int areaCount;
}
}
