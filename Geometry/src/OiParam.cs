/* OI
 * Defines a class for storing camera interior orientation (principal point, focal length, et al.)
 */

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Algebra;
using Solver;
using System.ComponentModel.DataAnnotations;

namespace Geometry
{
	/// <summary>
	/// Interior orientation of a camera: focal length, principal point, shear and sensor size in
	/// sensor units, image size in pixels, and K1 to K3 radial and P1, P2 tangential distortion; it
	/// converts pixel points, builds the calibration matrix and reads and writes a text format, two
	/// XML layouts, an external calibration XML and a binary record.
	/// </summary>
	public class OiParam
	{
		/// <summary>
		/// Unit camera set up by the static constructor; in Pixel space its Kalib is the 3x3
		/// identity, since focal 1 divided by pitch 1 is 1 and the principal point is 0.
		/// </summary>
		public static readonly OiParam OiCanonical;
		protected int w, h;
		protected double sensorWidth;
		protected double sensorHeight;
		protected double ppx, ppy, focal, shear;
		protected double k1, k2, k3, p1, p2;
		protected DateTime paramCreation;    // Date of Calibration
		protected string cameraName;       // Camera Name (optional)
		protected string optics;        // Name of optics (optional)
		/// <summary>
		/// Chooses whether Kalib is expressed in sensor units (Frame variants) or in pixels (Pixel
		/// variants); constructors default it to Pixel.
		/// </summary>
		protected ImageSpace refSpace;

