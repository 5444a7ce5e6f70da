using Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlClient;
using System.Xml;

namespace Geometry
{
    /// <summary>
    /// Metashape e3/e3 XML import/export calibration parameters
    /// See www.agisoft.com
    /// </summary>
    public class MetashapeOiParam : OiParam, IResamplingFunction2D<float>
    {
        /// <summary>
        /// Gets or sets the identifier, that is the row within the DBMS table.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [Key]
        [System.Xml.Serialization.XmlIgnore]
        public Int32 Id { get; set; }

        //C1,C2,C3 and D excluded b/c already defined in OpenCv ref.sys.
        // -principal point
        /// <summary>
        /// Gets or sets the principal point x.
        /// </summary>
        /// <value>
        /// The x.
        /// </value>
        public double Cx { get; set; }  // Cx, Cy – inter-sensor distortions
        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>
        /// The y.
        /// </value>
        public double Cy { get; set; }  // Cx, Cy – inter-sensor distortions
        /// <summary>
        /// Gets or sets the f.
        /// </summary>
        /// <value>
        /// The f.
        /// </value>
        public double F { get; set; }
        /// <summary>
        /// Gets or sets the b1.
        /// </summary>
        /// <value>
        /// The b1.
        /// </value>
        public double B1 { get; set; }
        /// <summary>
        /// Gets or sets the b2.
        /// </summary>
        /// <value>
        /// The b2.
        /// </value>
        public double B2 { get; set; }
        /// <summary>
        /// Gets or sets the k4.
        /// </summary>
        /// <value>
        /// The k4.
        /// </value>
        public double K4 { get; set; }       // K4 – the fourth radial distortion coefficient
        /// <summary>
        /// Gets or sets the p3.
        /// </summary>
        /// <value>
        /// The p3.
        /// </value>
        public double P3 { get; set; }       // P3, P4 – decentering coefficients (the third and the fourth distortion coefficients).
        /// <summary>
        /// Gets or sets the p4.
        /// </summary>
        /// <value>
        /// The p4.
        /// </value>
        public double P4 { get; set; }       // P3, P4 – decentering coefficients (the third and the fourth distortion coefficients).
        /// <summary>
        /// Parses the specified calibration XML file.
        /// </summary>
        /// <param name="filename">The XML filename.</param>
        /// <returns></returns>
        public static MetashapeOiParam Parse(string filename)
        {
            return ParseCalibration(filename);
        }

        //K – generalized matrix of the intrinsic camera parameters (often referred as camera matrix).






