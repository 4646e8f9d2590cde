/*
 * Draws editor gizmo lines: a colour-graded line, a dashed line, and a raised line with a colour
 * gradient; the two coloured ones restore Gizmos.color afterwards.
 */
using UnityEngine;

public static class GizmoUtil
{
    private static int length = 7;
    /// <summary>
    /// Static initializers run in order, so length is set first: length_1 = 6 is the segment count
    /// and length_2 = 5 the last colour index.
    /// </summary>
    private static int length_1 = length - 1;
    private static int length_2 = length - 2;
    private static Vector3[] poss = new Vector3[length];
    private static Color[] colors = new Color[length_1];

    public static void DrawColorLine(Vector3 posF, Vector3 posT, Color colorF, Color colorT)
    {
        var tempC = Gizmos.color;
        var l = 10;
        var l1 = l - 1;
        // Ten points give nine segments, so the last one ends at posT.
        for (int i = 0; i < l1; i++)
        {
            var p = (float)i / l1;
            // Each segment takes the colour at its start, so the last one uses 8/9 of the way to
            // colorT, and colorT itself is never drawn.
            Gizmos.color = Color.Lerp(colorF, colorT, p);
            Gizmos.DrawLine(Vector3.Lerp(posF, posT, p), Vector3.Lerp(posF, posT, (float)(i + 1) / l1));
        }
        Gizmos.color = tempC;
    }

    public static void DrawDashLine(Vector3 posF, Vector3 posT)
    {
        // One segment per 5 units, with every other one drawn: a distance of 23 gives 4 segments
        // and draws the first and third, while under 5 units draws nothing.
        var l = (int)(Vector3.Distance(posF, posT) / 5);
        for (int i = 0; i < l; i++)
        {
            if (i % 2 == 0)
                Gizmos.DrawLine(Vector3.Lerp(posF, posT, (float)i / l), Vector3.Lerp(posF, posT, (float)(i + 1) / l));
        }
    }

    public static void DrawQLine(Vector3 posF, Vector3 posT, Color colorF, Color colorT)
    {
        poss[0] = posF;
        poss[length_1] = posT;
        for (int i = 1; i < length_1; i++)
        {
            var p = (float)i / (float)length_1;
            var pos = Vector3.Lerp(posF, posT,p);
            // Inner points are lifted one unit on Y, so the line rises from posF, runs level, and
            // drops back to posT.
            pos.y++;
            poss[i] = pos;
        }
        colors[0] = colorF;
        colors[length_2] = colorT;
        for (int i = 1; i < length_2; i++)
        {
            colors[i] = Color.Lerp(colorF, colorT, (float)i / (float)length_2);
        }
        var tempC = Gizmos.color;
        for (int i = 0; i < length_1; i++)
        {
            Gizmos.color = colors[i];
            Gizmos.DrawLine(poss[i], poss[i + 1]);
        }
        Gizmos.color = tempC;
    }
}
