/*
 * Writes a polyline as a text DXF POLYLINE, VERTEX and SEQEND sequence. The 2D form comes from
 * Polyline2D or PointD2D input and the 3D form from DxfPoint input. The is3DPolyline flag chooses
 * which store, polyline or Points3D, is filled and read; the other stays null. Every part goes on
 * the single Layer, so Layers returns one entry. The binary overload converts the same text pairs
 * through DxfWriter.WriteBinary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Geometry;

namespace DxfInterop
{
    public class DxfPolyline : IDxfEntity
    {
        private DxfLayer layer;
        private int color;
        private Polyline2D polyline;
        private List<GroundPoint> Points3D;
        private bool is3DPolyline;

        public DxfPolyline(Polyline2D polyline)
        {
            Initialize();
            this.polyline = polyline;
        }

        public DxfPolyline(PointD2D[] polylinePoints)
        {
            Initialize();
            polyline = new Polyline2D(polylinePoints);
        }

        public DxfPolyline(List<PointD2D> polylinePoints)
        {
            Initialize();
            polyline = new Polyline2D(polylinePoints.ToArray());
        }

        /// <summary>
        /// Copies only X, Y and Z into new GroundPoints. The source points' layers, names and label
        /// settings are not carried over, and later changes to those DxfPoints do not reach this
        /// polyline.
        /// </summary>
        public DxfPolyline(List<DxfPoint> polylinePoints)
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
            sw.WriteLine("POLYLINE");
            sw.WriteLine("\t8");
            sw.WriteLine(layer.Name);
            sw.WriteLine("\t62");
            sw.WriteLine(color.ToString());
            // Group 66 = 1 tells readers that VERTEX entities follow. The header point 10/20/30 is
            // zero and group 39 sets a thickness of 0.
            sw.WriteLine("\t66");
            sw.WriteLine("1");
            sw.WriteLine("\t100");
            if (!is3DPolyline) sw.WriteLine("AcDb2dPolyline");
            else sw.WriteLine("AcDb3dPolyline");
            sw.WriteLine("\t10");
            sw.WriteLine("0");
            sw.WriteLine("\t20");
            sw.WriteLine("0");
            sw.WriteLine("\t30");
            sw.WriteLine("0");
            sw.WriteLine("\t39");
            sw.WriteLine("0.0");
            sw.WriteLine("\t70");
            sw.WriteLine(GetPolylineFlag().ToString());    // flags - polyline and 3D polyline

            if (!is3DPolyline)
            {
                // 2D vertices carry no vertex flags and a fixed Z of 0.
                foreach (PointD2D pt in polyline.Points)
                {
                    // vertex
                    sw.WriteLine("\t0");
                    sw.WriteLine("VERTEX");
                    sw.WriteLine("\t8");
                    sw.WriteLine(layer.Name);
                    sw.WriteLine("\t10");
                    sw.WriteLine(pt.X.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine("\t20");
                    sw.WriteLine(pt.Y.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine("\t30");
                    sw.WriteLine("0");
                }
            }
            else
            {
                // Each 3D vertex writes group 70 = 32, which matches the header's flag 8 so
                // readers treat the sequence as 3D.
                foreach (GroundPoint pt in Points3D)
                {
                    // vertex
                    sw.WriteLine("\t0");
                    sw.WriteLine("VERTEX");
                    sw.WriteLine("\t8");
                    sw.WriteLine(layer.Name);
                    sw.WriteLine("\t10");
                    sw.WriteLine(pt.X.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine("\t20");
                    sw.WriteLine(pt.Y.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine("\t30");
                    sw.WriteLine(pt.Z.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine("\t70");
                    sw.WriteLine("32");    // 3d polyline vertex
                }
            }

            // seqend
            sw.WriteLine("\t0");
            // SEQEND closes the vertex list; DxfReader.ReadPolygons stops collecting vertices when
            // it reaches it.
            sw.WriteLine("SEQEND");
            sw.WriteLine("\t8");
            sw.WriteLine(layer.Name);
        }

        /// <summary>
        /// Returns 8, the DXF 3D-polyline bit, for 3D input and 0 otherwise; the result goes to
        /// group 70.
        /// </summary>
        private int GetPolylineFlag()
        {
            int flag = 0;
            if (is3DPolyline) flag += 8;
            return flag;
        }

        /// <summary>
        /// WriteBinary writes group 39 as a double and groups 66 and 70 as 16-bit integers.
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
