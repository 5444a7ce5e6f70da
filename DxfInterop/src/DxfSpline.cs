/*
 * Writes a SPLINE entity whose points are given as fit points in groups 11/21/31, with group 74
 * holding their count. Input comes either as 2D points, stored in polyline and lifted to Z 0 at
 * write time, or as DxfPoints copied into Points3D. Like DxfPolyline it uses one layer, which
 * defaults to "0" with by-layer color. Its binary overload re-encodes the text output through
 * DxfWriter.WriteBinary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Geometry;

namespace DxfInterop
{
    public class DxfSpline : IDxfEntity
    {
        private DxfLayer layer;
        private int color;
        private Polyline2D polyline;
        private List<GroundPoint> Points3D;
        private bool is3DPolyline;

        public DxfSpline(Polyline2D polyline)
        {
            Initialize();
            this.polyline = polyline;
        }

        public DxfSpline(PointD2D[] polylinePoints)
        {
            Initialize();
            polyline = new Polyline2D(polylinePoints);
        }

        public DxfSpline(List<PointD2D> polylinePoints)
        {
            Initialize();
            polyline = new Polyline2D(polylinePoints.ToArray());
        }

        /// <summary>
        /// Only the coordinates are copied; the DxfPoints' own layers and labels are ignored.
        /// </summary>
        public DxfSpline(List<DxfPoint> polylinePoints)
        {
            Initialize();
            Points3D = new List<GroundPoint>(polylinePoints.Count);
            is3DPolyline = true;
            foreach (DxfPoint pt in polylinePoints) Points3D.Add(new GroundPoint(pt.X, pt.Y, pt.Z));
        }

        private void Initialize()
        {
            layer = new DxfLayer();
            color = DxfColor.ByLayer;
        }

        #region IDxfEntity Members

        public void WriteEntity(StreamWriter sw)
        {
            sw.WriteLine("\t0");
            sw.WriteLine("SPLINE");
            sw.WriteLine("\t8");
            sw.WriteLine(layer.Name);
            sw.WriteLine("\t62");
            sw.WriteLine(color.ToString());
            sw.WriteLine("\t100");
            sw.WriteLine("AcDbSpline");
            sw.WriteLine("\t74");
            // Points3D is null for 2D input, so ?? falls back to the 2D points. For example, three
            // PointD2D give 74 = 3 and three fit points with Z 0.
            List<GroundPoint> points = Points3D ?? polyline.Points.Select(p => new GroundPoint(p.X, p.Y, 0)).ToList();
            sw.WriteLine(points.Count.ToString());    // number of points

            foreach (GroundPoint pt in points)
            {
                sw.WriteLine("\t11");
                sw.WriteLine(pt.X.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t21");
                sw.WriteLine(pt.Y.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t31");
                sw.WriteLine(pt.Z.ToString(CultureInfo.InvariantCulture));
            }
        }

        private int GetPolylineFlag()
        {
            int flag = 0;
            if (is3DPolyline) flag += 8;
            return flag;
        }

        /// <summary>
        /// Group 74 is written as a 16-bit integer and the fit coordinates as doubles.
        /// </summary>
        public void WriteEntity(BinaryWriter bw)
        {
            DxfWriter.WriteBinary(bw, WriteEntity);
        }

        public DxfLayer Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        /// <summary>
        /// Always a single-element list holding the current layer.
        /// </summary>
        public List<DxfLayer> Layers
        {
            get
            {
                List<DxfLayer> layers = new List<DxfLayer>(1);
                layers.Add(layer);
                return layers;
            }
        }

        public int Color
        {
            get { return color; }
            set { color = value; }
        }

        #endregion

    }
}
