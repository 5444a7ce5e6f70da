/*
 * Holds one image point in pixel coordinates, with an optional name, colour, match score and
 * interior orientation (OiParam), and maps it to and from the camera frame. In the frame, x grows
 * to the right and y grows upward from the principal point. The frame properties, FrameCoords and
 * elDist all read the same oi, so it must be set before any frame conversion. Static helpers copy
 * point arrays into other point and matrix types and apply the distortion correction with a given
 * OiParam. Load and Save go through file dialogs and the file type taken from the extension: IPD
 * files are read and written field by field, and text files are parsed by column tags chosen in a
 * dialog.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Geometry.Forms;
using Algebra;

namespace Geometry
{
	public class ImPoint : IQuadTreeAble
	{
		/// <summary>
		/// Pixel position; X, Y and the quad-tree coordinates all read it.
		/// </summary>
		PointF2D point;
		/// <summary>
		/// Set to true by any single colour-channel setter or when an IPD file supplies colour;
		/// SaveIPD checks only the first point's flag.
		/// </summary>
		bool hasRGB;
		byte r, g, b;
		string name;
		/// <summary>
		/// Interior orientation used by the frame conversions; it is null unless set by the OiParam
		/// constructor, the OI property or GetTranslated.
		/// </summary>
		OiParam oi;
		double ncc;
		int id;

		public bool HasRGB
		{ get { return hasRGB; } }

		public byte[] RGB
		{
			// Returns a new array on each call, so writing into it does not change the point.
			get { return new byte[] { r, g, b }; }
			// The array needs at least three bytes; only the first three are read.
			set
			{
				r = value[0];
				g = value[1];
				b = value[2];
			}
		}

		public byte Red
		{
			get { return r; }
			set { r = value; hasRGB = true; }
		}
		public byte Green
		{
			get { return g; }
			set { g = value; hasRGB = true; }
		}
		public byte Blue
		{
			get { return b; }
			set { b = value; hasRGB = true; }
		}

		public float X
		{
			get { return point.X; }
			set { point.X = value; }
		}
		public float Y
		{
			get { return point.Y; }
			set { point.Y = value; }
		}
		public int Id
		{
			get { return id; }
			set { id = value; }
		}

        public float xFrame 
        {
            // Pixel to frame: X is scaled by the pixel width, then shifted by the principal point.
            // Example: X=1000, PixelSizeX=0.005, PPx=2.4 gives 5.0-2.4=2.6.
            get { return (float)(X * oi.PixelSizeX - oi.PPx); } 
            set {
                // Inverts the getter; with the values above, 2.6 gives back X=1000.
                if (oi.PixelSize==0)   throw new ArgumentException("Internal parameter not set!");
                X = (float)((value + oi.PPx) / oi.PixelSizeX); 
            }
        }
        public float yFrame
        { 
            // Frame y points up while pixel rows grow downward, so the scaled Y is subtracted from
            // PPy. Example: Y=200, PixelSizeY=0.005, PPy=1.6 gives 1.6-1.0=0.6.
            get { return (float)(oi.PPy - Y * oi.PixelSizeY); }
            set {
                if (oi.PixelSize == 0) throw new ArgumentException("Internal parameter not set!");
                // Inverse of the getter: (1.6-0.6)/0.005 gives back Y=200.
                Y = (float)((oi.PPy - value) / oi.PixelSizeY); 
            }
        }

        public OiParam OI {
            get { return oi; }
            set { oi = value; }
        }

        public Matrix FrameCoords
            {
                // Builds the three-element vector (xFrame, yFrame, -Focal) from the current oi, so
                // oi must be set.
                get { return new Matrix(new double[3] { xFrame, yFrame, -oi.Focal }); }
            }
		public bool isNull
		{
			get { return this == null; }
		}

		public PointF2D Point
		{ get { return point; } set { point = value; } }

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public double NCC
		{
			get { return ncc; }
			set {
				// Values outside [-1, 1] throw; both bounds are accepted.
				if ((value>1) | (value<-1)) throw new MethodAccessException("The NCC must be within -1 and 1");
				ncc = value;
			}
		}

		/// <summary>
		/// Entzerrt den im ImPunkt gespeicherten Bildpunkt, in dem die Rechnung im Frame-Koordinatensystem
		/// durchgeführt wird. Achtung: Der Punkt an dieser Stelle muss in Frame-Koordinaten gegeben sein, 
		/// d.h. der Vektor r enthält die gleichen Einheiten wie die Kalibrierung. (z.B. [mm]).
		/// </summary>
		private void elDist()
		{
			// Returns without change when oi is flagged as undistorted. All corrections are
			// computed from the frame values before either axis changes, then added through the
			// frame setters, which write back into pixel X and Y.
			if (oi.IsUndistorted) return;
            //  Radiale Verzeichnung
            double r2 = Math.Pow(xFrame, 2.0) + Math.Pow(yFrame, 2.0);
            // radial = K1·r² + K2·r⁴ + K3·r⁶; each axis is then shifted by its own coordinate
            // times radial.
            double radial = oi.K1 * r2 + oi.K2 * Math.Pow(r2, 2.0) + oi.K3 * Math.Pow(r2, 3.0);
			//	Exzentrische Verzeichnung
            double exX = oi.P1 * (r2 + 2 * Math.Pow(xFrame, 2.0)) + 2 * oi.P2 * xFrame * yFrame;
            // Decentering terms: P1 and P2 swap roles between the axes, and each axis uses its own
            // squared frame coordinate.
            double exY = oi.P2 * (r2 + 2 * Math.Pow(yFrame, 2.0)) + 2 * oi.P1 * xFrame * yFrame;
            //	Korrigierten Verzeichnung:
			xFrame += (float)(xFrame * radial + exX);
			yFrame += (float)(yFrame * radial + exY);
		}

		/// <summary>
		/// The default point leaves oi null, so the frame properties cannot be used until OI is
		/// set.
		/// </summary>
		public ImPoint()
		{	point = new PointF2D();		}
		public ImPoint(PointF2D pt)
		{ point = pt;	}
		public ImPoint(PointD2D pt)
		{ point = new PointF2D((float)pt.X, (float)pt.Y); }
		public ImPoint(System.Drawing.PointF Point)
		{	point = new PointF2D(Point.X,Point.Y);		}
		public ImPoint(System.Drawing.Point Point)
		{	point = new PointF2D(Point.X,Point.Y);		}
		public ImPoint(double x, double y)
		{	point = new PointF2D((float)x,(float)y);		}
		public ImPoint(double x, double y, OiParam interiorParam)
		{
			point = new PointF2D((float)x, (float)y);
			oi = interiorParam;
		}
		/// <summary>
		/// Accepts only 2 or 3 elements; a third element is passed to PointF2D as its third
		/// coordinate, and any other length throws.
		/// </summary>
		public ImPoint(double[] coord)
		{
			switch (coord.Length)
			{
			case 2:
				point = new PointF2D((float)coord[0], (float)coord[1]);
				break;
			case 3:
				point = new PointF2D((float)coord[0], (float)coord[1],(float)coord[2]);
				break;
			default:
				throw new System.ArgumentException("Wrong Array Size!");
			}
		}
		/// <summary>
		/// The result carries only the scaled coordinates, with no name, colour, score or oi; the
		/// same holds for unary minus.
		/// </summary>
		public static ImPoint operator/ (ImPoint lhs, double scaleFactor)
		{
			return new ImPoint(lhs.X/scaleFactor, lhs.Y/scaleFactor);
		}

		public static ImPoint operator-(ImPoint lhs)
		{
		    	return new ImPoint(-lhs.X, -lhs.Y);
	    	}

		/// <summary>
		/// Produces {X, Y}; the Matrix conversion below is built on this array.
		/// </summary>
		public static implicit operator double[](ImPoint x)
		{
			if (x==null)	throw new System.ArgumentException("ImPoint not initialized");
			return new double[] { x.X, x.Y };
		}
		public static implicit operator float[](ImPoint x)
		{
			if (x==null)	throw new System.ArgumentException("ImPoint not initialized");
			return new float[] { x.X, x.Y };
		}
		public static implicit operator Matrix(ImPoint x)
		{	return new Matrix((double[])x);}
		public static implicit operator PointD2D(ImPoint x)
		{ return (PointD2D)x.point; }
		public static implicit operator PointF2D(ImPoint x)
		{ return x.point; }
		public static implicit operator PointF(ImPoint x)
		{	return new PointF(x.X,x.Y); 	}
		/// <summary>
		/// The cast truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
		/// </summary>
		public static explicit operator Point(ImPoint x)
		{ return new Point((int)x.X, (int)x.Y); }

		public void Translate(double Dx, double Dy)
		{	point.Translate(Dx,Dy);	}
		public void TranslateX(double delta)
		{	point.Translate(delta,0);}
		public void TranslateY(double delta)
		{	point.Translate(0,delta);}
		/// <summary>
		/// The copy keeps oi but drops name, colour, score and id.
		/// </summary>
		public ImPoint GetTranslated(double Dx, double Dy)
		{
			ImPoint temp = new ImPoint(X,Y,oi);
			temp.Translate(Dx,Dy);
			return temp;
		}
		public double Distance(ImPoint Pt)
		{	return point.DistanceFromPoint(Pt.point);		}
		
		public override string ToString()
		{
			return name + " " + point.ToString();
		}
		
		/// <summary>
		/// A flag's index selects the field: 0 name, 1 X, 2 Y, 3 NCC. Indices past 3 are ignored,
		/// and each written field is followed by three spaces, in flag order.
		/// </summary>
		public string ToString(bool[] writeFlag)
		{
			string temp = "";
			for (int i = 0; i < writeFlag.Length; i++)
			{
				if (writeFlag[i])
				{
					switch (i)
					{
						case 0:
							temp += Name + "   ";
							break;
						case 1:
							temp += X.ToString() + "   ";
							break;
						case 2:
							temp += Y.ToString() + "   ";
							break;
						case 3:
							temp += ncc.ToString() + "   ";
							break;
					}
				}
			}
			return temp;
		}

		public bool isInside(Rectangle Rect)
		{
			// Edges count as inside: a point exactly on Right or Bottom returns true.
			if ((X > Rect.Right) | (X < Rect.Left) | (Y > Rect.Bottom) | (Y < Rect.Top))	return false;
			return true;
		}
		public bool isInside(RectangleF Rect)
		{
			if ((X > Rect.Right) | (X < Rect.Left) | (Y > Rect.Bottom) | (Y < Rect.Top))	return false;
			return true;
		}

		/// <summary>
		/// Row i holds x1[i] minus x2[i] in X and Y, so the arrays must be paired by index;
		/// differing lengths throw.
		/// </summary>
		public static Matrix CompareCoordinates(ImPoint[] x1, ImPoint[] x2)
		{
			int l = x1.Length;
			if (x2.Length!=l) throw new Exception();
			Matrix A = new Matrix(l,2);
			for (int i = 0 ; i < l ; i++)
			{
				A.matrix[i,0] = x1[i].X - x2[i].X;
				A.matrix[i,1] = x1[i].Y - x2[i].Y;
			}
			return A;
		}

		/// <summary>
		/// If the dialog is cancelled, Save receives a null name and writes nothing.
		/// </summary>
		public static void Save(ImPoint[] imPoint)
		{
			string fileName = GetSaveFileName();
			Save(imPoint, fileName);
		}
		
		public static void Save(ImPoint[] imPoint, string fileName)
		{
			if (fileName == null)	return;
			// An .ipd name gets the IPD layout; any other, one ToString line per point (name, then coordinates).
			if (GeometryCommon.Check2DPointFileType(Path.GetExtension(fileName)) == Point2DFileType.Proprietary)	{ SaveIPD(imPoint, fileName); return; }
			StreamWriter sw = new StreamWriter(fileName);
			for (int i=0 ; i<imPoint.Length ; i++)
				sw.WriteLine(imPoint[i].ToString());
			sw.Close();
		}

		static string GetSaveFileName()
		{
			SaveFileDialog SFD = new SaveFileDialog();
			SFD.Title = "Save Image Points";
			SFD.Filter = "All Formats |*.ipd;*.txt;*.asc;*.dat|Text File(*.txt)|*.txt|Ascii File(*.asc)|*.asc|Data File(*.dat)|*.dat|Image Point File(*.ipd)|*.ipd|All Files (*.*)|*.*";
			SFD.ShowHelp = true;
			// Any dialog result other than OK yields null, which the callers treat as no file.
			if (SFD.ShowDialog() != DialogResult.OK)	return null;
			return SFD.FileName;
		}

		static string GetLoadFileName()
		{
			OpenFileDialog OFD = new OpenFileDialog();
			OFD.Title = "Load Image Points ";
			OFD.Filter = "All Formats |*.ipd;*.txt;*.asc;*.dat|Text File(*.txt)|*.txt|Ascii File(*.asc)|*.asc|Data File(*.dat)|*.dat|Image Point File(*.ipd)|*.ipd|All Files (*.*)|*.*";
			OFD.ShowHelp = true;
			if (OFD.ShowDialog() != DialogResult.OK)	return null;
			return OFD.FileName;
		}


		public static ImPoint[] Load()
		{
			string fName = GetLoadFileName();
			return Load(fName, null);
		}

		public static ImPoint[] Load(string fileName)
		{
			return Load(fileName, null);
		}
		public static ImPoint[] Load(DataTemplateCollection templates)
		{
			string fName = GetLoadFileName();
			return Load(fName, templates);
		}
		/// <summary>
		/// The file type comes only from the extension. Binary and Unknown types return null, and
		/// so does a text load that is cancelled or finds no usable lines.
		/// </summary>
		public static ImPoint[] Load(string fname, DataTemplateCollection template)
		{
			Point2DFileType fileType = GeometryCommon.Check2DPointFileType(Path.GetExtension(fname));
			switch (fileType)
			{
			case Point2DFileType.Proprietary:
				//Load IPD
				return LoadIPD(fname);
			case Point2DFileType.Binary:
				break;
			case Point2DFileType.Text:
				//Load Text File
				return LoadTextFile(fname, template);
			case Point2DFileType.Unknown:
				break;
			}
			return null;
		}

		/// <summary>
		/// Expected layout: Int32 count, name flag, colour flag, then for each point two floats, an
		/// optional length-prefixed string and optional three colour bytes. The order must match
		/// SaveIPD exactly.
		/// </summary>
		static ImPoint[] LoadIPD(string fname)
		{
			BinaryReader br = new BinaryReader(File.Open(fname, FileMode.Open));
			int n = br.ReadInt32();
			bool haveNames = br.ReadBoolean();
			bool haveRGB = br.ReadBoolean();
			ImPoint[] temp = new ImPoint[n];
			for (int i = 0; i<n; i++)
			{
				ImPoint t = new ImPoint(br.ReadSingle(), br.ReadSingle());
				if (haveNames)	t.name = br.ReadString();
				if (haveRGB)	
				{
					t.r = br.ReadByte();
					t.g = br.ReadByte();
					t.b = br.ReadByte();
					t.hasRGB = true;
				}
				temp[i] = t;
			}
			br.Close();
			return temp;
		}

		/// <summary>
		/// A dialog supplies the column tags and the comment and delimiter characters. Each line is
		/// split on the delimiters with empty fields dropped, and the i-th field is assigned by the
		/// i-th tag.
		/// </summary>
		static ImPoint[] LoadTextFile(string fname, DataTemplateCollection template)
		{
			LoadImagePointsText lipt = new LoadImagePointsText(fname, template);
			// A missing file whose Retry/Cancel box was cancelled leaves the dialog closed already
			if (lipt.IsDisposed || lipt.ShowDialog() != DialogResult.OK)	return null;
			string[] tags = lipt.ActiveTags;
			char[] cc = lipt.CommentChar;
			char[] dc = lipt.DelimiterChar;
			StreamReader sr = new StreamReader(fname);
			System.Collections.ArrayList temp = new System.Collections.ArrayList(lipt.LineCount);
			int n = tags.Length;
			for (int h = 0; h < lipt.HeaderLines; h++) sr.ReadLine();
			string inLine;
			while ((inLine = sr.ReadLine()) != null)
			{
				inLine = inLine.TrimStart(cc);
				string[] inItems = inLine.Split(dc, StringSplitOptions.RemoveEmptyEntries);	//(Achtung Compatibilitätsproblem .NET < 1.1)
				// Lines with fewer fields than tags are skipped, for example a blank line; fields
				// past the tag count are ignored.
				if (inItems.Length < n) continue;
				ImPoint Pt = new ImPoint();
				for (int i = 0; i < n; i++)
				{
					// Unknown tags leave their column unused; a field that does not parse as float
					// or byte throws.
					switch (tags[i])
					{
					case "Name":
						Pt.name = inItems[i];
						break;
					case "X":
						Pt.X = float.Parse(inItems[i], System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "Y":
						Pt.Y = float.Parse(inItems[i], System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "R":
						Pt.Red = byte.Parse(inItems[i]);
						break;
					case "G":
						Pt.Green = byte.Parse(inItems[i]);
						break;
					case "B":
						Pt.Blue = byte.Parse(inItems[i]);
						break;
					}
				}
				temp.Add(Pt);
			}
			sr.Close();
			// An empty result is returned as null rather than as an empty array.
			if (temp.Count == 0)	return null;
			return temp.ToArray(typeof(ImPoint)) as ImPoint[];
		}

		public static PointF2D[] ArrayToPointF2D(ImPoint[] x)
		{
			int l = x.Length;
			PointF2D[] temp = new PointF2D[l];
			for (int i = 0; i != l; i++)
				temp[i] = x[i].point;
			return temp;
		}
		public static PointD2D[] ArrayToPointD2D(ImPoint[] x)
		{
			int l = x.Length;
			PointD2D[] temp = new PointD2D[l];
			for (int i = 0; i != l; i++)
				temp[i] = (PointD2D)x[i].point;
			return temp;
		}

		public static float[,] ArrayToFloat(ImPoint[] x)
		{
			int l = x.Length;
			float[,] temp = new float[l,2];
			int i = 0;
			while (i != l)
			{
				temp[i,0] = x[i].X;
				temp[i,1] = x[i].Y;
				i++;
			}
			return temp;
		}
		public static double[,] ArrayToDouble(ImPoint[] x)
		{
			int l = x.Length;
			double[,] temp = new double[l, 2];
			int i = 0;
			while (i != l)
			{
				temp[i, 0] = x[i].X;
				temp[i, 1] = x[i].Y;
				i++;
			}
			return temp;
		}
		public static float[,] ArrayToHomFloat(ImPoint[] x)
		{
			int l = x.Length;
			float[,] temp = new float[l, 3];
			int i = 0;
			while (i != l)
			{
				// HPt supplies three homogeneous coordinates per point, copied into one row each.
				float[] tt = x[i].point.HPt;
				temp[i,0] = tt[0];
				temp[i,1] = tt[1];
				temp[i,2] = tt[2];
				i++;
			}
			return temp;
		}
		public static double[,] HArrayToDouble(ImPoint[] x)
		{
			int l = x.Length;
			double[,] temp = new double[l, 3];
			int i = 0;
			while (i != l)
			{
				double[] tt = PointF2D.HomToDouble(x[i].point);
				temp[i, 0] = tt[0];
				temp[i, 1] = tt[1];
				temp[i, 2] = tt[2];
				i++;
			}
			return temp;
		}
		public static Point[] ArrayToPoint(ImPoint[] pts)
		{
			Point[] temp = new Point[pts.Length];
			for (int i = 0; i != pts.Length; i++)
				temp[i] = (Point)pts[i];
			return temp;
		}
		public static PointF[] ArrayToPointF(ImPoint[] pts)
		{
			PointF[] temp = new PointF[pts.Length];
			for (int i = 0; i != pts.Length; i++)
				temp[i] = (PointF)pts[i];
			return temp;
		}

		/// <summary>
		/// Temporarily swaps param into pt so that its frame properties use this calibration, then
		/// restores the previous oi. The input keeps its coordinates, and the result is a new pixel
		/// point without oi. Unlike elDist, it does not check IsUndistorted.
		/// </summary>
		public static ImPoint ElDist(ImPoint pt, OiParam param)
		{
			OiParam oi = pt.oi;
			pt.oi = param;
            //  Radiale Verzeichnung
            double r2 = Math.Pow(pt.xFrame, 2.0) + Math.Pow(pt.yFrame, 2.0);
            double radial = param.K1 * r2 + param.K2 * Math.Pow(r2, 2.0) + param.K3 * Math.Pow(r2, 3.0);
			//	Exzentrische Verzeichnung
            double exX = param.P1 * (r2 + 2 * Math.Pow(pt.xFrame, 2.0)) + 2 * param.P2 * pt.xFrame * pt.yFrame;
            double exY = param.P2 * (r2 + 2 * Math.Pow(pt.yFrame, 2.0)) + 2 * param.P1 * pt.xFrame * pt.yFrame;
            //	Korrigierten Verzeichnung:
			double x = (param.PPx + (pt.xFrame + pt.xFrame * radial + exX)) / param.PixelSizeX;
			double y = (param.PPy - (pt.yFrame + pt.yFrame * radial + exY)) / param.PixelSizeY;
			pt.oi = oi;
			return new ImPoint(x, y);
		}
		/// <summary>
		/// Applies the same terms to a raw {x, y} array, with the same frame axes as the ImPoint
		/// overload.
		/// </summary>
		public static double[] ElDist(double[] pt, OiParam param)
		{
			double tX = pt[0] * param.PixelSizeX - param.PPx;
			double tY = param.PPy - pt[1] * param.PixelSizeY;
			//  Radiale Verzeichnung
			double r2 = Math.Pow(tX, 2.0) + Math.Pow(tY, 2.0);
			double radial = param.K1 * r2 + param.K2 * Math.Pow(r2, 2.0) + param.K3 * Math.Pow(r2, 3.0);
			//	Exzentrische Verzeichnung
			double exX = param.P1 * (r2 + 2 * Math.Pow(tX, 2.0)) + 2 * param.P2 * tX * tY;
			double exY = param.P2 * (r2 + 2 * Math.Pow(tY, 2.0)) + 2 * param.P1 * tX * tY;
			//	Korrigierten Verzeichnung:
			double x = (param.PPx + (tX + tX * radial + exX)) / param.PixelSizeX;
			double y = (param.PPy - (tY + tY * radial + exY)) / param.PixelSizeY;
			return new double[] {x,y};
		}
		/// <summary>
		/// Same mapping as the ImPoint overload but on a two-element array, with frame y = PPy −
		/// Y·PixelSizeY; RemoveDistortion goes through this overload.
		/// </summary>
		public static float[] ElDist(float[] pt, OiParam param)
		{
			double tX = pt[0] * param.PixelSizeX - param.PPx;
			double tY = param.PPy - pt[1] * param.PixelSizeY;
            //  Radiale Verzeichnung
            double r2 = Math.Pow(tX, 2.0) + Math.Pow(tY, 2.0);
            double radial = param.K1 * r2 + param.K2 * Math.Pow(r2, 2.0) + param.K3 * Math.Pow(r2, 3.0);
			//	Exzentrische Verzeichnung
            double exX = param.P1 * (r2 + 2 * Math.Pow( tX, 2.0)) + 2 * param.P2 * tX * tY;
            double exY = param.P2 * (r2 + 2 * Math.Pow( tY, 2.0)) + 2 * param.P1 * tX * tY;
			//	Korrigierten Verzeichnung:
			double x = (param.PPx + (tX + tX * radial + exX)) / param.PixelSizeX;
			double y = (param.PPy - (tY + tY * radial + exY)) / param.PixelSizeY;
			return new float[] { (float)x, (float)y};
		}

        /// <summary>
        /// Arithmetic mean of X and Y; an empty array divides zero by zero and yields NaN
        /// coordinates.
        /// </summary>
        public static PointD2D GetCentroid(ImPoint[] pts)
        {
            double sumX = 0;
            double sumY = 0;
            int n = pts.Length;
            for (int i = 0; i < n; i++)
            {
                sumX += pts[i].X;
                sumY += pts[i].Y;
            }
            return new PointD2D(sumX / n, sumY / n);
        }
		/// <summary>
		/// Null or empty arrays write no file. Whether names and colour are written for every point
		/// is decided from the first point alone, and the layout matches LoadIPD.
		/// </summary>
		public static void SaveIPD(ImPoint[] Points, string fName)
		{
			bool hasNames = false, haveRGB = false;
			if (Points == null)	return;
			if (Points.Length == 0)	return;
			if (Points[0].Name !=null)	hasNames = true;
			if (Points[0].HasRGB)	haveRGB = true;
			int n = Points.Length;
			BinaryWriter bw = new BinaryWriter(File.Open(fName, FileMode.Create));
			bw.Write(n);
			bw.Write(hasNames);
			bw.Write(haveRGB);
			for (int i = 0; i < n; i++)
			{
				bw.Write(Points[i].X);
				bw.Write(Points[i].Y);
				if (hasNames)	bw.Write(Points[i].name ?? "");
				if (haveRGB)
				{
					bw.Write(Points[i].r);
					bw.Write(Points[i].g);
					bw.Write(Points[i].b);
				}
			}
			bw.Close();
		}
		public static void SaveIPD(ImPointList Pcloud, string fName)
		{
			// Copies the list's points into an array and writes them in the same IPD layout.
			SaveIPD(Pcloud.PointList.ToArray(typeof(ImPoint)) as ImPoint[], fName);
		}

		public static PointFloat2D RemoveDistortion(PointFloat2D pt, OiParam oi)
		{
			float[] buff = ElDist(new float[2] { pt.X, pt.Y }, oi);
			return new PointFloat2D(buff[0], buff[1]);
		}

		/// <summary>
		/// Static form of FrameCoords for a float point, with the same axis conventions as xFrame
		/// and yFrame and z = -Focal.
		/// </summary>
		public static PointFloat3D GetFrameCoordinates(PointFloat2D pt, OiParam oi)
		{
			return new PointFloat3D((float)(pt.X * oi.PixelSizeX - oi.PPx), (float)(oi.PPy - pt.Y * oi.PixelSizeY), -oi.Focal);
			
		}

        /// <summary>
        /// The quad tree is keyed on the pixel coordinates, widened to double.
        /// </summary>
        public double XQuadTree
        {
            get { return X; }
        }
        public double YQuadTree
        {
            get { return Y; }
        }
    }
}
