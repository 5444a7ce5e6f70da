/*
 * Example: fits a plane to the ground points of a text file ("X Y Z" per line) by RANSAC and least
 * squares on the inliers, prints
 * the plane, the inlier count (points within the threshold of the plane) and sigma0 with its degrees of freedom, and writes the points to a DXF file
 * with inliers and outliers on two layers.
 */
using System;
using System.Linq;
using DxfInterop;
using Geometry;
using Solver;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: Example.exe points.txt out.dxf");
            return 1;
        }
        GroundPoint[] points = GroundPoint.LoadFromText(args[0]);
        const double threshold = 0.1;
        var estimation = new PlaneEstimation(points, Method.Ransac | Method.LeastSquares, threshold);
        Plane plane = estimation.Plane;
        // the estimation keeps only the inliers: each original point's status is its distance to the plane
        bool[] isInlier = points.Select(p => plane.DistanceFromPoint(p) <= threshold).ToArray();
        int nInlier = isInlier.Count(b => b);
        Console.WriteLine($"plane: {plane.A:0.####} x + {plane.B:0.####} y + {plane.C:0.####} z + {plane.D:0.####} = 0");
        Console.WriteLine($"inliers: {nInlier} of {points.Length}");
        Console.WriteLine($"sigma0: {Statistics.Sigma0(estimation.Residuals, nInlier, 3):0.######}");

        var inlierLayer = new DxfLayer("Inliers") { Color = 3 };
        var outlierLayer = new DxfLayer("Outliers") { Color = 1 };
        var writer = new DxfWriter(args[1]);
        for (int i = 0; i < points.Length; i++)
            writer.EntityList.Add(new DxfPoint(points[i]) { Layer = isInlier[i] ? inlierLayer : outlierLayer });
        writer.WriteDxf();
        writer.Close();
        return 0;
    }
}
