/*
 * Saves a list of IDxfEntity objects as a DXF file, in text or binary form as chosen at
 * construction. Callers fill EntityList and then call WriteDxf. Both paths write a TABLES section,
 * whose LAYER table comes from every entity's Layers with duplicate names removed, then an
 * ENTITIES section, then EOF. The binary path produces the same content: the writer and the
 * entities emit text pairs into a memory buffer, and WriteBinary re-encodes it group by group.
 * WriteDxf creates or overwrites the file and closes it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DxfInterop
{
    public class DxfWriter
    {
        BinaryWriter bw;
        StreamWriter sw;
        string fileName;
        bool binary;

        /// <summary>
        /// Entities in write order; the layer table reflects this list as it stands when WriteDxf
        /// runs.
        /// </summary>
        List<IDxfEntity> list = new List<IDxfEntity>();
        public List<IDxfEntity> EntityList
        {
            get { return list; }
            set { list = value; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        public DxfWriter(string fileName)
        {
            this.fileName = fileName;
            binary = false;
        }

        public DxfWriter(string fileName, bool binary)
        {
            this.fileName = fileName;
            this.binary = binary;
        }

        public void WriteDxf()
        {
            if (binary) WriteBinDxf();
            else WriteTextDxf();
        }

        private void WriteBinDxf()
        {
            bw = new BinaryWriter(File.Open(fileName, FileMode.Create));
            // The binary DXF sentinel has to come first, before any group.
            bw.Write(Encoding.ASCII.GetBytes("AutoCAD Binary DXF\r\n\x1a\0"));
            // The layer table and the opening of ENTITIES share one buffer; each entity then
            // converts its own output.
            WriteBinary(bw, text => { WriteLayer(text); text.Write("\t0\nSECTION\n\t2\nENTITIES\n"); });
            foreach (IDxfEntity entity in list) entity.WriteEntity(bw);
            WriteBinary(bw, text => text.Write("\t0\nENDSEC\n\t0\nEOF\n"));
            bw.Close();
        }

        /// <summary>
        /// Writes the (code, value) pairs that writeText puts out as text DXF as binary DXF groups:
        /// a one-byte code, then a double for codes 10-59, a 16-bit integer for codes 60-79, else a null-terminated string
        /// </summary>
        internal static void WriteBinary(BinaryWriter bw, Action<StreamWriter> writeText)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter text = new StreamWriter(ms);
            writeText(text);
            text.Flush();
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            string code;
            while ((code = sr.ReadLine()) != null)
            {
                // int.Parse skips the leading tab that the text writers put before each code.
                int group = int.Parse(code);
                string value = sr.ReadLine();
                bw.Write((byte)group);
                // For example, code 62 with value 256 becomes byte 62 followed by a short, and
                // code 8 with a layer name becomes byte 8 followed by the name's UTF-8 bytes and a
                // zero.
                if (group >= 10 && group < 60) bw.Write(double.Parse(value, CultureInfo.InvariantCulture));
                else if (group >= 60 && group < 80) bw.Write(short.Parse(value));
                else bw.Write(Encoding.UTF8.GetBytes(value + "\0"));
            }
        }

        private void WriteTextDxf()
        {
            sw = new StreamWriter(fileName);
            WriteLayer(sw);
            WriteEntities();
            sw.WriteLine("\t0");
            sw.WriteLine("EOF");
            sw.Close();
        }

        private void WriteEntities()
        {
            // entities
            sw.WriteLine("\t0");
            sw.WriteLine("SECTION");
            sw.WriteLine("\t2");
            sw.WriteLine("ENTITIES");
            foreach (IDxfEntity entity in list) entity.WriteEntity(sw);
            sw.WriteLine("\t0");
            sw.WriteLine("ENDSEC");
        }

        private void WriteLayer(StreamWriter sw)
        {
            // LAYERS
            sw.WriteLine("\t0");
            sw.WriteLine("SECTION");
            sw.WriteLine("\t2");
            sw.WriteLine("TABLES");
            sw.WriteLine("\t0");
            sw.WriteLine("TABLE");
            List<DxfLayer> layers = findLayers();
            DxfLayer.WriteDefaultLayer(sw, layers.Count);
            foreach (DxfLayer layer in layers) layer.WriteLayer(sw);
            sw.WriteLine("\t0");
            sw.WriteLine("ENDTAB");
            sw.WriteLine("\t0");
            sw.WriteLine("ENDSEC");
        }

        /// <summary>
        /// Keeps the first layer object seen for each name, in entity order. Layers A, 0, A give A,
        /// 0, and a later layer with the same name but another color is dropped.
        /// </summary>
        private List<DxfLayer> findLayers()
        {
            List<DxfLayer> totalLayers = new List<DxfLayer>();
            List<DxfLayer> objLayers = new List<DxfLayer>();
            foreach (IDxfEntity entity in list) totalLayers.AddRange(entity.Layers);
            while (totalLayers.Count > 0)
            {
                DxfLayer layer = totalLayers[0];
                objLayers.Add(layer);
                totalLayers.RemoveAll(l => l.Name == layer.Name);
            }
            return objLayers;
        }

        /// <summary>
        /// Matters when a write stopped partway and left a writer open; closing an already closed
        /// writer has no further effect.
        /// </summary>
        public void Close()
        {
            if (sw != null) sw.Close();
            if (bw != null) bw.Close();
        }
    }
}
