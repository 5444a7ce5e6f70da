/*
 * Builds rainbow colour tables and converts colours between RGB and HSV. RainbowColorBar steps hue
 * through ColorFromHSV and returns an n×3 table of RGB fractions in 0..1. PaletteFromColors turns
 * that table into a WPF palette of byte colours. ColorToHSV and GetHueFromRGB work the other way,
 * from 0–255 components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common;

public class ColorBar
{
    public static double[,] RainbowColorBar(int levels = 256)
    {
        // Hue advances by 270/levels degrees, so it runs from red at 0 to just below 270; with 256
        // levels the step is about 1.05 and the last hue about 268.9.
        double deltaHue = 270d / levels;

        double[] hsv = {0, 1, 1};

        var colBar = new double[levels, 3];

        for (int i = 0; i < levels; i++)
        {
            var rgb = ColorFromHSV(hsv);
            colBar[i, 0] = rgb[0];
            colBar[i, 1] = rgb[1];
            colBar[i, 2] = rgb[2];
            hsv[0] += deltaHue;
        }

        return colBar;
    }

    public static BitmapPalette PaletteFromColors(double[,] colorBar)
    {
        var levels = colorBar.GetLength(0);

        var colors = new List<Color>();

        for (int i = 0; i < levels; i++)
            colors.Add(Color.FromRgb((byte)(colorBar[i,0]*255), (byte)(colorBar[i,1]*255), (byte)(colorBar[i,2]*255)));

        return new BitmapPalette(colors);
    }

    public static double[] ColorToHSV(double[] rgb)
    {
        var max = Math.Max(rgb[0], Math.Max(rgb[1], rgb[2]));
        var min = Math.Min(rgb[0], Math.Min(rgb[1], rgb[2]));

        double h = GetHueFromRGB(rgb);
        // Example: (255, 128, 0) gives hue about 30.1, saturation 1 and value 1.
        double s = (max == 0 ? 0 : 1d - (1d * min / max));
        double v = max / 255d;

        return new[] {h, s, v};
    }

    public static double GetHueFromRGB(double[] rgb)
    {return GetHueFromRGB(rgb[0], rgb[1], rgb[2]);}

    public static double GetHueFromRGB(double r, double g, double b)
    {
        double min = Math.Min(Math.Min(r, g), b);
        double max = Math.Max(Math.Max(r, g), b);

        if (min == max)
        {
            return 0;
        }

        double hue = 0f;
        if (max == r)
        {
            hue = (g - b) / (max - min);

        }
        else if (max == g)
        {
            hue = 2f + (b - r) / (max - min);

        }
        else
        {
            hue = 4f + (r - g) / (max - min);
        }

        hue = hue * 60;
        // A red-dominant colour with b greater than g gives a negative value, which is brought
        // into 0..360 here.
        if (hue < 0) hue = hue + 360;

        return hue;
    }

    public static double[] ColorFromHSV(double[] hsv)
    {
        // hi picks one of six 60-degree sectors and f is the position inside it; a hue of 360
        // wraps to sector 0. Example: hue 30 with s = v = 1 gives hi 0, f 0.5, p 0 and t 0.5, so
        // RGB (1, 0.5, 0).
        int hi = Convert.ToInt32(Math.Floor(hsv[0] / 60)) % 6;
        double f = hsv[0] / 60 - Math.Floor(hsv[0] / 60); ;

        double v = hsv[2];
        double p = hsv[2] * (1 - hsv[1]);
        double q = hsv[2] * (1 - f * hsv[1]);
        double t = hsv[2] * (1 - (1 - f) * hsv[1]);

        if (hi == 0)
            return new[] {v, t, p};

        if (hi == 1)
            return new[] {q, v, p};

        if (hi == 2)
            return new[] {p, v, t};

        if (hi == 3)
            return new[] {p, q, v};

        if (hi == 4)
            return new[] {t, p, v};

        return new[] {v, p, q};
    }
}