		[System.Xml.Serialization.XmlIgnore]
		public Common.LengthUnit SensorUnit { get; protected set; }
		public int W
		{
			get { return w; }
			set { this.w = value; }
		}
		public int H
		{
			get { return h; }
			set { this.h = value; }
		}
		public double Focal
		{
			get { return focal; }
			set { focal = value; }
		}
		/// <summary>
		/// Pixel width over pixel height; a 36 x 24 sensor at 6000 x 4000 pixels gives 0.006 /
		/// 0.006 = 1. A zero W or H gives infinity or NaN.
		/// </summary>
		public double AspectRatio
		{
			get
			{
				return (sensorWidth / w) / (sensorHeight / h);
			}
		}
		public double Shear
		{
			get { return shear; }
			set { this.shear = value; }
		}
		public double PPx
		{
			get { return ppx; }
			set { this.ppx = value; }
		}
		public double PPy
		{
			get { return ppy; }
			set { this.ppy = value; }
		}
		public double K1
		{
			get { return k1; }
			set { this.k1 = value; }
		}
		public double K2
		{
			get { return k2; }
			set { this.k2 = value; }
		}
		public double K3
		{
			get { return k3; }
			set { this.k3 = value; }
		}
		//tangential distortion coefficients
		public double P1
		{
			get { return p1; }
			set { this.p1 = value; }
		}
		public double P2
		{
			get { return p2; }
			set { this.p2 = value; }
		}
		public double SensorWidth { get => sensorWidth; set => sensorWidth = value; }
		public double SensorHeight { get => sensorHeight; set => sensorHeight = value; }
		public double PixelSize
		{
			// Mean of the two pixel pitches, used by SaveMetashapeXml for both axes.
			get { return (PixelSizeX + PixelSizeY) / 2; }
		}
		public double PixelSizeX
		{
			// Sensor units per pixel column; e.g. width 36 over 6000 pixels gives 0.006.
			get => SensorWidth / W;
		}
		public double PixelSizeY
		{
			get => SensorHeight / H;
		}
		[DataMember]
		public string CameraName
		{
			get
			{
				return cameraName;
			}
			set
			{
				this.cameraName = value;
			}
		}  // Camera Name (optional)
		[DataMember]
		public string Optics
		{
			get { return optics; }
			set { this.optics = value; }
		}        // Name of optics (optional)
		[System.Xml.Serialization.XmlIgnore]
		public ImageSpace ReferenceSpace
		{
			get { return refSpace; }
			set { this.refSpace = value; }
		}
		/// <summary>
		/// Get Kalibrierung Matrix. 3x3.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Matrix Kalib
		{
			get
			{
				double[,] K = new double[3, 3];

				// Frame spaces keep focal and principal point in sensor units; Pixel spaces divide
				// them by the pitch of each axis, so focal 35 at pitch 0.006 becomes 5833.33.
				// Shear is copied unchanged in both cases, and any other ImageSpace value throws.
				switch(refSpace)
				{
					case ImageSpace.Frame:
					case ImageSpace.FrameUnit_PixelOrientation:
						K[0, 0] = Focal;
						K[0, 1] = Shear;
						K[0, 2] = PPx;

						K[1, 1] = Focal;
						K[1, 2] = PPy;

						K[2, 2] = 1;
						break;

					case ImageSpace.Pixel:
					case ImageSpace.PixelUnit_FrameOrientation:
						K[0, 0] = Focal/PixelSizeX;
						K[0, 1] = Shear;
						K[0, 2] = PPx/PixelSizeX;

						K[1, 1] = Focal/PixelSizeY;
						K[1, 2] = PPy/PixelSizeY;

						K[2, 2] = 1;
						break;

					default:
						throw new ArgumentException("Reference Space unrecognized");
				}

				return new Matrix(K);
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public Guid Id { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public DateTime ParamCreation
		{
			get { return paramCreation; }
			set { this.paramCreation = value; }
		}
		[System.Xml.Serialization.XmlIgnore]
		public double FOVH
		{
			get
			{
				// Half of the horizontal field of view in radians; a 36 wide sensor with focal 18
				// gives atan(1) = 0.785.
				return Math.Atan(sensorWidth / (2 * focal));
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public double FOVV
		{
			get
			{
				return Math.Atan(sensorHeight / (2 * focal));
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public double FOVD
		{
			get
			{
				// The same half-angle measured along the sensor diagonal.
				return Math.Atan(SensorDiagonal / (2 * focal));
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public double SensorDiagonal
		{
			get
			{
				return Math.Sqrt(sensorWidth * sensorWidth + sensorHeight * sensorHeight);
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public bool IsUndistorted
		{
			get
			{
				// True only when all five lens coefficients are exactly zero; principal point and
				// shear are not checked.
				if (k1 == 0 && k2 == 0 && k3 == 0 && p1 == 0 && p2 == 0)
					return true;
				else
					return false;
			}
		}


		static OiParam()
        {
			OiCanonical = new OiParam();
			OiCanonical.Focal = 1;
			OiCanonical.SensorWidth = 1;
			OiCanonical.SensorHeight = 1;
			OiCanonical.H = 1;
			OiCanonical.W = 1;
		}

		/// <summary>
		/// Pixel is the default reference space, so Kalib returns pixel units unless ReferenceSpace
		/// is changed.
		/// </summary>
		public OiParam()
		{
			this.refSpace = ImageSpace.Pixel;
		}

		/// <summary>
		/// Copies every stored parameter except Id and SensorUnit, which keep their defaults in the
		/// new instance.
		/// </summary>
		protected OiParam(OiParam oiIn)
		{
			this.w = oiIn.w;
			this.h = oiIn.h;
			this.sensorWidth = oiIn.sensorWidth;
			this.sensorHeight = oiIn.sensorHeight;
			this.ppx = oiIn.ppx;
			this.ppy = oiIn.ppy;
			this.focal = oiIn.focal;
			this.shear = oiIn.shear;
			this.k1 = oiIn.k1;
			this.k2 = oiIn.k2;
			this.k3 = oiIn.k3;
			this.p1 = oiIn.p1;
			this.p2 = oiIn.p2;
			this.paramCreation = oiIn.paramCreation;    // Date of Calibration
			this.cameraName = oiIn.cameraName;       // Camera Name (optional)
			this.optics = oiIn.optics;        // Name of optics (optional)
			this.refSpace = oiIn.refSpace;
		}

		/// <summary>
		/// Reads the text layout written by Save(string): a date line, a camera name line and an
		/// optics line, then numbers in fixed order. Values are split on space, semicolon, colon
		/// and tab, and a '#' or '%' token ends the current line, so the labels Save appends are
		/// skipped.
		/// </summary>
		public OiParam(string nFile)
		{
			refSpace = ImageSpace.Pixel;

			// read in the parameters
			StreamReader stream = new StreamReader(nFile);
			string strLine;
			string strKey = " ;:\t";
			char[] charKey = strKey.ToCharArray();

			// An unparseable date leaves paramCreation at its default value instead of throwing.
			DateTime.TryParse(stream.ReadLine(), out paramCreation);
			cameraName = stream.ReadLine();
			// Cuts the name at the first tab, dropping the label Save appends; a tab at index 0 is
			// left in place.
			int pos = cameraName.IndexOf("\t");
			if (pos > 0) cameraName = cameraName.Remove(pos);
			optics = stream.ReadLine();
			pos = optics.IndexOf("\t");
			if (pos > 0) optics = optics.Remove(pos);
			// Thirteen values are expected; fewer leave the remaining parameters at zero, and a
			// fourteenth number throws IndexOutOfRangeException.
			double[] param = new double[13];

			int i = 0;
			while ((strLine = stream.ReadLine()) != null)
			{
				string[] words = strLine.Split(charKey);

				for (int j = 0; j != words.Length; j++)
				{
					if (words[j] == "#" | words[j] == "%")
					{
						break;
					}
					else if (words[j].Length > 0)
					{
						// Parsed with the current culture, as Save also writes, so a file written
						// under a different decimal separator fails to parse or misreads values.
						param[i] = double.Parse(words[j]);
						i++;
					}
				}
			}

			// [0]:  Focal Length.
			// [1],[2]:  Sensor Size (width, height)
			// [3],[4]:  Principal point.
			// [5]:  Shear coefficient
			// [6-8]: Radial distortion coefficients (K1-K3)
			// [9,10]: Tangential distortion coefficients (P1-P2)
			// [11], [12]: Image size (width, height in pixels)
			focal = param[0];
			sensorWidth = param[1];
			sensorHeight = param[2];
			ppx = param[3];
			ppy = param[4];

			shear = param[5];
			k1 = param[6];
			k2 = param[7];
			k3 = param[8];
			p1 = param[9];
			p2 = param[10];

			// Image size is kept as a double in the array and truncated to int.
			w = (int)param[11];
			h = (int)param[12];

			stream.Close();
		}

		#region Class Methods
		/// <summary>
		/// Builds the copy with the protected copy constructor, so Id and SensorUnit are not
		/// carried over.
		/// </summary>
		public virtual OiParam Clone()
		{
			return new OiParam(this);
		}
		/// <summary>
		/// Overwrites the destination's stored parameters with this instance's; the destination's
		/// Id and SensorUnit are left as they were.
		/// </summary>
		public void CopyParameters(OiParam destinationOi)
		{
			destinationOi.w = this.w;
			destinationOi.h = this.h;
			destinationOi.sensorWidth = this.sensorWidth;
			destinationOi.sensorHeight = this.sensorHeight;
			destinationOi.ppx = this.ppx;
			destinationOi.ppy = this.ppy;
			destinationOi.focal = this.focal;
			destinationOi.shear = this.shear;
			destinationOi.k1 = this.k1;
			destinationOi.k2 = this.k2;
			destinationOi.k3 = this.k3;
			destinationOi.p1 = this.p1;
			destinationOi.p2 = this.p2;
			destinationOi.paramCreation = this.paramCreation;    // Date of Calibration
			destinationOi.cameraName = this.cameraName;       // Camera Name (optional)
			destinationOi.optics = this.optics;        // Name of optics (optional)
			destinationOi.refSpace = this.refSpace;
		}
		/// <summary>
		/// Besides the five lens coefficients, this also zeroes the principal point and shear.
		/// </summary>
		public virtual void ResetDistortion()
		{
			ppx = 0;
			ppy = 0;
			shear = 0;

			k1 = 0;
			k2 = 0;
			k3 = 0;
			p1 = 0;
			p2 = 0;
		}
		public PointFloat2D[] RemoveDistortion(PointFloat2D[] pts)
		{
			// Null entries stay null in the result; the others are corrected one by one.
			PointFloat2D[] newPoints = new PointFloat2D[pts.Length];
			for (int i = 0; i < pts.Length; i++)
			{
				if (pts[i] != null)
					newPoints[i] = RemoveDistortion(pts[i]);
			}
			return newPoints;
		}
		public PointFloat2D RemoveDistortion(PointFloat2D pt)
		{
			return RemoveDistortion(pt.X, pt.Y);
		}
		public PointFloat2D RemoveDistortion(double x, double y)
		{
			// Float coordinates are widened, corrected in double precision and narrowed back to
			// float.
			PointD2D newPt = RemoveDistortion(new PointD2D(x, y));
			return new PointFloat2D((float)newPt.X, (float)newPt.Y);
		}
		/// <summary>
		/// Moves the pixel point to sensor coordinates centred on the principal point with y
		/// pointing up, adds the radial term K1 r^2 + K2 r^4 + K3 r^6 and the tangential P1, P2
		/// terms, and maps back to pixels. Example: pitch 0.01, principal point (5, 5), K1 = 0.001
		/// and pixel (600, 500) give x = 1, y = 0, r^2 = 1, so newX = (5 + 1.001) / 0.01 = 600.1
		/// and newY = 500.
		/// </summary>
		public virtual PointD2D RemoveDistortion(PointD2D pt)
		{
			double x, y;
			x = (pt.X * PixelSizeX - PPx);   // Transformed to [mm] unit.
			y = (PPy - pt.Y * PixelSizeY);

			double r_2, r_y;
			r_2 = Math.Pow(x, 2) + Math.Pow(y, 2);        //x^2 + y^2
			r_y = ((K1 * r_2) + (K2 * Math.Pow(r_2, 2)) + (K3 * Math.Pow(r_2, 3)));  //K1r^2 + K2r^4 + K3r^6
			double P1x = P1 * (r_2 + (2 * Math.Pow(x, 2))) + (2 * P2 * x * y);
			double P2y = P2 * (r_2 + (2 * Math.Pow(y, 2))) + (2 * P1 * x * y);
			//P1(r^2 + 2x^2) + 2P2xy + P2(r^2 + 2y^2) + 2P1xy

			double newX, newY;
			newX = (PPx + (x + x * r_y + P1x)) / PixelSizeX;
			newY = (PPy - (y + y * r_y + P2y)) / PixelSizeY;
			return new PointD2D(newX, newY);    // Transformed to [pix] unit.
		}
		public void Save()
		{
			// A cancelled dialog gives null, which Save(string) treats as a no-op.
			string strFile = GetFileName();
			Save(strFile);
		}
		/// <summary>
		/// Writes one value group per line with a tab and a '#' label, the layout the file
		/// constructor parses; focal, sensor and principal point are rounded to four decimals and
		/// distortion values to four-digit exponent form, all in the current culture.
		/// </summary>
		public void Save(string fileName)
		{
			if (fileName == null) return;
			StreamWriter stream = new StreamWriter(fileName);
			stream.WriteLine(this.paramCreation);
			stream.WriteLine(this.CameraName + "\t  # Camera Name");
			stream.WriteLine(this.Optics + "\t  # Camera Optics");

			stream.WriteLine(this.focal.ToString("F4") + "\t  # Focal Length");
			stream.WriteLine(this.sensorWidth.ToString("F4") + "    " + this.sensorHeight.ToString("F4") + "\t  # Sensor Size");
			stream.WriteLine(this.ppx.ToString("F4") + "    " + this.ppy.ToString("F4") + "\t  # Principal Point");

			stream.WriteLine(this.shear.ToString("F4") + "\t  # Shear Coefficient");
			stream.WriteLine(this.k1.ToString("E4") + "\t  # K1");
			stream.WriteLine(this.k2.ToString("E4") + "\t  # K2");
			stream.WriteLine(this.k3.ToString("E4") + "\t  # K3");
			stream.WriteLine(this.p1.ToString("E4") + "\t  # P1");
			stream.WriteLine(this.p2.ToString("E4") + "\t  # P2");

			stream.WriteLine(this.w.ToString() + "   " + this.h.ToString() + "\t  # Image Size (pixel)");

			stream.Close();
		}
		public string GetFileName()
		{
			SaveFileDialog fileDialog = new SaveFileDialog();
			fileDialog.Title = "Save Interior Orientation";
			fileDialog.Filter = "Cam File(*.cam)|*.cam|Interior Orientation(*.oi)| *.oi|All Files(*.*)| *.*";
			fileDialog.ShowHelp = true;

			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				return fileDialog.FileName;
			}
			else
				return null;
		}
		/// <summary>
		/// Returns null when the dialog is cancelled; otherwise reads the chosen file with the text
		/// constructor.
		/// </summary>
		public static OiParam Load()
		{
			OpenFileDialog openDlog = new OpenFileDialog();
			openDlog.Title = "Open Interior Orientation File";
			openDlog.CheckPathExists = true;
			openDlog.Filter = "Cam File(*.cam)|*.cam|Interior Orientation(*.oi)| *.oi|All Files(*.*)| *.*";
			openDlog.ShowHelp = true;

			if (openDlog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return new OiParam(openDlog.FileName);
			}
			else
				return null;
		}
		public static OiParam Load(string fileName)
		{
			return new OiParam(fileName);
		}

    #region XML IO functions
    /// <summary>
    /// Reads the element layout written by SaveXml, one element per parameter, until the
    /// OiParameters end tag or the end of input. ReadElementContentAs* consumes the whole element
    /// and moves the reader on, so only the start tag and unknown nodes need an explicit Read.
    /// </summary>
    public static OiParam LoadFromXml(XmlReader reader)
    {
      OiParam Out = new OiParam();

      bool isOiFlag = false;

      reader.Read();
      while (!reader.EOF)
      {
        switch (reader.LocalName)
        {
          case "CameraName":
            Out.cameraName = reader.ReadElementContentAsString();
            break;
          case "OpticsName":
            Out.optics = reader.ReadElementContentAsString();
            break;
          case "CalibrationDate":
            // DateTime.Parse uses the current culture, matching the DateTime.ToString call in
            // SaveXml.
            Out.paramCreation = DateTime.Parse(reader.ReadElementContentAsString());
            break;
          case "FocalLength":
            Out.focal = reader.ReadElementContentAsDouble();
            break;
          case "SensorWidth":
            Out.sensorWidth = reader.ReadElementContentAsDouble();
            break;
          case "SensorHeight":
            Out.sensorHeight = reader.ReadElementContentAsDouble();
            break;
          case "PrincipalX":
            Out.ppx = reader.ReadElementContentAsDouble();
            break;
          case "PrincipalY":
            Out.ppy = reader.ReadElementContentAsDouble();
            break;
          case "ShearCoefficient":
            Out.shear = reader.ReadElementContentAsDouble();
            break;
          case "K1":
            Out.k1 = reader.ReadElementContentAsDouble();
            break;
          case "K2":
            Out.k2 = reader.ReadElementContentAsDouble();
            break;
          case "K3":
            Out.k3 = reader.ReadElementContentAsDouble();
            break;
          case "P1":
            Out.p1 = reader.ReadElementContentAsDouble();
            break;
          case "P2":
            Out.p2 = reader.ReadElementContentAsDouble();
            break;
          case "ImageWidth":
            Out.w = reader.ReadElementContentAsInt();
            break;
          case "ImageHeight":
            Out.h = reader.ReadElementContentAsInt();
            break;
          case "OiParameters":
            // The start tag only sets the flag to false and advances; the matching end tag stops
            // the loop, so nodes after it are not consumed.
            isOiFlag = reader.NodeType == XmlNodeType.EndElement;
            reader.Read();
            break;
          default:
            reader.Read();
            break;
        }
        if (isOiFlag) break;
      }
      return Out;
    }
    /// <summary>
    /// Fills a fresh instance from the attribute layout produced by AppendXml.
    /// </summary>
    public static OiParam ReadXml(XmlNode node)
    {
      OiParam Out = new OiParam();

      return InjectXml(node, Out);

    }
    /// <summary>
    /// Converts a calibration XML with pixel-based values into sensor units by assuming a 36 wide
    /// sensor and square pixels.
    /// </summary>
    public static OiParam FromPhotoscan(string filename)
    {
      OiParam cam = new OiParam();

      // Create an XML document 
      XmlDocument xdoc = new XmlDocument();

      // Load the XML file in the document 
      xdoc.Load(filename);

      // Format of MS xml for OI params:
      //
      //<?xml version="1.0" encoding="UTF-8"?>
      //<calibration>
      //  <projection>frame</projection>
      //  <width>3648</width>
      //  <height>2736</height>
      //  <f>5503.8102232274185</f>
      //  <cx>-581.93299834023872</cx>
      //  <cy>159.893566863354</cy>
      //  <b1>0</b1>
      //  <b2>0</b2>
      //  <k1>0.25114384866724714</k1>
      //  <k2>-1.0818416316635314</k2>
      //  <k3>1.7376809570534966</k3>
      //  <p1>0</p1>
      //  <p2>0</p2>
      //</calibration>

      System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat;
      /* Assume a standard sensor width */
      cam.sensorWidth = 36;

      // W must be set before PixelSizeX is read below, and sensorHeight before PixelSizeY, so
      // these assignments cannot be reordered.
      cam.W = int.Parse(xdoc["calibration"]["width"].FirstChild.Value);
      cam.H = int.Parse(xdoc["calibration"]["height"].FirstChild.Value);

      // Example: width 6000 gives a pitch of 0.006, so f = 5000 becomes focal 30 and cx = 10
      // becomes ppx = 0.06 + 18 = 18.06.
      cam.focal = double.Parse(xdoc["calibration"]["f"].FirstChild.Value, formatInfo) * cam.PixelSizeX;
      // Square pixels are assumed, so the sensor height follows from the same pitch as the width.
      cam.sensorHeight = cam.PixelSizeX * cam.H;
      cam.ppx = double.Parse(xdoc["calibration"]["cx"].FirstChild.Value, formatInfo) * cam.PixelSizeX + cam.sensorWidth / 2;
      cam.ppy = double.Parse(xdoc["calibration"]["cy"].FirstChild.Value, formatInfo) * cam.PixelSizeY + cam.sensorHeight / 2;

      // The radial terms are negated and divided by focal^2, ^4 and ^6, with focal now in sensor
      // units; P1 and P2 are copied unscaled and the b1, b2 entries are not read.
      cam.k1 = -1 * double.Parse(xdoc["calibration"]["k1"].FirstChild.Value, formatInfo) / Math.Pow(cam.focal, 2);
      cam.k2 = -1 * double.Parse(xdoc["calibration"]["k2"].FirstChild.Value, formatInfo) / Math.Pow(cam.focal, 4);
      cam.k3 = -1 * double.Parse(xdoc["calibration"]["k3"].FirstChild.Value, formatInfo) / Math.Pow(cam.focal, 6);
      cam.p1 = double.Parse(xdoc["calibration"]["p1"].FirstChild.Value, formatInfo);
      cam.p2 = double.Parse(xdoc["calibration"]["p2"].FirstChild.Value, formatInfo);

      return cam;
    }
	/// <summary>
	/// Reads every attribute of every direct child of node, matching by attribute name only, so the
	/// grouping into GeneralInfo, SensorSize and the other elements does not matter. Width and
	/// Height are sensor sizes, PixelWidth and PixelHeight the image size, and numbers use en-US
	/// formatting. The optional UnitDefinition child's Length value must name a Common.LengthUnit
	/// member, or Enum.Parse throws.
	/// </summary>
	protected static OiParam InjectXml(XmlNode node, OiParam Out)
    {
      XmlNode un = node.SelectSingleNode("UnitDefinition");
      System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat;

      if (un != null)
      {
        Out.SensorUnit = (Common.LengthUnit)Enum.Parse(typeof(Common.LengthUnit), un["Length"].FirstChild.Value);
      }

      foreach (XmlNode innerNode in node.ChildNodes)
      {
        foreach (XmlNode attr in innerNode.Attributes)
        {
          switch (attr.Name)
          {
            case "CameraModel":
              Out.cameraName = attr.Value;
              break;
            case "Optics":
              Out.optics = attr.Value;
              break;

            case "Date":
              // Parsed with the current culture, while AppendXml writes only the short date, so
              // the time of day is not kept.
              Out.paramCreation = DateTime.Parse(attr.Value);
              break;

            case "FocalLength":
              Out.focal = double.Parse(attr.Value, formatInfo);
              break;

            case "Width":
              Out.sensorWidth = double.Parse(attr.Value, formatInfo);
              break;
            case "Height":
              Out.sensorHeight = double.Parse(attr.Value, formatInfo);
              break;

            case "x0":
              Out.ppx = double.Parse(attr.Value, formatInfo);
              break;
            case "y0":
              Out.ppy = double.Parse(attr.Value, formatInfo);
              break;
            case "Shear":
              Out.shear = double.Parse(attr.Value, formatInfo);
              break;
            case "K1":
              Out.k1 = double.Parse(attr.Value, formatInfo);
              break;
            case "K2":
              Out.k2 = double.Parse(attr.Value, formatInfo);
              break;
            case "K3":
              Out.k3 = double.Parse(attr.Value, formatInfo);
              break;

            case "P1":
              Out.p1 = double.Parse(attr.Value, formatInfo);
              break;
            case "P2":
              Out.p2 = double.Parse(attr.Value, formatInfo);
              break;

            case "PixelWidth":
              Out.w = int.Parse(attr.Value);
              break;
            case "PixelHeight":
              Out.h = int.Parse(attr.Value);
              break;
            default:
              break;
          }
        }
      }

      return Out;
    }

    /// <summary>
    /// Writes the element layout that LoadFromXml reads back, under one OiParameters element;
    /// WriteValue formats numbers independently of culture.
    /// </summary>
    public void SaveXml(XmlTextWriter writer)
    {
      //write (Out) node for OI
      writer.WriteStartElement("OiParameters");
      writer.WriteStartElement("CameraName");
      writer.WriteString(this.cameraName);
      writer.WriteEndElement();
      writer.WriteStartElement("OpticsName");
      writer.WriteString(this.optics);
      writer.WriteEndElement();
      writer.WriteStartElement("CalibrationDate");
      writer.WriteString(this.paramCreation.ToString());
      writer.WriteEndElement();

      writer.WriteStartElement("FocalLength");
      writer.WriteValue(this.focal);
      writer.WriteEndElement();
      writer.WriteStartElement("SensorWidth");
      writer.WriteValue(this.sensorWidth);
      writer.WriteEndElement();
      writer.WriteStartElement("SensorHeight");
      writer.WriteValue(this.sensorHeight);
      writer.WriteEndElement();

      writer.WriteStartElement("PrincipalX");
      writer.WriteValue(this.ppx);
      writer.WriteEndElement();
      writer.WriteStartElement("PrincipalY");
      writer.WriteValue(this.ppy);
      writer.WriteEndElement();
      writer.WriteStartElement("ShearCoefficient");
      writer.WriteValue(this.shear);
      writer.WriteEndElement();

      writer.WriteStartElement("K1");
      writer.WriteValue(this.k1);
      writer.WriteEndElement();
      writer.WriteStartElement("K2");
      writer.WriteValue(this.k2);
      writer.WriteEndElement();
      writer.WriteStartElement("K3");
      writer.WriteValue(this.k3);
      writer.WriteEndElement();

      writer.WriteStartElement("P1");
      writer.WriteValue(this.p1);
      writer.WriteEndElement();
      writer.WriteStartElement("P2");
      writer.WriteValue(this.p2);
      writer.WriteEndElement();

      writer.WriteStartElement("ImageWidth");
      writer.WriteValue(this.w);
      writer.WriteEndElement();
      writer.WriteStartElement("ImageHeight");
      writer.WriteValue(this.h);
      writer.WriteEndElement();
      writer.WriteEndElement(); //end of oi node
    }

    /// <summary>
    /// Writes the calibration XML layout that FromPhotoscan reads, converting back to pixels with
    /// the mean PixelSize for both axes; cx and cy are offsets from the sensor centre. Example:
    /// focal 30 at pitch 0.006 gives f = 5000, and ppx 18.06 on a 36 wide sensor gives cx = 10. b1
    /// and b2 are always written as 0.
    /// </summary>
    public void SaveMetashapeXml(string filename)
    {
      /* 
       * <?xml version="1.0" encoding="UTF-8"?>
       * <calibration>
       * 	<projection>frame</projection>
       *	<width>9248</width>
       *	<height>6936</height>
       *	<f>10775.668274878156</f>
       *	<cx>-150.73242758203131</cx>
       *	<cy>427.33453770488822</cy>
       *	<k1>-0.15208744096156367</k1>
       *	<k2>0.16579934549407943</k2>
       *	<k3>-0.4078843907155176</k3>
       *	<b1>-1.9257123185573069</b1>
       *	<b2>-8.072170182847036</b2>
       * </calibration>
      */

      XmlDocument doc = new XmlDocument();
      System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat;

      // Create the XML Declaration, and append it to XML document 
      XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
      XmlElement root = doc.DocumentElement;
      // A new document has no DocumentElement, so the declaration is inserted with a null
      // reference node and ends up before the root appended next.
      doc.InsertBefore(dec, root);

      XmlElement outerNode = doc.CreateElement(string.Empty, "calibration", string.Empty);
      doc.AppendChild(outerNode);

      //Inserting projection element into outer node [for fisheyes, only "fisheye" is a valid tag]
      outerNode.AppendChild(doc.CreateElement(string.Empty, "projection", string.Empty));
      outerNode["projection"].InnerText = "frame";

      //inserting width
      outerNode.AppendChild(doc.CreateElement(string.Empty, "width", string.Empty));
      outerNode["width"].InnerText = this.w.ToString();

      //inserting height 
      outerNode.AppendChild(doc.CreateElement(string.Empty, "height", string.Empty));
      outerNode["height"].InnerText = this.h.ToString();

      //inserting f - focal length 
      outerNode.AppendChild(doc.CreateElement(string.Empty, "f", string.Empty));
      outerNode["f"].InnerText = (Focal/PixelSize).ToString(formatInfo);

      //inserting cx
      outerNode.AppendChild(doc.CreateElement(string.Empty, "cx", string.Empty));
      outerNode["cx"].InnerText = ((PPx - SensorWidth / 2) / PixelSize).ToString(formatInfo);

      //inserting cy
      outerNode.AppendChild(doc.CreateElement(string.Empty, "cy", string.Empty));
      outerNode["cy"].InnerText = ((PPy - sensorHeight / 2) / PixelSize).ToString(formatInfo);

      outerNode.AppendChild(doc.CreateElement(string.Empty, "b1", string.Empty));
      outerNode["b1"].InnerText = 0.ToString();

      outerNode.AppendChild(doc.CreateElement(string.Empty, "b2", string.Empty));
      outerNode["b2"].InnerText = 0.ToString();

      //inserting k1
      outerNode.AppendChild(doc.CreateElement(string.Empty, "k1", string.Empty));
      // The radial terms reverse FromPhotoscan's conversion: negated and multiplied by focal^2, ^4
      // and ^6.
      outerNode["k1"].InnerText = (-this.K1 * Math.Pow(Focal, 2)).ToString(formatInfo);

      outerNode.AppendChild(doc.CreateElement(string.Empty, "k2", string.Empty));
      outerNode["k2"].InnerText = (-this.K2 * Math.Pow(Focal, 4)).ToString(formatInfo);

      outerNode.AppendChild(doc.CreateElement(string.Empty, "k3", string.Empty));
      outerNode["k3"].InnerText = (-this.K3 * Math.Pow(Focal, 6)).ToString(formatInfo);

      outerNode.AppendChild(doc.CreateElement(string.Empty, "p1", string.Empty));
      outerNode["p1"].InnerText = this.P1.ToString(formatInfo);
      outerNode.AppendChild(doc.CreateElement(string.Empty, "p2", string.Empty));
      outerNode["p2"].InnerText = this.P2.ToString(formatInfo);

      // Finally issue save file command
      doc.Save(filename);
    }
    /// <summary>
    /// Builds an OI element holding the unit definition followed by GeneralInfo, SensorSize,
    /// InteriorParameters and LensDistortion, with the attribute names InjectXml reads. Sizes,
    /// focal and principal point are rounded to four decimals. The element is returned unattached,
    /// so the caller has to append it to doc.
    /// </summary>
    public XmlElement AppendXml(XmlDocument doc)
    {
      XmlElement unitNode = Common.UnitOfMeasure.CreateXmlUnitDefinition(doc, SensorUnit);

      System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat;

      XmlElement oiNode = doc.CreateElement("OI");
      XmlElement genInfoNode = doc.CreateElement("GeneralInfo");
      //write out General Info
      genInfoNode.SetAttribute("CameraModel", this.CameraName);
      genInfoNode.SetAttribute("Optics", this.Optics);
      // Only the short date is stored, so the time of day is lost on reload.
      genInfoNode.SetAttribute("Date", this.ParamCreation.ToShortDateString());

      //write out Sensor Size
      XmlElement prodInfoNode = doc.CreateElement("SensorSize");
      prodInfoNode.SetAttribute("Width", this.SensorWidth.ToString("F4", formatInfo));
      prodInfoNode.SetAttribute("Height", this.SensorHeight.ToString("F4", formatInfo));
      prodInfoNode.SetAttribute("PixelWidth", this.W.ToString());
      prodInfoNode.SetAttribute("PixelHeight", this.H.ToString());

      XmlElement scalarInfoNode = doc.CreateElement("InteriorParameters");

      scalarInfoNode.SetAttribute("FocalLength", this.Focal.ToString("F4", formatInfo));
      scalarInfoNode.SetAttribute("x0", this.PPx.ToString("F4", formatInfo));
      scalarInfoNode.SetAttribute("y0", this.PPy.ToString("F4", formatInfo));
      scalarInfoNode.SetAttribute("Shear", this.Shear.ToString(formatInfo));
      // Appended first, so the unit node comes before the parameter groups.
      oiNode.AppendChild(unitNode);

      XmlElement brownInfoNode = doc.CreateElement("LensDistortion");
      brownInfoNode.SetAttribute("K1", this.K1.ToString(formatInfo));
      brownInfoNode.SetAttribute("K2", this.K2.ToString(formatInfo));
      brownInfoNode.SetAttribute("K3", this.K3.ToString(formatInfo));
      brownInfoNode.SetAttribute("P1", this.P1.ToString(formatInfo));
      brownInfoNode.SetAttribute("P2", this.P2.ToString(formatInfo));

      oiNode.AppendChild(genInfoNode);
      oiNode.AppendChild(prodInfoNode);
      oiNode.AppendChild(scalarInfoNode);
      oiNode.AppendChild(brownInfoNode);

      return oiNode;
    }
    #endregion
    /// <summary>
    /// Write all OI parameters to a packaged binary (little-endian).
    /// </summary>
    /// <param name="bw"></param>
    public void AppendBinary(BinaryWriter bw)
		{
			// write names
			if (cameraName == null)
				bw.Write("Undefined camera");
			else
				bw.Write(cameraName);
			// Missing names are stored as placeholder text, so ReadBinary returns that text rather
			// than null.
			if (optics == null)
				bw.Write("Undefined optics");
			else
				bw.Write(optics);
			// The 64-bit ToBinary form keeps the DateTime kind and is reversed by
			// DateTime.FromBinary in ReadBinary.
			bw.Write(paramCreation.ToBinary());

			// The order here must match ReadBinary exactly, since the record carries no field
			// tags.
			bw.Write(focal);
			bw.Write(sensorWidth);
			bw.Write(sensorHeight);
			bw.Write(ppx);
			bw.Write(ppy);
			bw.Write(shear);
			bw.Write(k1);
			bw.Write(k2);
			bw.Write(k3);
			bw.Write(p1);
			bw.Write(p2);
			bw.Write(w);
			bw.Write(h);
		}
		/// <summary>
		/// Read all OI parameters from a prepared binary reader (little-endian).
		/// </summary>
		/// <param name="br"></param>
		/// <returns></returns>
		public static OiParam ReadBinary(BinaryReader br)
		{
			// SensorUnit, Id and the reference space are not in the record; the new instance keeps
			// the Pixel default.
			OiParam oi = new OiParam();
			oi.cameraName = br.ReadString();
			oi.optics = br.ReadString();

			oi.paramCreation = DateTime.FromBinary(br.ReadInt64());
			oi.focal = br.ReadDouble();
			oi.sensorWidth = br.ReadDouble();
			oi.sensorHeight = br.ReadDouble();

			oi.ppx = br.ReadDouble();
			oi.ppy = br.ReadDouble();
			oi.shear = br.ReadDouble();
			oi.k1 = br.ReadDouble();
			oi.k2 = br.ReadDouble();
			oi.k3 = br.ReadDouble();
			oi.p1 = br.ReadDouble();
			oi.p2 = br.ReadDouble();
			oi.w = br.ReadInt32();
			oi.h = br.ReadInt32();
			return oi;
		}

		/// <summary>
		/// Comparison between Values of System.Double is unstable. This Epsilon is a threshold on equality comparison, currently at 0.001 so that is 1/1000 millimeter difference is equal to zero.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			else if (obj is OiParam)
			{
				OiParam oi = obj as OiParam;
				// Focal, sensor size and principal point match within an absolute 0.001, so focals
				// 35.0004 and 35.0 count as equal; image size, shear and distortion coefficients
				// must match exactly. Names, date, reference space and unit are not compared.
				double Epsilon = 0.001;

				if (Math.Abs(this.focal - oi.focal) > Epsilon)
					return false;
				else if (!this.h.Equals(oi.h))
					return false;
				else if (!this.w.Equals(oi.w))
					return false;
				else if (Math.Abs(this.sensorHeight - oi.sensorHeight) > Epsilon)
					return false;
				else if (Math.Abs(this.sensorWidth - oi.sensorWidth) > Epsilon)
					return false;
				else if (Math.Abs(this.ppx - oi.ppx) > Epsilon)
					return false;
				else if (Math.Abs(this.ppy - oi.ppy) > Epsilon)
					return false;
				else if (!this.shear.Equals(oi.shear))
					return false;
				else if (!this.k1.Equals(oi.k1))
					return false;
				else if (!this.k2.Equals(oi.k2))
					return false;
				else if (!this.k3.Equals(oi.k3))
					return false;
				else if (!this.p1.Equals(oi.p1))
					return false;
				else if (!this.p2.Equals(oi.p2))
					return false;
				else
					return true;

			}
			else
				return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion
	}

}
