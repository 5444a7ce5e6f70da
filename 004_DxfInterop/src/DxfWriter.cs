using System.IO;
using System.Collections.Generic;

namespace DxfInterop
{
    public class DxfWriter
    {
        BinaryWriter bw;
        StreamWriter sw;
        string fileName;
        bool binary;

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
        }

        private void WriteTextDxf()
        {
            sw = new StreamWriter(fileName);
            WriteLayer();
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

        private void WriteLayer()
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

        public void Close()
        {
            if (sw != null) sw.Close();
            if (bw != null) bw.Close();
        }
    }
}
