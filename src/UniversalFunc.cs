using UnityEngine;

public static class UniversalFunc
{
    public static bool isExist(string tag, string[] list)
    {
        if (list == null || tag == null || tag.Trim().Length == 0)
            return false;

        foreach (string item in list)
        {
            if (tag.Equals(item))
                return true;
        }
        return false;
    }

    /// <summary>
    /// min is included and max excluded, so a count can be passed as the upper end.
    /// </summary>
    public static bool isBeetween(float value, float min, float max)
    {
        return value >= min && value < max;
    }

    public static Color parseColor(string hex)
    {
        return parseColor(hex, default(Color));
    }

    /// <summary>
    /// Reads RRGGBB or RRGGBBAA, with or without a leading '#'; anything else gives fallback.
    /// </summary>
    public static Color parseColor(string hex, Color fallback)
    {
        if (hex == null)
            return fallback;

        if (hex.StartsWith("#"))
            hex = hex.Substring(1);

        if (hex.Length != 6 && hex.Length != 8)
            return fallback;

        foreach (char c in hex)
        {
            if (!System.Uri.IsHexDigit(c))
                return fallback;
        }

        float[] channels = new float[] { 1f, 1f, 1f, 1f };
        for (int i = 0; i < hex.Length / 2; i++)
        {
            channels[i] = System.Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
        }
        return new Color(channels[0], channels[1], channels[2], channels[3]);
    }
}
