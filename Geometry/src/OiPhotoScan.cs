using System;
using System.Globalization;
using System.Xml;

namespace Geometry
{
    /// <summary>
    /// Internal Camera Parameters from Agisoft Metashape
    /// </summary>
    public struct OiPhotoScan
    {
        /// <summary>
        /// Focal Length [Pixel]
        /// </summary>
        public double F { get; set; }
        /// <summary>
        /// Principal Point X shift [Pixel]
        /// </summary>
        public double Cx { get; set; }
        /// <summary>
        /// Principal Point Y shift [Pixel]
        /// </summary>
        public double Cy { get; set; }
        /// <summary>
        /// Frame Width [Pixel] (aka "image size x")
        /// </summary>
        public int W { get; set; }
        /// <summary>
        /// Frame Height [Pixel] (aka "image size y") 
        /// </summary>
        public int H { get; set; }
        /// <summary>
        /// Affinity Parameter [Pixel] (non-orthogonal pixel shape)
        /// </summary>
        public double B1 { get; set; }
        /// <summary>
        /// Second Affinity Parameter [Pixel] (non-orthogonal pixel shape)
        /// </summary>
        public double B2 { get; set; }
        /// <summary>
        /// Radial distortion, degree 1 (not necessarily, k stands for kappa)
        /// </summary>
        public double K1 { get; set; }
        /// <summary>
        /// Radial distortion, degree 2 (not necessarily, k stands for kappa)
        /// </summary>
        public double K2 { get; set; }
        /// <summary>
        /// Radial distortion, degree 3 (not necessarily, k stands for kappa)
        /// </summary>
        public double K3 { get; set; }
        /// <summary>
        /// Radial distortion, degree 4 (not necessarily, k stands for kappa)
        /// </summary>
        public double K4 { get; set; }
        /// <summary>
        /// Decentering Distortion parameter (not necessarily, p stands for rho)
        /// </summary>
        public double P1 { get; set; }
        /// <summary>
        /// Decentering Distortion parameter (not necessarily, p stands for rho)
        /// </summary>
        public double P2 { get; set; }
        /// <summary>
        /// Decentering Distortion parameter (not necessarily, p stands for rho)
        /// </summary>
        public double P3 { get; set; }
        /// <summary>
        /// Decentering Distortion parameter (not necessarily, p stands for rho)
        /// </summary>
        public double P4 { get; set; }
        /// <summary>
        /// Pixel size [mm]
        /// </summary>
        public double PixelSize { get; set; }

        /// <summary>
        /// Focal Length [mm]
        /// </summary>
        public double FocalLength
        {
            get { return F * PixelSize; }
        }

        /// <summary>
        /// Constructor from AgiSoft Metashape parameters. Reads an XML file.
        /// </summary>
        public OiPhotoScan(string xmlFilename)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(xmlFilename);
            this.F = Double.Parse(xDoc["calibration"]["f"].InnerText, CultureInfo.InvariantCulture);
            this.Cx = Double.Parse(xDoc["calibration"]["cx"].InnerText, CultureInfo.InvariantCulture);
            this.Cy = Double.Parse(xDoc["calibration"]["cy"].InnerText, CultureInfo.InvariantCulture);
            this.W = Int32.Parse(xDoc["calibration"]["width"].InnerText);
            this.H = Int32.Parse(xDoc["calibration"]["height"].InnerText);
            this.B1 = xDoc["calibration"]["b1"] != null ? Double.Parse(xDoc["calibration"]["b1"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.B2 = xDoc["calibration"]["b2"] != null ? Double.Parse(xDoc["calibration"]["b2"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.K1 = xDoc["calibration"]["k1"] != null ? Double.Parse(xDoc["calibration"]["k1"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.K2 = xDoc["calibration"]["k2"] != null ? Double.Parse(xDoc["calibration"]["k2"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.K3 = xDoc["calibration"]["k3"] != null ? Double.Parse(xDoc["calibration"]["k3"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.K4 = xDoc["calibration"]["k4"] != null ? Double.Parse(xDoc["calibration"]["k4"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.P1 = xDoc["calibration"]["p1"] != null ? Double.Parse(xDoc["calibration"]["p1"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.P2 = xDoc["calibration"]["p2"] != null ? Double.Parse(xDoc["calibration"]["p2"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.P3 = xDoc["calibration"]["p3"] != null ? Double.Parse(xDoc["calibration"]["p3"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.P4 = xDoc["calibration"]["p4"] != null ? Double.Parse(xDoc["calibration"]["p4"].InnerText, CultureInfo.InvariantCulture) : 0;
            this.PixelSize = 36.0 / W;
        }
    }
}
