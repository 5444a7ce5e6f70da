using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;
using Common;

namespace Geometry
{
    /// <summary>
    /// Exterior Orientated explicit parameters
    /// </summary>
    public class OeParam
    {
        /// <summary>
        /// Gets or sets the camera center.
        /// </summary>
        /// <value>The camera center.</value>
        public virtual GroundPoint CameraCenter { get; set; }

        /// <summary>
        /// Gets or sets the rotation matrix.
        /// </summary>
        /// <value>The rotation matrix.</value>
        public virtual Rotation3D Rotation { get; set; }

        LengthUnit unitLength;

        /// <summary>
        /// Gets or sets the unit in which are expressed the translation components
        /// </summary>
        /// <value>The unit of measure.</value>
        public LengthUnit UnitLength
        {
            get { return unitLength; }
            set
            {
                unitLength = value;
            }
        }

        AngleUnit unitAngle;

        /// <summary>
        /// Gets or sets the unit in which are expressed the rotation components
        /// </summary>
        /// <value>The unit of measure.</value>
        public AngleUnit UnitAngle
        {
            get { return unitAngle; }
            set
            {
                unitAngle = value;
                Rotation.AngType = unitAngle;
            }
        }

        /// <summary>
        /// Returns the versor passing by the projection center and directed as the camera axis
        /// </summary>
        /// <value>The camera axis.</value>
        public Versor3D CameraAxis
        {
            get
            {
                return Versor3D.Rotate(new Versor3D(0, 0, 1), Rotation.InverseRotation);
            }
        }




        /// <summary>
        /// Initializes a new instance of the <see cref="OeParam"/> class.
        /// </summary>
        public OeParam()
        {
            CameraCenter = new GroundPoint(0, 0, 0);
            Rotation = new Rotation3D(0, 0, 0);
            unitAngle = Rotation.AngType;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OeParam"/> class.
        /// </summary>
        /// <param name="ProjCenter">The projection center coordinates</param>
        /// <param name="RotMatrix">The rotation matrix</param>
        public OeParam(GroundPoint ProjCenter, Rotation3D RotMatrix)
        {
            CameraCenter = ProjCenter;
            Rotation = RotMatrix;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OeParam"/> class.
        /// </summary>
        /// <param name="nFile">The filename from which load the parameters</param>
        public OeParam(string nFile)
        {
            unitAngle = AngleUnit.Radians;
            // -- apro il file pos orient    
            StreamReader sr = new StreamReader(nFile);
            string line;
            string delim = " ;:" + System.Convert.ToChar(9); // tab
            char[] delimiters = delim.ToCharArray();
            double[] parV = new double[6];
            int count = 0;
            // -- leggo
            while ((line = sr.ReadLine()) != null)
            {
                string[] words = line.Split(delimiters);
                for (int i = 0; i != words.Length; i++)
                {
                    if (words[i] == "#" | words[i] == "%")
                            break;
                    if (words[i].Length > 0)
                    {
                        parV[count] = Double.Parse(words[i]);
                        count++;
                    }
                }
            }
            CameraCenter = new GroundPoint(parV[0], parV[1], parV[2]);
            Rotation = new Rotation3D(parV[3], parV[4], parV[5], unitAngle);

            sr.Close();

        }

        /// <summary>
        /// Loads a new OeParam structure from a file chosen from an OpenFileDialog.  
        /// If the user does not choose a file to load, the function returns null
        /// </summary>
        /// <returns>OeParam structure or null</returns>
        public static OeParam Load()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Open Exterior Orientation File";
            ofd.CheckPathExists = true;
            ofd.Filter = "Oe File(*.oe)|*.oe|Text File(*.txt)|*.txt|All Files(*.*)| *.*";
            ofd.ShowHelp = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                return new OeParam(ofd.FileName);
            }
            else return null;
        }
        public static OeParam Load(string fileName)
        {
            return new OeParam(fileName);
        }

        /// <summary>
        /// Saves on a file the current OeParam data. 
        /// If the user does not choose a file for saving, the function do nothing
        /// </summary>
        public void Save()
        {
            string file = getFileName();
            Save(file);
        }

