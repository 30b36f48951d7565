/*
 * A static palette of named Unity colors, built from 0–255 RGBA components, with conversions
 * between the EpicColor enum and those values. colorDictionary pairs enum members with the fields.
 * AllColors, AvailableColors and StartingColors are ordered lists. GetColorFromEnum and
 * GetEnumFromColor convert in each direction and fall back to white or None.
 */
using UnityEngine;
using System.Collections.Generic;

public class EpicColors
{
	/// <summary>
	/// Dividing by 255.0f maps byte values into Unity's 0 to 1 float range; Brown's red is 102 /
	/// 255.0f, about 0.4. With integer 255 the division would truncate to 0.
	/// </summary>
	public static Color DamageRed = new Color(255 / 255.0f, 	0 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	/// <summary>
	/// Holds black: all three channels are zero.
	/// </summary>
	public static Color StickmanGray = new Color(0 / 255.0f, 	0 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color Brown = new Color(102 / 255.0f, 		61 / 255.0f, 	38 / 255.0f, 	255 / 255.0f); 
	public static Color Peach = new Color(235 / 255.0f, 		168 / 255.0f, 	108 / 255.0f, 	255 / 255.0f);
	public static Color LightPeach = new Color(247 / 255.0f, 	176 / 255.0f, 	114 / 255.0f, 	255 / 255.0f);
	public static Color AirForceBlue = new Color(36 / 255.0f, 	120 / 255.0f, 	161 / 255.0f, 	255 / 255.0f);
	public static Color BlizzardBlue = new Color(149 / 255.0f, 	225 / 255.0f, 	252 / 255.0f, 	255 / 255.0f);
	public static Color Purple = new Color(109 / 255.0f, 		0 / 255.0f, 	232 / 255.0f, 	255 / 255.0f);
	public static Color LightPurple = new Color(131 / 255.0f, 	45 / 255.0f, 	229 / 255.0f, 	255 / 255.0f);
	/// <summary>
	/// This is pure green, and DamageRed and LightRed hold identical components. Equal values make
	/// GetEnumFromColor ambiguous.
	/// </summary>
	public static Color HunterGreen = new Color(0 / 255.0f, 	255 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color LightHunterGreen = new Color(84 / 255.0f, 	255 / 255.0f, 	84 / 255.0f, 	255 / 255.0f);
	public static Color DarkTurqoise = new Color(0 / 255.0f, 	74 / 255.0f, 	120 / 255.0f, 	255 / 255.0f);
	public static Color LightTurquoise = new Color(0 / 255.0f, 	120 / 255.0f, 	194 / 255.0f, 	255 / 255.0f);
	public static Color DarkRed = new Color(171 / 255.0f, 		78 / 255.0f, 	77 / 255.0f, 	255 / 255.0f);
	public static Color LightRed = new Color(255 / 255.0f, 		0 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color Pink = new Color(212 / 255.0f, 			0 / 255.0f, 	255 / 255.0f, 	255 / 255.0f);
	public static Color LightPink = new Color(226 / 255.0f, 	82 / 255.0f, 	255 / 255.0f, 	255 / 255.0f);
	public static Color Orange = new Color(255 / 255.0f, 		72 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color OrangeYellow = new Color(255 / 255.0f, 	132 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color Yellow = new Color(255 / 255.0f, 		255 / 255.0f, 0 / 255.0f, 		255 / 255.0f);
	public static Color LightYellow = new Color(255 / 255.0f, 	255 / 255.0f, 94 / 255.0f, 		255 / 255.0f);
	public static Color DarkGray = new Color(36 / 255.0f, 		36 / 255.0f, 	36 / 255.0f, 	255 / 255.0f);
	public static Color Gray = new Color(127 / 255.0f, 			127 / 255.0f, 	127 / 255.0f, 	255 / 255.0f);
	public static Color LightGray = new Color(171 / 255.0f, 	171 / 255.0f, 	171 / 255.0f, 	255 / 255.0f);
	public static Color White = new Color(255 / 255.0f, 		255 / 255.0f, 	255 / 255.0f, 	255 / 255.0f);
	public static Color DarkBlue = new Color(0 / 255.0f, 		0 / 255.0f, 	255 / 255.0f, 	255 / 255.0f);
	public static Color Blue = new Color(0 / 255.0f, 			77 / 255.0f, 	255 / 255.0f, 	255 / 255.0f);
	public static Color Green = new Color(10 / 255.0f, 			143 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color LightGreen = new Color(131 / 255.0f, 	225 / 255.0f, 	124 / 255.0f, 	255 / 255.0f);
	
	/// <summary>
	/// These three are absent from colorDictionary and every list, so GetEnumFromColor returns None
	/// for them.
	/// </summary>
	public static Color PowerGreen = new Color(85 / 255.0f, 	255 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);
	public static Color PowerBlue = new Color(34 / 255.0f, 	153 / 255.0f, 221 / 255.0f, 	255 / 255.0f);
	public static Color PowerOrange = new Color(255 / 255.0f, 	153 / 255.0f, 	0 / 255.0f, 	255 / 255.0f);

    /// <summary>
    /// Static initializers run in textual order, so the Color fields above are set before this
    /// runs. Color is a struct, so the entries are copies: reassigning a field later does not
    /// change the dictionary. It has 29 entries, the same set as AllColors.
    /// </summary>
    public static Dictionary<EpicColor, Color> colorDictionary = new Dictionary<EpicColor, Color>()
    {
        { EpicColor.AirForceBlue,EpicColors.AirForceBlue },
        { EpicColor.BlizzardBlue,EpicColors.BlizzardBlue },
        { EpicColor.Blue,EpicColors.Blue },
        { EpicColor.Brown,EpicColors.Brown },
        { EpicColor.DamageRed,EpicColors.DamageRed },
        { EpicColor.DarkBlue,EpicColors.DarkBlue },
        { EpicColor.DarkGray,EpicColors.DarkGray },
        { EpicColor.DarkRed,EpicColors.DarkRed },
        { EpicColor.DarkTurqoise,EpicColors.DarkTurqoise },
        { EpicColor.Gray,EpicColors.Gray },
        { EpicColor.Green,EpicColors.Green },
        { EpicColor.HunterGreen,EpicColors.HunterGreen },
        { EpicColor.LightGray,EpicColors.LightGray },
        { EpicColor.LightGreen,EpicColors.LightGreen },
        { EpicColor.LightHunterGreen,EpicColors.LightHunterGreen },
        { EpicColor.LightPeach,EpicColors.LightPeach },
        { EpicColor.LightPink,EpicColors.LightPink },
        { EpicColor.LightPurple,EpicColors.LightPurple },
        { EpicColor.LightRed,EpicColors.LightRed },
        { EpicColor.LightTurquoise,EpicColors.LightTurquoise },
        { EpicColor.LightYellow,EpicColors.LightYellow },
        { EpicColor.Orange,EpicColors.Orange },
        { EpicColor.OrangeYellow,EpicColors.OrangeYellow }, 
        { EpicColor.Peach,EpicColors.Peach },
        { EpicColor.Pink,EpicColors.Pink },
        { EpicColor.Purple,EpicColors.Purple },
        { EpicColor.StickmanGray,EpicColors.StickmanGray },
        { EpicColor.White,EpicColors.White },
        { EpicColor.Yellow,EpicColors.Yellow },
    };

    /// <summary>
    /// 29 colors, which includes DamageRed and excludes the three power colors.
    /// </summary>
    public static List<Color> AllColors = new List<Color>()
	{
		DamageRed,
		StickmanGray,
		Brown,
		Peach,
		LightPeach,
		AirForceBlue,
		BlizzardBlue,
		Purple,
		LightPurple,
		HunterGreen,
		LightHunterGreen,
		DarkTurqoise,
		LightTurquoise,
		DarkRed,
		LightRed,
		Pink,
		LightPink,
		Orange,
		OrangeYellow,
		Yellow,
		LightYellow,
		DarkGray,
		Gray,
		LightGray,
		White,
		DarkBlue,
		Blue,
		Green,
		LightGreen
	};

	/// <summary>
	/// 26 members: the dictionary keys except DamageRed, LightPink and LightGreen.
	/// </summary>
	public static List<EpicColor> AvailableColors = new List<EpicColor>()
	{
		EpicColor.StickmanGray,
		EpicColor.Brown,
		EpicColor.Peach,
		EpicColor.LightPeach,
		EpicColor.AirForceBlue,
		EpicColor.BlizzardBlue,
		EpicColor.Purple,
		EpicColor.LightPurple,
		EpicColor.HunterGreen,
		EpicColor.LightHunterGreen,
		EpicColor.DarkTurqoise,
		EpicColor.LightTurquoise,
		EpicColor.DarkRed,
		EpicColor.LightRed,
		EpicColor.Pink,
		EpicColor.Orange,
		EpicColor.OrangeYellow,
		EpicColor.Yellow,
		EpicColor.LightYellow,
		EpicColor.DarkGray,
		EpicColor.Gray,
		EpicColor.LightGray,
		EpicColor.White,
		EpicColor.DarkBlue,
		EpicColor.Blue,
		EpicColor.Green,
	};

	/// <summary>
	/// 12 members, all of them also in AvailableColors.
	/// </summary>
	public static List<EpicColor> StartingColors = new List<EpicColor>()
	{
		EpicColor.StickmanGray,
		EpicColor.Brown,
		EpicColor.Peach,
		EpicColor.LightPurple,
		EpicColor.LightRed,
		EpicColor.Pink,
		EpicColor.Orange,
		EpicColor.Yellow,
		EpicColor.Gray,
		EpicColor.White,
		EpicColor.Blue,
		EpicColor.Green,
	};
	
	public static Color GetColorFromEnum(EpicColor colorEnum)
	{
        Color output;

        // TryGetValue avoids KeyNotFoundException, so an unmapped member such as None returns
        // white.
        if (colorDictionary.TryGetValue(colorEnum, out output))
            return output;

        return Color.white;
	}

    public static EpicColor GetEnumFromColor(Color color)
    {
        // A linear scan using Color's == operator. For duplicate values such as DamageRed and
        // LightRed, the key returned is whichever equal entry the dictionary enumerates first.
        foreach (var item in colorDictionary)
        {
            if (item.Value == color)
                return item.Key;
        }

        Debug.LogWarning("Color not found");

        return EpicColor.None;
    }
}
