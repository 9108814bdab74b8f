/*
 * Shared palette of Unity colors, each written as 0–255 RGB values divided by 255, with AllColors
 * listing most of them in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;


public class CTColor
{
    /// <summary>
    /// 166f / 255f gives about 0.651, and the three-argument constructor leaves alpha at 1.
    /// </summary>
    public static Color BrightBlue1 = new Color(166f / 255f, 253f / 255f, 1.0f);
    public static Color Burgandy1 = new Color(163f / 255f, 84f / 255f, 110f / 255f);
    public static Color Orange1 = new Color(252f / 255f, 164f / 255f, 100f / 255f);
    public static Color Yello1 = new Color(255f / 255f, 248f / 255f, 124f / 255f);
    public static Color Green1 = new Color(131f / 255f, 164f / 255f, 139f / 255f);
    public static Color Green2 = new Color(101f / 255f, 126f / 255f, 129f / 255f);
    public static Color Purple1 = new Color(136f / 255f, 124f / 255f, 147f / 255f);
    public static Color Grey1 = new Color(165f / 255.0f, 165f / 255.0f, 165f / 255f);
    
    public static Color Red1 = new Color(1, 112f / 255f, 112f / 255f);
    public static Color Blue1 = new Color(54f / 255f, 122f / 255f, 141f / 255f);
    public static Color Blue2 = new Color(44f / 255f, 88f / 255f, 129f / 255f);
    public static Color Blue3 = new Color(48f / 255f, 56f / 255f, 118f / 255f);
    public static Color Blue4 = new Color(31f / 255f, 26f / 255f, 69f / 255f);

    /// <summary>
    /// Color is a struct, so the list holds copies taken when the class initializes, and later
    /// reassigning a field does not change it; Purple1 is not included.
    /// </summary>
    public static List<Color> AllColors = new List<Color>() {BrightBlue1,  Burgandy1, Orange1, Green1, Green2, Yello1, Red1, Grey1, Blue1, Blue2, Blue3, Blue4 };
}