        public void Save(string fileName)
        {
            if (fileName == null) return;
            // -- apro il file pos orient    
            StreamWriter sw = new StreamWriter(fileName);
            // -- scrivo
            string separ = "   ";
            string line;
            // CameraCenter
            line = CameraCenter.X.ToString("F4") + separ;
            line += CameraCenter.Y.ToString("F4") + separ;
            line += CameraCenter.Z.ToString("F4") + separ;
            // Rotation, in the radians the loader reads
            Rotation3D rad = Rotation.Clone();
            rad.AngType = AngleUnit.Radians;
            line += rad.Omega.ToString("F4") + separ;
            line += rad.Fi.ToString("F4") + separ;
            line += rad.Kappa.ToString("F4");

            sw.WriteLine(line);
            // -- end
            sw.Close();
        }
        public void SaveXml(System.Xml.XmlTextWriter writer)
        {

            writer.WriteStartElement("OeParameters");
            writer.WriteStartElement("CenterX");
            writer.WriteValue(CameraCenter.X);
            writer.WriteEndElement();

            writer.WriteStartElement("CenterY");
            writer.WriteValue(CameraCenter.Y);
            writer.WriteEndElement();
            writer.WriteStartElement("CenterZ");
            writer.WriteValue(CameraCenter.Z);
            writer.WriteEndElement();
            writer.WriteStartElement("Omega");
            writer.WriteValue(Rotation.Omega);
            writer.WriteEndElement();
            writer.WriteStartElement("Fi");
            writer.WriteValue(Rotation.Fi);
            writer.WriteEndElement();
            writer.WriteStartElement("Kappa");
            writer.WriteValue(Rotation.Kappa);
            writer.WriteEndElement();
            writer.WriteElementString("UnitAngle", Rotation.AngType.ToString());
            writer.WriteEndElement();
        }

        public void SaveToBinary(BinaryWriter bw)
        {
            bw.Write(CameraCenter.X);
            bw.Write(CameraCenter.Y);
            bw.Write(CameraCenter.Z);
            Rotation3D newOri = Rotation.Clone();
            newOri.AngType = AngleUnit.Degrees;
            bw.Write(newOri.Omega);
            bw.Write(newOri.Fi);
            bw.Write(newOri.Kappa);
        }


        public static OeParam LoadFromBinary(BinaryReader br)
        {
            GroundPoint pt = new GroundPoint(br.ReadDouble(), br.ReadDouble(), br.ReadDouble());
            Rotation3D rot = new Rotation3D(br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), AngleUnit.Degrees);
            return new OeParam(pt, rot);
        }

