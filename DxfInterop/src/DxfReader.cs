/*
 * Reads 2D outlines back from a text DXF by scanning, case-insensitively, for POLYLINE markers and
 * collecting the X and Y of each VERTEX until SEQEND. Z and other groups are skipped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Geometry;

namespace DxfInterop
{
	public static class DxfReader
	{
        public static List<PolygonD2D> ReadPolygons(string filename)
        {
            List<PolygonD2D> polygons = new List<PolygonD2D>();
            using (StreamReader sr = new StreamReader(filename))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.ToLower() != "polyline") continue;
                    List<PointD2D> ptList = new List<PointD2D>();
                    while ((line = sr.ReadLine().ToLower()) != "seqend")
                    {
                        // After a VERTEX, pairs are skipped two lines at a time until code 10
                        // appears; code 20 must follow X, or an exception is thrown.
                        if (line != "vertex") continue;
                        while (sr.ReadLine().Trim() != "10") sr.ReadLine();
                        double x, y;
                        x = double.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
                        if ((line = sr.ReadLine().Trim()) != "20") throw new Exception();
                        y = double.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
                        ptList.Add(new PointD2D(x, y));
                    }
                    // A closing vertex equal to the first is dropped, so A, B, C, A becomes A, B,
                    // C.
                    if (ptList.Last().DistanceFromPoint(ptList.First()) == 0) ptList.RemoveAt(ptList.Count - 1);
                    polygons.Add(new PolygonD2D(ptList.ToArray()));
                }
            }
            return polygons;
        }

	}
}
