/*
 * Holds the UI palette: Unity Color values for tinting, and bracketed hex strings such as
 * "[ff6600]" that go into label text as colour tags. Item quality maps to colours through two
 * tables, Qulity for Color and QulityStr for tags. QulityStr is shifted one slot so a quality
 * number indexes it directly. FormatText and GetAttribute build tagged strings, and HslToRgb
 * converts hue, saturation and lightness to a Color.
 */
using System;
using UnityEngine;

public class ColorConfig
{	
	public static Color Minium = new Color( 0.509f, 0.235f, 0.078f );
	public static Color DarkGreen = new Color( 0f	, 0.4f,	0f );			 //[006600]
	public static Color Purple = new Color( 1f, 0f,	1f );					//[ff00ff]
	public static Color Gray = new Color( 0.5f,	0.5f, 0.5f );
	public static Color Red = new Color( 1f, 0.157f, 0.157f );					//[ff2828]
	public static Color Green = new Color( 0f,	1f,	0f );					//[00ff00]
	public static Color Orange = new Color( 1f	, 0.4f,	0f );				//[ff6600]
	public static Color Blue = new Color( 0f,	0.658f,	1f );				//[00A8FF]
	public static Color White = new Color( 1f,	1f,	1f );					//[ffffff]

    public static string BlackString = "[000000]";
	public static string GrayString = "[414141]";
	public static string MiniumString = "[4a190a]";
    public static string OrangeString = "[ff6600]";					//[ff6600]    
    public static string GreenString = "[00ff00]";					//[00ff00]
    public static string PurpleString = "[ff00ff]";					//[ff00ff]
    public static string BlueString = "[00A8FF]";					//[00A8FF]
    public static string RedString = "[ff0000]";
	public static string WhiteString = "[ffffff]";
	public static string GrayString2 = "[999999]";
	public static string YellowString = "[FFFF00]";

    /// <summary>
    /// Slot 0 is quality 1 (white) through slot 5 for quality 6 (red); GetColor clamps to 1..6, so
    /// it never returns the yellow slot 6.
    /// </summary>
    public static Color[] Qulity = new Color[] 
	{		
		new Color( 1f,	1f,	1f ),			// white
		new Color( 0f,	1f,	0f ),			// green
		new Color( 0f,	0.658f,	1f ),     // blue
		new Color( 1f,	0f,	1f ),			// purple
		new Color( 1f	,0.4f,	0f ),       // orange
		new Color( 1f	,0f,	0f ),		// red	
        new Color( 1f ,1f, 0f ),			// yellow
	};

    /// <summary>
    /// Index 0 is black so quality N reads slot N: quality 1 gives "[ffffff]", quality 7 gives
    /// "[ffff00]".
    /// </summary>
    public static string[] QulityStr = new[] 
    { 
        BlackString,
        "[ffffff]", 
        GreenString,
        BlueString,
        PurpleString,
        OrangeString,
        "[ff0000]", 
        "[ffff00]" 
    };

    public static string[] TresureStoneColorStr = new[] 
    { 
        string.Empty,
        YellowString,
        YellowString,
        YellowString,
    };

    /// <summary>
    /// Quality 0 becomes 1 and anything above 6 becomes 6 before the one-based lookup, so quality 9
    /// returns Qulity[5]; negative values reach the index unchanged.
    /// </summary>
    public static Color GetColor( int quality )
    {
        if ( quality == 0 )
        {
            quality = 1;
        }
        if ( quality > 6 )
        {
            quality = 6;
        }

		return Qulity[quality - 1];
    }

    public static string FormatText( string text, string color )
    {
        if ( color == null || color == String.Empty )
        {
            return text;
        }

        // "[-]" closes the colour tag placed in front, so "Hit" with "[ff0000]" becomes
        // "[ff0000]Hit[-]".
        return color + text + "[-]";
	}

    public static string GetAttribute( string name, string value ) 
    {
        // Name is tinted minium and value black; no "[-]" is added, so the black tag stays open
        // for whatever text follows.
        return MiniumString + name + BlackString + value;
    }

    public static string GetColorStr( int quality )
    {
        return QulityStr[quality];
    }

    public static string GetTresureStoneColorStr( int type )
    {
        // Returns yellow for every type; the argument is not read.
        return YellowString;
    }

	/// <summary>
	/// Converts an HSL value to its equivalent RGB value.
	/// h, s, l and value should be between 0 and 1 inclusive.
	/// </summary>
	/// <returns>The RGB equivalent of the given HSL value.  r, g, b and the output value will be between 0 and 1 inclusive.</returns>
    public static Color HslToRgb( double h, double s, double l )
    {
        double r = 0;
        double g = 0;
        double b = 0;
        double q = 0;
        double p = 0;
        double hkr = 0;
        double hkg = 0;
        double hkb = 0;

        // Hues above 1 are taken as degrees and scaled to 0..1, so 240 becomes about 0.667.
        if ( h > 1 )
            h /= 360;

        if ( s == 0 )
        {
            r = l;
            g = l;
            b = l;
            q = l;
        }
        else
        {
            if ( l < 0.5 )
                q = l * ( 1 + s );
            if ( l >= 0.5 )
                q = l + s - l * s;
        }
        // Worked case h=0, s=1, l=0.5: q=1 and p=0; red's offset 0.33 lands in the q band, green
        // at 0 gives p+(q-p)*0=0, blue wraps to 0.67 and falls to p, giving (1,0,0).
        p = 2 * l - q;
        hkr = h + 0.33;
        hkg = h;
        hkb = h - 0.33;
        if ( hkr < 0 )
            hkr++;
        if ( hkr > 1 )
            hkr--;
        if ( hkg < 0 )
            hkg++;
        if ( hkg > 1 )
            hkg--;
        if ( hkb < 0 )
            hkb++;
        if ( hkb > 1 )
            hkb--;
        if ( 6 * hkr < 1 )
            r = p + ( q - p ) * 6 * hkr;
        else if ( 2 * hkr < 1 )
            r = q;
        else if ( 3 * hkr < 2 )
            r = p + ( q - p ) * ( 2.0 / 3 - hkr ) * 6;
        else
            r = p;
        if ( 6 * hkg < 1 )
            g = p + ( q - p ) * 6 * hkg;
        else if ( 2 * hkg < 1 )
            g = q;
        else if ( 3 * hkg < 2 )
            g = p + ( q - p ) * ( 2.0 / 3 - hkg ) * 6;
        else
            g = p;
        if ( 6 * hkb < 1 )
            b = p + ( q - p ) * 6 * hkb;
        else if ( 2 * hkb < 1 )
            b = q;
        else if ( 3 * hkb < 2 )
            b = p + ( q - p ) * ( 2.0 / 3 - hkb ) * 6;
        else
            b = p;

        return new Color( ( float )r, ( float )g, ( float )b );
    }
}