        public string getFileName()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save Exterior Orientation";
            sfd.Filter = "Oe File(*.oe)|*.oe|Text File(*.txt)|*.txt|All Files(*.*)| *.*";
            sfd.ShowHelp = true;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                return sfd.FileName;
            }
            else return null;
        }

        public static OeParam LoadFromXml(XmlReader reader)
        {
            double omega = 0;
            double fi = 0;
            double kappa = 0;
            double centerX = 0;
            double centerY = 0;
            double centerZ = 0;
            AngleUnit unit = Rotation3D.angleTypeDefault;
            bool IsFinish = false;
            reader.Read();
            while (!reader.EOF)
            {
                switch (reader.LocalName)
                {
                    case "OeParameters":
                        IsFinish = reader.NodeType == XmlNodeType.EndElement; reader.Read(); break;
                    case "CenterX": centerX = reader.ReadElementContentAsDouble(); break;
                    case "CenterY": centerY = reader.ReadElementContentAsDouble(); break;
                    case "CenterZ": centerZ = reader.ReadElementContentAsDouble(); break;
                    case "Omega": omega = reader.ReadElementContentAsDouble(); break;
                    case "Fi": fi = reader.ReadElementContentAsDouble(); break;
                    case "Kappa": kappa = reader.ReadElementContentAsDouble(); break;
                    case "UnitAngle": unit = (AngleUnit)Enum.Parse(typeof(AngleUnit), reader.ReadElementContentAsString()); break;
                    default: reader.Read(); break;
                }
                if (IsFinish) break;
            }
            return new OeParam(new GroundPoint(centerX, centerY, centerZ), new Rotation3D(omega, fi, kappa, unit));
        }

        public void AppendBinary(BinaryWriter bw)
        {
            bw.Write(CameraCenter.X);
            bw.Write(CameraCenter.Y);
            bw.Write(CameraCenter.Z);
            bw.Write(Rotation.Omega);
            bw.Write(Rotation.Fi);
            bw.Write(Rotation.Kappa);
            bw.Write((int)Rotation.AngType);
        }




        public static OeParam ReadBinary(BinaryReader br)
        {
            GroundPoint pt = new GroundPoint(br.ReadDouble(), br.ReadDouble(), br.ReadDouble());
            Rotation3D rot = new Rotation3D(br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), (AngleUnit)br.ReadInt32());
            return new OeParam(pt, rot);
        }




        static public OeParam ReadXml(XmlNode node, out double[,] Cxx)
        {
            if (node.Attributes["Cxx"] == null)
                Cxx = null;
            else
            {
                Cxx = new double[6, 6]; string[] str = node.Attributes["Cxx"].Value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                int pos = 0;
                for (int i = 0; i != 6; i++)
                    for (int j = 0; j != 6; j++)
                        Cxx[i, j] = double.Parse(str[pos++]);
            }
            return ReadXml(node);

        }

        static public OeParam ReadXml(XmlNode node)
        {
            OeParam OE = new OeParam();
            // leggo le unità di misura
            XmlNode nodeUnits = node.SelectSingleNode("UnitDefinition");
            if (nodeUnits != null)
            {


                OE.unitAngle = (AngleUnit)Enum.Parse(typeof(AngleUnit), nodeUnits["Angle"].FirstChild.Value);
                OE.UnitLength = (LengthUnit)Enum.Parse(typeof(LengthUnit), nodeUnits["Length"].FirstChild.Value);

            }

            // leggo i valori
            NumberFormatInfo CInfo = CultureInfo.GetCultureInfo("en-US").NumberFormat;
            OE.CameraCenter = new GroundPoint(
                Double.Parse(node.Attributes["X0"].Value, CInfo),
                Double.Parse(node.Attributes["Y0"].Value, CInfo),
                Double.Parse(node.Attributes["Z0"].Value, CInfo));

            OE.Rotation = new Rotation3D(
                Double.Parse(node.Attributes["omega"].Value, CInfo),
                Double.Parse(node.Attributes["fi"].Value, CInfo),
                Double.Parse(node.Attributes["kappa"].Value, CInfo),
                OE.UnitAngle);
            return OE;
        }

        /// <summary>
        /// Appends the XML describing the Oe Parameters
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Cxx">Covariance Matrix</param>
        /// <returns></returns>
        public XmlNode AppendXml(XmlDocument doc, double[,] Cxx = null)
        {
            // creo le unità di misura
            XmlElement node = UnitOfMeasure.CreateXmlUnitDefinition(doc, this.unitLength, this.Rotation.AngType);

            // creo il nodo Oe

            NumberFormatInfo CInfo = CultureInfo.GetCultureInfo("en-US").NumberFormat;
            XmlElement Oe = doc.CreateElement("OE");
            Oe.SetAttribute("X0", this.CameraCenter.X.ToString(CInfo));
            Oe.SetAttribute("Y0", this.CameraCenter.Y.ToString(CInfo));
            Oe.SetAttribute("Z0", this.CameraCenter.Z.ToString(CInfo));
            Oe.SetAttribute("omega", this.Rotation.Omega.ToString(CInfo));
            Oe.SetAttribute("fi", this.Rotation.Fi.ToString(CInfo));
            Oe.SetAttribute("kappa", this.Rotation.Kappa.ToString(CInfo));
            if (Cxx != null)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i != 6; i++)
                    for (int j = 0; j != 6; j++)
                        sb.Append(String.Format("{0} ", Cxx[i, j]));
                Oe.SetAttribute("Cxx", sb.ToString());
            }
            Oe.AppendChild(node);
            return Oe;


        }

        /// <summary>
        /// Return a copy of the OeParam structure
        /// </summary>
        /// <returns>A copy OeParam</returns>
        public OeParam Clone()
        {
            return new OeParam(this.CameraCenter, this.Rotation.Clone());
        }


        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) return false;
            OeParam o = (OeParam)obj;
            return o.CameraCenter.Coincide(this.CameraCenter) && this.Rotation.Equals(o.Rotation);
        }

        /// <summary>
        /// Returns a hash code for this instance. for hashing algorithms and data structures, such as a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return String.Format("Center: ({0},{1},{2}); Rotation: ({3})", CameraCenter.X.ToString("F03"), CameraCenter.Y.ToString("F03"), CameraCenter.Z.ToString("F03"), Rotation.ToString());
        }
    }
}
