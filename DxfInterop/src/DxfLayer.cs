/*
 * Holds one layer's name, color, flags, linetype, plot flag and lineweight, and writes the layer
 * as a text DXF LAYER table entry. Both constructors run Initialize first, so the named
 * constructor replaces only the name and keeps the other defaults: color 7, no flags, CONTINUOUS
 * linetype and plot flag on. WriteDefaultLayer writes the table header pairs and must come before
 * the WriteLayer entries; DxfWriter calls it with the count of layers after removing duplicate
 * names.
 */
using System;
using System.IO;

namespace DxfInterop
{
    public class DxfLayer
    {
        private string name;
        private int color;
        private DxfLayerFlags flags;
        private string linetype;
        private bool plotFlag;
        private DxfLineweight lineWeight;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Color
        {
            get { return color; }
            set { color = value; }
        }

        public DxfLayerFlags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        public string Linetype
        {
            get { return linetype; }
            set { linetype = value; }
        }

        public bool PlotFlag
        {
            get { return plotFlag; }
            set { plotFlag = value; }
        }

        public DxfLineweight Lineweight
        {
            get { return lineWeight; }
            set { lineWeight = value; }
        }

        public DxfLayer()
        {
            Initialize();
        }

        public DxfLayer(string name)
        {
            Initialize();
            this.name = name;
        }

        private void Initialize()
        {
            name = "0";
            flags = DxfLayerFlags.None;
            color = DxfColor.Default;
            linetype = "CONTINUOUS";
            plotFlag = true;
        }

        /// <summary>
        /// Emits group 2 with the name, 70 with the flags cast to int (Frozen and Locked together
        /// give 5), 62 with the color and 6 with the linetype.
        /// </summary>
        public void WriteLayer(StreamWriter sw)
        {
            sw.WriteLine("\t0");
            sw.WriteLine("LAYER");
            sw.WriteLine("\t2");
            sw.WriteLine(name);
            sw.WriteLine("\t70");
            sw.WriteLine(((int)flags).ToString());
            sw.WriteLine("\t62");
            sw.WriteLine(color);
            sw.WriteLine("\t6");
            sw.WriteLine(linetype);
        }

        /// <summary>
        /// Group 2 names the table LAYER and group 70 carries the entry count, so three distinct
        /// layers write 70 = 3.
        /// </summary>
        public static void WriteDefaultLayer(StreamWriter sw, int count)
        {
            sw.WriteLine("\t2");
            sw.WriteLine("LAYER");
            sw.WriteLine("\t70");
            sw.WriteLine(count.ToString());
        }
    }

}