        #region ICloneble full
        /// <summary>
        /// Copies the parameters.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public new void CopyParameters(MetashapeOiParam destination)
        {
            base.CopyParameters(destination);
            destination.Cx = Cx;
            destination.Cy = Cy;
            destination.F = F;
            destination.B1 = B1;
            destination.B2 = B2;
            destination.K4 = K4;
            destination.P3 = P3;
            destination.P4 = P4;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override OiParam Clone()
        {
            return new MetashapeOiParam
            {
                B1 = this.B1,
                B2 = this.B2,
                W = this.W,
                H = this.H,
                F = this.F,
                Focal = this.Focal,
                PPx = this.PPx,
                PPy = this.PPy,
                Cx = this.Cx,
                Cy = this.Cy,
                K1 = this.K1,
                K2 = this.K2,
                K3 = this.K3,
                K4 = this.K4,
                P1 = this.P1,
                P2 = this.P2,
                P3 = this.P3,
                P4 = this.P4,
                Id = this.Id,
                CameraName = this.CameraName,
                Optics = this.Optics,
                ParamCreation = this.ParamCreation,
                ReferenceSpace = this.ReferenceSpace,
                SensorWidth = this.SensorWidth,
                SensorHeight = this.SensorHeight,
                SensorUnit = this.SensorUnit,

                // campi originali precedenti all'aggiunta del modello metashape
                Shear = this.Shear
            };
        }
        #endregion

        /// <summary>
        /// Set distortion components to 0
        /// </summary>
        public override void ResetDistortion()
        {
            base.ResetDistortion();
            Cx = 0;
            Cy = 0;
            B1 = 0;
            B2 = 0;
            K4 = 0;
            P3 = 0;
            P4 = 0;
        }



        /// <summary>
        /// Tries to parse the specified calibration XML file.
        /// </summary>
        /// <param name="filename">The XML filename.</param>
        /// <returns></returns>
        public static bool TryParse(string filename)
        {
            MetashapeOiParam oi;
            return TryParse(filename, out oi);
        }

        /// <summary>
        /// Tries to parse the specified calibration XML file.
        /// </summary>
        /// <param name="filename">The XML filename.</param>
        /// <param name="oi">The OI.</param>
        /// <returns></returns>
        public static bool TryParse(string filename, out MetashapeOiParam oi)
        {
            oi = null;
            try
            {
                oi = ParseCalibration(filename);
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Parses the calibration.
        /// </summary>
        /// <param name="xmlFilename">The XML filename.</param>
        /// <returns></returns>
        internal static MetashapeOiParam ParseCalibration(string xmlFilename)
        {
            var doc = new XmlDocument();
            doc.Load(xmlFilename);
            var calibrationNode = doc["calibration"];

            return new MetashapeOiParam
            {
                //    /calibration/projection
                //    proj is required and defines the type of the image.
                //    (Values are: frame, fisheye, spherical) 
                //    /calibration/covariance/params[@type="adjusted"] 
                //    contains pairs of parameter names and values separated 
                //    by single spaces that comply with the specifications 
                //    introduced in 1.2.1
                //    (Sample: f=3259.232053 cx=7.026249e-001 cy=3.484000)
                //    /calibration/covariance/coeffs[@type="adjusted"] contains 
                //    coefficients in the covariance matrix of the parameter 
                //    estimation. (Sample: 0.053 0.0004)
                W = int.Parse(calibrationNode["width"].InnerText),
                H = int.Parse(calibrationNode["height"].InnerText),
                F = float.Parse(calibrationNode["f"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                Cx = float.Parse(calibrationNode["cx"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                Cy = float.Parse(calibrationNode["cy"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                B1 = float.Parse(calibrationNode["b1"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                B2 = float.Parse(calibrationNode["b2"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                K1 = float.Parse(calibrationNode["k1"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                K2 = float.Parse(calibrationNode["k2"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                K3 = float.Parse(calibrationNode["k3"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                K4 = float.Parse(calibrationNode["k4"]?.InnerText ?? "0", System.Globalization.CultureInfo.InvariantCulture),
                P1 = float.Parse(calibrationNode["p1"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                P2 = float.Parse(calibrationNode["p2"].InnerText, System.Globalization.CultureInfo.InvariantCulture),

                //non sono al momento disponibili
                SensorWidth = 36,
                SensorHeight = (36.0 / int.Parse(calibrationNode["width"].InnerText)) * int.Parse(calibrationNode["height"].InnerText),

                Focal = ((36.0 / int.Parse(calibrationNode["width"].InnerText, System.Globalization.CultureInfo.InvariantCulture)) * float.Parse(calibrationNode["f"].InnerText, System.Globalization.CultureInfo.InvariantCulture))
            };
        }



        /// <summary>
        /// Saves the metashape XML.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void SaveMetashapeXML(string filename)
        {
            var doc = new XmlDocument();

            //<?xml version="1.0" encoding="UTF-8" standalone="yes" ?>
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmldecl, root);

            var calibrationNode = doc.CreateElement(String.Empty, "calibration", String.Empty);
            doc.AppendChild(calibrationNode);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "projection", String.Empty));
            calibrationNode["projection"].InnerText = "frame";

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "width", String.Empty));
            calibrationNode["width"].InnerText = w.ToString();

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "height", String.Empty));
            calibrationNode["height"].InnerText = h.ToString();

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "f", String.Empty));
            calibrationNode["f"].InnerText = this.F.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "cx", String.Empty));
            calibrationNode["cx"].InnerText = this.Cx.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "cy", String.Empty));
            calibrationNode["cy"].InnerText = this.Cy.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "b1", String.Empty));
            calibrationNode["b1"].InnerText = this.B1.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "b2", String.Empty));
            calibrationNode["b2"].InnerText = this.B2.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "k1", String.Empty));
            calibrationNode["k1"].InnerText = this.K1.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "k2", String.Empty));
            calibrationNode["k2"].InnerText = this.K2.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "k3", String.Empty));
            calibrationNode["k3"].InnerText = this.K3.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "k4", String.Empty));
            calibrationNode["k4"].InnerText = this.K4.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "p1", String.Empty));
            calibrationNode["p1"].InnerText = this.P1.ToString(System.Globalization.CultureInfo.InvariantCulture);

            calibrationNode.AppendChild(doc.CreateElement(String.Empty, "p2", String.Empty));
            calibrationNode["p2"].InnerText = this.P2.ToString(System.Globalization.CultureInfo.InvariantCulture);

            doc.Save(filename);
        }

        /// <summary>
        /// Gets the sampled coordinates of a point X,Y (in Image Reference System)
        /// </summary>
        /// <param name="x_pix"></param>
        /// <param name="y_pix"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        public virtual void GetSampledCoordinates(float x_pix, float y_pix, out float u, out float v)
        {
            (u, v) = GetSampledCoordinates(x_pix - W * 0.5, y_pix - H * 0.5, F);
        }

        /// <summary>
        /// Gets the sampled coordinates.
        /// </summary>
        /// <param name="X">The x.</param>
        /// <param name="Y">The y.</param>
        /// <param name="Z">The z.</param>
        /// <returns></returns>
        public virtual (float, float) GetSampledCoordinates(double X, double Y, double Z)
        {
            var XprimeZ = X / Z;
            var YprimeZ = Y / Z;
            var r2 = XprimeZ * XprimeZ + YprimeZ * YprimeZ;
            //Se(r2) = 1 + K1 ⦁ r2 + K2 ⦁ r4 + K3 ⦁ r6 + K4 ⦁ r8 (1.11)
            var Sr = 1 + K1 * r2 + K2 * r2 * r2 + K3 * r2 * r2 * r2 + K4 * r2 * r2 * r2 * r2;
            //dx = x' ⦁ Se(r) + P1 ⦁ (r2 + 2 ⦁ x'2) + 2 ⦁ P2 ⦁ x' ⦁ y'
            var x1 = XprimeZ * Sr + P1 * (r2 + 2 * XprimeZ * XprimeZ) + 2 * P2 * XprimeZ * YprimeZ;
            // dy = y' ⦁ Se(r) + P2 ⦁ (r2 + 2 ⦁ y'2) + 2 ⦁ P1 ⦁ x' ⦁ y'
            var y1 = YprimeZ * Sr + P2 * (r2 + 2 * YprimeZ * YprimeZ) + 2 * P1 * XprimeZ * YprimeZ;
            // x = W / 2 + cx + x ⦁ F + dx ⦁ B1 + dy ⦁ B2
            var u = (float)(W * 0.5 + Cx + x1 * F + x1 * B1 + y1 * B2);
            // y = H / 2 + cy + y ⦁ F + dy
            var v = (float)(H * 0.5 + Cy + y1 * F);
            return (u, v);
        }
    }
}
