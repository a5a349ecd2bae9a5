/*
 * Builds hex color strings from a Color32 and wraps text in color markup tags.
 */
using UnityEngine;

public static class ColorHelper
{
    public static string GetColorMarkup(this Color32 color, string text)
    {
        string hexColorCode = GetHexColorCode(color);
        return "<color=" + hexColorCode + ">" + 	text + "</color>";
    }

    //hexColorCode 가져오기
    public static string GetHexColorCode(this Color32 color)
    {
        return GetHexColorCode(color.a, color.r, color.g, color.b);
    }

    public static string GetHexColorCode(int alpha, int red, int green, int blue)
    {
        string strRed = red.ToString("X2");
        string strGreen = green.ToString("X2");
        string strBlue = blue.ToString("X2");
        string strAlpha = alpha.ToString("X2");

        // The order is red, green, blue, alpha, each as two uppercase hex digits; for example, (a
        // 255, r 255, g 0, b 128) gives "#FF0080FF".
        return "#" + strRed + strGreen + strBlue + strAlpha;
    }
}
