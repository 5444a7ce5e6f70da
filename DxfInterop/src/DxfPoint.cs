/*
 * Represents a DXF point entity that can also label itself with its name and its elevation as TEXT
 * entities. The constructors take raw coordinates, a GroundPoint, or a 2D point with Z set to 0.
 * Each one runs Initialize, which sets layer "0", by-layer color and a text height of 0.2.
 * WriteEntity emits the POINT. When WriteName or WriteHeight is set, it then writes one TEXT for
 * each, on NameLayer or HeightLayer, or on the main layer when that label layer is null. Layers
 * reports the layer objects these outputs use, so DxfWriter can build its layer table.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Geometry;

namespace DxfInterop
{
    public class DxfPoint : IDxfEntity
    {
        /// <summary>
        /// The POINT's own layer, and also the layer used by any label whose own layer is null.
        /// </summary>
        private DxfLayer layer;
        private DxfLayer nameLayer;
        private DxfLayer heightLayer;
        private int color;
        private string name;
        private double x, y, z;
        private bool writeName;
        private bool writeHeight;
        /// <summary>
        /// Label text height for group 40; it also sets the small vertical offset of each label's
        /// first alignment point.
        /// </summary>
        private double textHeight;

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public double Z
        {
            get { return z; }
            set { z = value; }
        }

        public DxfLayer NameLayer
        {
            get { return nameLayer; }
            set { nameLayer = value; }
        }

        public DxfLayer HeightLayer
        {
            get { return heightLayer; }
            set { heightLayer = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool WriteName
        {
            get { return writeName; }
            set { writeName = value; }
        }

        public bool WriteHeight
        {
            get { return writeHeight; }
            set { writeHeight = value; }
        }

        public double TextHeight
        {
            get { return textHeight; }
            set { textHeight = value; }
        }

        public DxfPoint(double x, double y, double z)
        {
            Initialize();
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public DxfPoint(GroundPoint pt)
        {
            Initialize();
            x = pt.X;
            y = pt.Y;
            z = pt.Z;
        }

        /// <summary>
        /// For flat input Z is fixed at 0, so a height label would print zero.
        /// </summary>
        public DxfPoint(PointD2D pt)
        {
            Initialize();
            x = pt.X;
            y = pt.Y;
            z = 0;
        }

        private void Initialize()
        {
            layer = new DxfLayer();
            color = DxfColor.ByLayer;
            textHeight = .2;
        }

        #region IDxfEntity Members

        public DxfLayer Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        /// <summary>
        /// DxfLayer does not override Equals, so this compares references: a separate object with
        /// the same name is still added, and DxfWriter later drops it by name. A null label layer
        /// is skipped because Equals(null) is false and the null check also excludes it.
        /// </summary>
        public List<DxfLayer> Layers
        {
            get
            {
                List<DxfLayer> layers = new List<DxfLayer>(3);
                layers.Add(layer);
                if (!layer.Equals(nameLayer) && nameLayer != null) layers.Add(nameLayer);
                if (!layer.Equals(heightLayer) && heightLayer != null) layers.Add(heightLayer);
                return layers;
            }
        }

        public int Color
        {
            get { return color; }
            set { color = value; }
        }

        public void WriteEntity(StreamWriter sw)
        {
            sw.WriteLine("\t0");
            sw.WriteLine("POINT");
            sw.WriteLine("\t8");
            sw.WriteLine(layer.Name);
            sw.WriteLine("\t62");
            sw.WriteLine(color.ToString());
            sw.WriteLine("\t10");
            sw.WriteLine(x.ToString(CultureInfo.InvariantCulture));
            sw.WriteLine("\t20");
            sw.WriteLine(y.ToString(CultureInfo.InvariantCulture));
            sw.WriteLine("\t30");
            sw.WriteLine(z.ToString(CultureInfo.InvariantCulture));

            // The first alignment point of the name label sits textHeight/25 below the point, so
            // with height 0.2 a y of 100 becomes 99.992. Group 73 = 1 requests bottom vertical
            // justification at the 11/21/31 point, which is the point itself.
            if (writeName)
            {
                sw.WriteLine("\t0");
                sw.WriteLine("TEXT");
                sw.WriteLine("\t8");
                if (nameLayer == null) sw.WriteLine(layer.Name);
                else sw.WriteLine(nameLayer.Name);
                sw.WriteLine("\t1");
                sw.WriteLine(" " + name);
                sw.WriteLine("\t10");
                sw.WriteLine(x.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t20");
                sw.WriteLine((y - textHeight / 25).ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t30");
                sw.WriteLine(z.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t40");
                sw.WriteLine(textHeight.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t11");
                sw.WriteLine(x.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t21");
                sw.WriteLine(y.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t31");
                sw.WriteLine(z.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t73");
                sw.WriteLine("1");
            }
            // The height label mirrors the name label, but it moves the first point up by the same
            // offset and uses 73 = 3 (top), which puts it on the other side of the point from the
            // name.
            if (writeHeight)
            {
                sw.WriteLine("\t0");
                sw.WriteLine("TEXT");
                sw.WriteLine("\t8");
                if (heightLayer == null) sw.WriteLine(layer.Name);
                else sw.WriteLine(heightLayer.Name);
                sw.WriteLine("\t1");
                // The elevation is formatted with four decimals in the current culture, so a
                // comma-decimal culture prints 12,3450 for 12.345.
                sw.WriteLine(" " + z.ToString("F4"));
                sw.WriteLine("\t10");
                sw.WriteLine(x.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t20");
                sw.WriteLine((y + textHeight / 25).ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t30");
                sw.WriteLine(z.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t40");
                sw.WriteLine(textHeight.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t11");
                sw.WriteLine(x.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t21");
                sw.WriteLine(y.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t31");
                sw.WriteLine(z.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("\t73");
                sw.WriteLine("3");
            }
        }

        /// <summary>
        /// Text pairs are buffered and then re-encoded as binary groups, which keeps both formats
        /// in step.
        /// </summary>
        public void WriteEntity(BinaryWriter bw)
        {
            DxfWriter.WriteBinary(bw, WriteEntity);
        }

        #endregion
    }
}
