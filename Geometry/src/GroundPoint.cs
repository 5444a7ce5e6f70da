/*
 * Stores a 3D point in homogeneous form (x, y, z, w) along with an optional name, id and colour,
 * and offers Cartesian access that divides by w. Static helpers compute distances, centroids and a
 * normalising transform, and they write a binary point file. The nested loader gets a file name
 * from the caller or from a dialog, waits until the file exists, and picks a binary reader or a
 * template-driven text reader by the file extension. Either reader can run on the calling thread
 * or on a BackgroundWorker that reports progress and honours cancellation, and it leaves its
 * result in PointList. The static Load overloads wrap that loader, and GroundPointDataTags
 * supplies the column names the text reader recognises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Geometry.Forms;
using Algebra;
using Common;

namespace Geometry
{
    /// <summary>
    /// Holds homogeneous components x, y, z scaled by w. Every Cartesian getter divides by w and
    /// every Cartesian setter multiplies by it, so w must be non-zero for X, Y and Z to be finite.
    /// </summary>
    [Serializable]
    public class GroundPoint
    {

        #region Nested Types

        /// <summary>
        /// Holds the state of one load: the chosen file name, the text template and the result
        /// array Out. With a BackgroundWorker the read runs in DoWork and the completed handler
        /// receives this loader as its Result. Without one the read runs on the calling thread.
        /// </summary>
        public class GroundPointLoader
        {

            #region Variables

            /// <summary>
            /// Filled only by a successful read. It stays null, or keeps an earlier result, when
            /// the dialog is cancelled, the file type is Binary or Unknown, or the text reader
            /// accepts no rows.
            /// </summary>
            protected GroundPoint[] Out;

            private DataTemplateCollection template;
            private string fileName;
            /// <summary>
            /// Both constructors set this to true, but it only has an effect when a worker is
            /// present.
            /// </summary>
            private bool async;
            private System.ComponentModel.BackgroundWorker BGW;

            #endregion




            #region Properties

            /// <summary>
            /// Reads false and ignores writes when the loader has no worker; IsCancelable behaves
            /// the same way.
            /// </summary>
            public bool DisplayProgress
            {
                get { return BGW == null ? false : BGW.WorkerReportsProgress; }
                set { if (BGW != null) BGW.WorkerReportsProgress = value; }
            }

            /// <summary>
            /// Without a worker the getter reports false even if the field is true, which matches
            /// LoadGPD and LoadTextFile: they only go asynchronous when both are set.
            /// </summary>
            public bool AsyncLoading
            {
                get { return BGW == null ? false : async; }
                set { async = value; }
            }

            public bool IsCancelable
            {
                get { return BGW == null ? false : BGW.WorkerSupportsCancellation; }
                set { if (BGW != null) BGW.WorkerSupportsCancellation = value; }
            }

            public string FileName
            {
                get { return fileName; }
            }

            public DataTemplateCollection Template
            {
                get { return template; }

                set { template = value; }
            }

            public GroundPoint[] PointList
            { get { return Out; } }

            /// <summary>
            /// Builds a new PointCloud from Out on every access.
            /// </summary>
            public PointCloud PointCloud
            { get { return new PointCloud(Out); } }

            #endregion




            #region Constructors

            /// <summary>
            /// With no worker, every load runs synchronously even though async is true.
            /// </summary>
            public GroundPointLoader()
            {
                async = true;
            }

            public GroundPointLoader(System.ComponentModel.BackgroundWorker bgw)
            {
                BGW = bgw;
                async = true;
            }

            #endregion




            #region Public Methods
                        
            /// <summary>
            /// Resets the template to the default ground point template, then asks the user for a
            /// file. If the dialog is cancelled the name is null, File.Exists reports false, and
            /// LoadData shows its retry prompt.
            /// </summary>
            public void Load()
            {
                template = new DataTemplateCollection(GroundPointDataTemplate.DefaultTemplate());
                fileName = GetLoadFileName();
                LoadData();
            }

            /// <summary>
            /// Keeps whatever template was set before; on a fresh loader that template is still
            /// null when the text reader passes it to the form.
            /// </summary>
            public void Load(string fileName)
            {
                this.fileName = fileName;
                LoadData();
            }

            public void Load(DataTemplateCollection templates)
            {
                template = templates;
                fileName = GetLoadFileName();
                LoadData();
            }

            public void Load(string fileName, DataTemplateCollection templates)
            {
                this.fileName = fileName;
                template = templates;
                LoadData();
            }

            /// <summary>
            /// Loops until the file exists or the user presses Cancel. Retry checks the same name
            /// again, because nothing in the loop changes it. The extension then selects the
            /// reader, and the Binary and Unknown cases load nothing.
            /// </summary>
            private void LoadData()
            {
                DialogResult dr = System.Windows.Forms.DialogResult.None;

                while (dr != DialogResult.OK)
                {
                    if (!System.IO.File.Exists(fileName))
                        dr = System.Windows.Forms.MessageBox.Show("The file you specified no longer exist", "File loading error", System.Windows.Forms.MessageBoxButtons.RetryCancel);
                    else
                        dr = DialogResult.OK;

                    if(dr == DialogResult.Cancel)
                        return;
                }

                switch (GeometryCommon.Check3DPointFileType(System.IO.Path.GetExtension(fileName)))
                {
                    case Point3DFileType.Proprietary:
                        LoadGPD(fileName);
                        break;
                    case Point3DFileType.Binary:
                        break;
                    case Point3DFileType.Text:
                        LoadTextFile(fileName);
                        break;
                    case Point3DFileType.Unknown:
                        break;
                }
            }

            #endregion




            #region Private Methods

            /// <summary>
            /// Returns null when the user closes the dialog without OK.
            /// </summary>
            private static string GetLoadFileName()
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = "Load Ground Points ";
                dlg.Filter = "All Formats |*.gpd;*.txt;*.asc;*.stl;*.dat|Ground Point File(*.gpd)|*.gpd|Text File(*.txt)|*.txt"
                    + "|Ascii File(*.asc)|*.asc|StereoLitho(*.stl)|*.stl|Data File(*.dat)|*.dat|All Files (*.*)|*.*";
                dlg.ShowHelp = true;
                if (dlg.ShowDialog() != DialogResult.OK)
                    return null;

                return dlg.FileName;
            }

            /// <summary>
            /// Reads the layout SaveGPD writes: an Int32 count, three Boolean flags (name,
            /// intensity, RGB), then for each point three Singles followed by an optional
            /// length-prefixed string, one intensity byte and three colour bytes, in that order.
            /// Progress is reported every step points. With 1000 points step is 10, and the
            /// reported values run 0 to 99 before the final 100.
            /// </summary>
            private void BGW_LoadGPD_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
            {
                System.IO.BinaryReader br = new System.IO.BinaryReader(System.IO.File.Open(fileName, System.IO.FileMode.Open));

                int numPoints = br.ReadInt32();
                // Max keeps step at least 1, so the modulo below never divides by zero when there
                // are fewer than 100 points.
                int step = Math.Max(1, numPoints / 100);

                bool hasName = br.ReadBoolean();
                bool hasIntensity = br.ReadBoolean();
                bool hasRGB = br.ReadBoolean();

                // Mirrors SaveGPD, which never writes both blocks; if both flags are set, only the
                // three RGB bytes are read.
                if (hasIntensity == true && hasRGB == true)
                    hasIntensity = false;

                Out = new GroundPoint[numPoints];
                // The lock is held for the whole fill, so other code that also locks Out waits
                // until every slot is set or the read is cancelled.
                lock (Out)
                {
                    for (int i = 0; i < numPoints; i++)
                    {
                        if (i % step == 0 && BGW != null)
                        {
                            if (BGW.WorkerReportsProgress)
                                BGW.ReportProgress(i / step, Common.ThreadInfoStatus.Running);
                            // On cancel the method returns early, and Out holds points only below
                            // index i.
                            if (BGW.CancellationPending)
                            {
                                BGW.ReportProgress(i / step, Common.ThreadInfoStatus.Canceled);
                                e.Cancel = true;
                                return;
                            }
                        }

                        GroundPoint gp = new GroundPoint(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                        if (hasName == true)
                            gp.name = br.ReadString();

                        // The Intensity setter copies the byte into all three channels and sets
                        // HasIntensity, so SaveGPD later writes r back as the intensity byte.
                        if (hasIntensity == true)
                            gp.Intensity = br.ReadByte();

                        if (hasRGB == true)
                        {
                            gp.r = br.ReadByte();
                            gp.g = br.ReadByte();
                            gp.b = br.ReadByte();
                            // Set directly because writing the raw fields skips the Red, Green and
                            // Blue setters, which would otherwise set this flag.
                            gp.hasRGB = true;
                        }
                        Out[i] = gp;
                    }
                }
                if (BGW != null) BGW.ReportProgress(100, Common.ThreadInfoStatus.Finished);
                // e is null on the synchronous path, so the result is published through the event
                // args only when the read runs as a worker.
                if (e != null) e.Result = this;
                br.Close();
            }

            /// <summary>
            /// Shows the text import form first; if it is not confirmed with OK, the method returns
            /// and Out is left untouched. The form supplies the ordered column tags, the comment
            /// and delimiter characters and the header line count, and its LineCount sizes the list
            /// and the progress step.
            /// </summary>
            private void BGW_LoadText_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
            {
                LoadGroundPointsText form = new LoadGroundPointsText(fileName, template);
                if (form.ShowDialog() != DialogResult.OK) return;

                string[] fields = form.ActiveTags;
                char[] comment = form.CommentChar;
                char[] delimiter = form.DelimiterChar;
                int headerLines = form.HeaderLines;

                System.IO.StreamReader ReadStream = new System.IO.StreamReader(fileName);
                System.Collections.ArrayList tempArray = new System.Collections.ArrayList(form.LineCount);
                // Ceiling keeps step at least 1 for any positive line count; 250 lines give a step
                // of 3. ctr counts only accepted rows, so progress follows parsed points, not
                // lines read.
                int step = (int)Math.Ceiling((float)form.LineCount / (float)100);
                int ctr = 0;
                int arlen = fields.Length;
                
                // Header lines are discarded without any parsing or comment trimming.
                for (int g = 0; g < headerLines; g++)
                    ReadStream.ReadLine();

                string line;
                while ((line = ReadStream.ReadLine()) != null)
                {
                    if (ctr % step == 0 && BGW != null)
                    {
                        if (BGW.WorkerReportsProgress)
                            BGW.ReportProgress(ctr / step, Common.ThreadInfoStatus.Running);
                        if (BGW.CancellationPending)
                        {
                            BGW.ReportProgress(ctr / step, Common.ThreadInfoStatus.Canceled);
                            e.Cancel = true;
                            return;
                        }
                    }

                    // TrimStart removes only a leading run of comment characters, not the whole
                    // line. With '#' as the comment character, "#1 2 3" still becomes the fields
                    // 1, 2 and 3.
                    line = line.TrimStart(comment);
                    // Empty entries are dropped, so repeated delimiters act as one. Rows with
                    // fewer fields than active tags are skipped, and extra trailing fields are
                    // ignored.
                    string[] sa = line.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
                    if (sa.Length >= (arlen))
                    {
                        GroundPoint gpt = new GroundPoint();
                        // No tag sets the id, so it starts at -1. w is 1, so the coordinate
                        // setters below store the parsed values unscaled.
                        gpt.id = -1;
                        gpt.w = 1;
                        for (int i = 0; i < (arlen); i++)
                        {
                            // Field i is read as tag i, and a tag outside these cases leaves its
                            // field unused. Coordinates parse with the invariant culture ('.' as
                            // the decimal point), while colour bytes use the current culture. A
                            // malformed value throws and ends the read.
                            switch (fields[i])
                            {
                                case "Name":
                                    gpt.name = sa[i];
                                    break;
                                case "X":
                                    gpt.x = double.Parse(sa[i], System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                case "Y":
                                    gpt.y = double.Parse(sa[i], System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                case "Z":
                                    gpt.z = double.Parse(sa[i], System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                // R, G and B each set HasRGB through their setters. Luminance
                                // writes all three channels, so whichever colour column comes
                                // later in the tag order wins.
                                case "R":
                                    gpt.Red = byte.Parse(sa[i]);
                                    break;
                                case "G":
                                    gpt.Green = byte.Parse(sa[i]);
                                    break;
                                case "B":
                                    gpt.Blue = byte.Parse(sa[i]);
                                    break;
                                case "Luminance":
                                    gpt.Intensity = byte.Parse(sa[i]);
                                    break;
                            }
                        }
                        tempArray.Add(gpt);
                        ctr++;
                    }
                }
                // With no accepted rows, Out keeps its earlier value and no Finished progress is
                // reported.
                if (tempArray.Count == 0)
                    return;
                
                // ArrayList.ToArray with the element type builds a GroundPoint[]; every element
                // added above is a GroundPoint, so the as cast yields that array.
                Out = tempArray.ToArray(typeof(GroundPoint)) as GroundPoint[];
                if (BGW != null) BGW.ReportProgress(100, Common.ThreadInfoStatus.Finished);
                e.Result = this;
                ReadStream.Close();
            }

            private void LoadGPD(string fname)
            {
                // With async set and a worker present, the DoWork handler is attached and the
                // worker started, so the call returns before Out is filled. Otherwise the read
                // runs inline with null event args.
                if (async == true && BGW != null)
                {
                    BGW.DoWork += new System.ComponentModel.DoWorkEventHandler(BGW_LoadGPD_DoWork);
                    BGW.RunWorkerAsync();
                }
                else
                {
                    BGW_LoadGPD_DoWork(null, null);
                }
            }

            private void LoadTextFile(string fname)
            {
                if (async == true && BGW != null)
                {
                    BGW.DoWork += new System.ComponentModel.DoWorkEventHandler(BGW_LoadText_DoWork);
                    BGW.RunWorkerAsync();
                }
                else
                {
                    // A real DoWorkEventArgs is passed because the text reader writes e.Result
                    // without checking for null.
                    BGW_LoadText_DoWork(null, new System.ComponentModel.DoWorkEventArgs(null));
                }
            }

            #endregion

        }

        #endregion




        #region Variables

        /// <summary>
        /// Homogeneous components; the Cartesian point is (x/w, y/w, z/w). With x = 4 and w = 2, X
        /// reads 2.
        /// </summary>
        private double x, y, z, w;
        private int id;
        /// <summary>
        /// Most constructors start these at grey 127; the parameterless one leaves them at 0.
        /// </summary>
        private byte r, g, b;

        private string name;

        /// <summary>
        /// SaveGPD reads this flag and hasRGB from the first point only to choose the file layout
        /// for every point.
        /// </summary>
        private bool hasIntensity;
        private bool hasRGB;

        #endregion




        #region Properties

        public bool HasIntensity
        {
            get { return hasIntensity; }
            set { hasIntensity = value; }
        }

        public bool HasRGB
        {
            get { return hasRGB; }
            set { hasRGB = value; }
        }

        [ExportShapefile(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Stores w * value, so the Cartesian value reads back unchanged. With w = 2, setting X = 3
        /// stores x = 6; Y and Z work the same way.
        /// </summary>
        [DataMember]
        [ExportShapefile(true)]
        public double X
        {
            get { return x / w; }
            set { x = w * value; }
        }

        [DataMember]
        [ExportShapefile(true)]
        public double Y
        {
            get { return y / w; }
            set { y = w * value; }
        }

        [DataMember]
        [ExportShapefile(true)]
        public double Z
        {
            get { return z / w; }
            set { z = w * value; }
        }

        /// <summary>
        /// Writing W alone rescales the Cartesian point. With x = 4 and w = 1, setting W = 2 makes
        /// X read 2.
        /// </summary>
        public double W
        {
            get { return w; }
            set { w = value; }
        }

        /// <summary>
        /// The getter returns a new array on each call. The setter goes through X, Y and Z, so the
        /// current w is kept and the stored values are multiplied by it.
        /// </summary>
        [NotMapped]
        public double[] Point
        {
            get { return new double[] { x / w, y / w, z / w }; }

            set
            {
                if (value.Length != 3)
                    throw new ArgumentException("you must specify a double array with length = 3!");
                X = value[0];
                Y = value[1];
                Z = value[2];
            }
        }

        /// <summary>
        /// Raw components including w. The setter replaces w as well, and both accessors require an
        /// exact length.
        /// </summary>
        [NotMapped]
        public double[] HPoint
        {
            get
            { return new double[] { x, y, z, w }; }

            set
            {
                if (value.Length != 4)
                    throw new ArgumentException("you must specify a double array with length = 4!");

                x = value[0];
                y = value[1];
                z = value[2];
                w = value[3];
            }
        }

        [Key]
        [ExportShapefile(true)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Unlike the Red, Green and Blue setters, this setter does not set HasRGB. It reads the
        /// first three elements and throws on shorter arrays.
        /// </summary>
        [NotMapped]
        public byte[] RGB
        {
            get { return new byte[] { r, g, b }; }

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

            set 
            { 
                r = value;
                hasRGB = true;
            }
        }

        public byte Green
        {
            get { return g; }

            set
            {
                g = value;
                hasRGB = true;
            }
        }

        public byte Blue
        {
            get { return b; }

            set
            {
                b = value;
                hasRGB = true;
            }
        }

        /// <summary>
        /// The getter is the weighted luma of the three channels, truncated by the byte cast: pure
        /// red 255 gives 76.245, which reads as 76. The setter writes one grey value to all three
        /// channels and sets HasIntensity, leaving HasRGB as it was.
        /// </summary>
        public byte Intensity
        {
            get { return (byte)(((float)r * 0.299) + ((float)g * 0.587) + ((float)b * 0.114)); }
            set
            {
                r = value;
                g = value;
                b = value;
                hasIntensity = true;
            }
        }

        #endregion




        #region Constructors

        /// <summary>
        /// Leaves colour at 0, id at 0 and name null. Only w needs setting, so that X, Y and Z are
        /// defined.
        /// </summary>
        public GroundPoint()
        {
            x = 0;
            y = 0;
            z = 0;
            w = 1;
        }

        /// <summary>
        /// Uses the first three elements; shorter arrays throw.
        /// </summary>
        public GroundPoint(double[] pt)
            : this(pt[0], pt[1], pt[2]) { }

        public GroundPoint(PointFloat3D pt)
            : this(pt.X, pt.Y, pt.Z) { }

        /// <summary>
        /// Copies every field, so the copy keeps the name, id, colour flags and the same w.
        /// </summary>
        public GroundPoint(GroundPoint Clone)
        {
            x = Clone.x;
            y = Clone.y;
            z = Clone.z;
            w = Clone.w;
            name = Clone.name;
            id = Clone.id;
            r = Clone.r;
            g = Clone.g;
            b = Clone.b;

            hasIntensity = Clone.hasIntensity;
            hasRGB = Clone.hasRGB;
        }

        /// <summary>
        /// Accepts a row or column vector of 3 or 4 elements, and a 4th element becomes w. Sets id
        /// to -1 and the colour to grey.
        /// </summary>
        public GroundPoint(Matrix pt)
        {
            if (pt.MinLength > 1)
                throw new Exception("Only vectors could be used");

            if (!(pt.Length == 3) && !(pt.Length == 4))
                throw new Exception("Only 3d Points could be used");

            if (pt.Length == 3)
            {
                x = pt[0];
                y = pt[1];
                z = pt[2];
                w = 1.0;
            }
            else
            {
                x = pt[0];
                y = pt[1];
                z = pt[2];
                w = pt[3];
            }
            id = -1;

            r = 127;
            g = 127;
            b = 127;
            
            name = null;
            hasIntensity = false;
            hasRGB = false;
        }

        /// <summary>
        /// Performs the same checks and fill as the single-argument Matrix constructor, except that
        /// id is left at 0.
        /// </summary>
        public GroundPoint(Matrix pt, bool isHomogeneous)
        {
            if (pt.MinLength > 1)
                throw new Exception("Only vectors could be used");

            if (!(pt.Length == 3) & !(pt.Length == 4))
                throw new Exception("Only 3d Points could be used");

            if (pt.Length == 3)
            {
                x = pt[0];
                y = pt[1];
                z = pt[2];
                w = 1.0;
            }
            else
            {
                x = pt[0];
                y = pt[1];
                z = pt[2];
                w = pt[3];
            }

            r = 127;
            g = 127;
            b = 127;

            name = null;
            hasIntensity = false;
            hasRGB = false;
        }

        /// <summary>
        /// Builds a Cartesian point with w = 1, grey 127 colour and id 0.
        /// </summary>
        public GroundPoint(double ptX, double ptY, double ptZ)
        {
            x = ptX;
            y = ptY;
            z = ptZ;
            w = 1;

            r = 127;
            g = 127;
            b = 127;

            name = null;
            hasIntensity = false;
            hasRGB = false;
        }

        public GroundPoint(double ptX, double ptY, double ptZ, bool isHomogeneous)
        {
            x = ptX;
            y = ptY;
            z = ptZ;
            w = 1.0;

            r = 127;
            g = 127;
            b = 127;

            name = null;
            hasIntensity = false;
            hasRGB = false;
        }

        /// <summary>
        /// Stores the components as given, so the Cartesian point is (ptX/ptW, ptY/ptW, ptZ/ptW).
        /// </summary>
        public GroundPoint(double ptX, double ptY, double ptZ, double ptW)
        {
            x = ptX;
            y = ptY;
            z = ptZ;
            w = ptW;

            r = 127;
            g = 127;
            b = 127;

            name = null;
            hasIntensity = false;
            hasRGB = false;
        }

        #endregion




        #region Instance Methods

        /// <summary>
        /// Divides the squared homogeneous length by w squared, which equals the Cartesian length;
        /// x = 6 and w = 2 on the x axis gives 3.
        /// </summary>
        public double DistanceFromOrigin()
        {
            return Math.Sqrt((x * x + y * y + z * z) / (w * w));
        }

        /// <summary>
        /// Compares Cartesian coordinates, so points with different w but the same X, Y and Z are 0
        /// apart.
        /// </summary>
        public double DistanceFrom(GroundPoint pt)
        {
            return Math.Sqrt(Math.Pow(pt.X - X, 2) + Math.Pow(pt.Y - Y, 2) + Math.Pow(pt.Z - Z, 2));
        }

        #endregion




        #region Operators

        /// <summary>
        /// Both binary operators return new points with w = 1, grey colour and no name or id from
        /// either operand.
        /// </summary>
        public static GroundPoint operator +(GroundPoint pt1, GroundPoint pt2)
        {
            return new GroundPoint(pt1.X + pt2.X, pt1.Y + pt2.Y, pt1.Z + pt2.Z);
        }

        public static GroundPoint operator -(GroundPoint pt1, GroundPoint pt2)
        {
            return new GroundPoint(pt1.X - pt2.X, pt1.Y - pt2.Y, pt1.Z - pt2.Z);
        }

        /// <summary>
        /// Starts from a copy so the name, id, colour and w carry over; the X, Y and Z setters then
        /// negate the Cartesian values.
        /// </summary>
        public static GroundPoint operator -(GroundPoint pt)
        {
            GroundPoint gpt = new GroundPoint(pt);
            gpt.X = -pt.X;
            gpt.Y = -pt.Y;
            gpt.Z = -pt.Z;
            return gpt;
        }

        #endregion




        #region Cast Operators

        /// <summary>
        /// The implicit cast gives a 3-element Cartesian Matrix, dropping w and all attributes.
        /// </summary>
        public static implicit operator Matrix(GroundPoint G)
        {
            return new Matrix(G.Point);
        }

        public static explicit operator PointFloat3D(GroundPoint G)
        {
            return new PointFloat3D(G.X, G.Y, G.Z);
        }

        #endregion




        #region Methods

        /// <summary>
        /// Adds Delta scaled by w to the stored components, which moves the Cartesian point by
        /// exactly Delta. With x = 4, w = 2 and Delta 1, x becomes 6 and X goes from 2 to 3.
        /// </summary>
        public void Translate(double[] Delta)
        {
            if (Delta.Length != 3)
                throw new ArgumentException("Delta Length must be 3");

            x += Delta[0] * w;
            y += Delta[1] * w;
            z += Delta[2] * w;
        }

        public void Translate(double Dx, double Dy, double Dz)
        {
            x += Dx * w;
            y += Dy * w;
            z += Dz * w;
        }

        /// <summary>
        /// Translates a full copy, so the result keeps the name, id and colour, and this point is
        /// unchanged.
        /// </summary>
        public GroundPoint GetTranslated(double Dx, double Dy, double Dz)
        {
            GroundPoint Out = new GroundPoint(this);
            Out.Translate(Dx, Dy, Dz);
            return Out;
        }

        public void TranslX(double Delta)
        {
            x += Delta * w;
        }

        public void TranslY(double Delta)
        {
            y += Delta * w;
        }

        public void TranslZ(double Delta)
        {
            z += Delta * w;
        }

        /// <summary>
        /// Each axis is checked separately against 1e-6, so the tolerance region is a cube, not a
        /// sphere.
        /// </summary>
        public bool Coincide(GroundPoint pt)
        {
            double dist = 0.000001;
            bool dx = Math.Abs(pt.X - X) < dist;
            bool dy = Math.Abs(pt.Y - Y) < dist;
            bool dz = Math.Abs(pt.Z - Z) < dist;
            return dx && dy && dz;
        }

        #endregion




        #region Static Methods

        /// <summary>
        /// Adds the vector to the stored components of pt and returns a new point with w = 1 and
        /// default attributes; pt itself is unchanged.
        /// </summary>
        public static GroundPoint Translate(GroundPoint pt, double[] TraslVector)
        {
            if (TraslVector.Length != 3)
                throw new Exception("Wrong Array Size");

            double Rx = pt.x + TraslVector[0];
            double Ry = pt.y + TraslVector[1];
            double Rz = pt.z + TraslVector[2];

            return new GroundPoint(Rx, Ry, Rz);
        }

        /// <summary>
        /// isNull rejects an uninitialised versor; the step on each axis is that direction
        /// component times Length.
        /// </summary>
        public static GroundPoint Translate(GroundPoint pt, Versor3D Direction, double Length)
        {
            if (Direction.isNull)
                throw new Exception("The 3d Versor must be initialized");
            double[] V = new double[] { Direction[0] * Length, Direction[1] * Length, Direction[2] * Length };
            return Translate(pt, V);
        }

        /// <summary>
        /// Centres the points on their centroid, then picks the scale that makes their mean squared
        /// distance from it equal 3: a mean of 12 gives a scale of sqrt(3/12) = 0.5. Mean has w =
        /// 1, so its raw x equals X. The returned Helmert3D is built from translation -centroid,
        /// zero rotation and that scale, held as a float.
        /// </summary>
        public static Helmert3D NormMatrix(GroundPoint[] X)
        {
            int ptnum = X.Length;
            GroundPoint Mean = GroundPoint.Centroid(X);
            GroundPoint[] X1 = new GroundPoint[ptnum];
            for (int i = 0; i < ptnum; i++)
                X1[i] = new GroundPoint(X[i].X - Mean.x, X[i].Y - Mean.y, X[i].Z - Mean.z);
            float scalefactor = (float)Math.Sqrt(3.0 / AvgPolarInertia(X1));
            return new Helmert3D(new double[]{ -Mean.X, -Mean.Y, -Mean.Z }, new Rotation3D(0, 0, 0), scalefactor);
        }

        /// <summary>
        /// Enumerates X three times, once per axis, and returns a point with w = 1. LINQ Average
        /// throws on an empty sequence.
        /// </summary>
        public static GroundPoint Centroid(IEnumerable<GroundPoint> X)
        {
            return new GroundPoint(
                X.Average(x => x.X),
                X.Average(x => x.Y),
                X.Average(x => x.Z));
        }

        /// <summary>
        /// Returns the mean of squared Cartesian distances from the origin; an empty array gives
        /// 0/0, which is NaN.
        /// </summary>
        public static double AvgPolarInertia(GroundPoint[] X)
        {
            int ptnum = X.Length;
            double polarinertia = 0.0;
            for (int i = 0; i < ptnum; i++)
                polarinertia = polarinertia + (X[i].X * X[i].X) + (X[i].Y * X[i].Y) + (X[i].Z * X[i].Z);
            return polarinertia / ptnum;
        }

        /// <summary>
        /// Row i holds X1[i] minus X2[i] on each axis; arrays of different lengths throw.
        /// </summary>
        public static Matrix CompareCoordinates(GroundPoint[] X1, GroundPoint[] X2)
        {
            int ptnum = X1.Length;
            if (X2.Length != ptnum)
                throw new Exception();

            Matrix D = new Matrix(ptnum, 3);
            for (int i = 0; i < ptnum; i++)
            {
                D.matrix[i, 0] = X1[i].X - X2[i].X;
                D.matrix[i, 1] = X1[i].Y - X2[i].Y;
                D.matrix[i, 2] = X1[i].Z - X2[i].Z;
            }
            return D;
        }

        #endregion




        #region Save & Load

        /// <summary>
        /// Writes the binary layout that BGW_LoadGPD_DoWork reads. A null or empty array returns
        /// before any file is created.
        /// </summary>
        public static void SaveGPD(GroundPoint[] Points, string fName)
        {
            bool HasName = false;
            bool HasIntensity = false;
            bool HasRGB = false;

            if (Points == null)
                return;

            if (Points.Length == 0)
                return;

            if (Points[0].Name != null) HasName = true;
            if (Points[0].HasIntensity) HasIntensity = true;
            if (Points[0].HasRGB) HasRGB = true;

            // Only one colour block is written. RGB wins because it already contains r, the byte
            // written as intensity.
            if (HasIntensity && HasRGB)
                HasIntensity = false;

            int num = Points.Length;
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(System.IO.File.Open(fName, System.IO.FileMode.Create));

            bw.Write(num);
            bw.Write(HasName);
            bw.Write(HasIntensity);
            bw.Write(HasRGB);

            for (int i = 0; i < num; i++)
            {
                // Coordinates are written as Single, so the values read back keep only float
                // precision.
                bw.Write((float)Points[i].X);
                bw.Write((float)Points[i].Y);
                bw.Write((float)Points[i].Z);

                // A null name is written as an empty string, so it loads back as empty, not null.
                if (HasName == true)
                    bw.Write(Points[i].name ?? "");
                // Intensity is stored as the red channel, which the Intensity setter keeps equal
                // to green and blue.
                if (HasIntensity == true)
                    bw.Write(Points[i].r);

                if (HasRGB == true)
                {
                    bw.Write(Points[i].r);
                    bw.Write(Points[i].g);
                    bw.Write(Points[i].b);
                }
            }

            bw.Close();
        }

        public static void SaveGPD(PointCloud Pcloud, string fName)
        {
            SaveGPD(Pcloud.PointList.ToArray(), fName);
        }

        /// <summary>
        /// This and the next three overloads create a loader with no worker, so they run
        /// synchronously. PointList is ready when Load returns, or null when nothing loaded.
        /// </summary>
        public static GroundPoint[] Load()
        {
            GroundPointLoader loader = new GroundPointLoader();
            DataTemplateCollection templates = new DataTemplateCollection(GroundPointDataTemplate.DefaultTemplate());
            loader.Load(templates);
            return loader.PointList;
        }

        public static GroundPoint[] Load(string fileName)
        {
            GroundPointLoader loader = new GroundPointLoader();
            loader.Load(fileName);
            return loader.PointList;
        }

        public static GroundPoint[] Load(DataTemplateCollection templates)
        {
            GroundPointLoader loader = new GroundPointLoader();
            loader.Load(templates);
            return loader.PointList;
        }

        public static GroundPoint[] Load(string fname, DataTemplateCollection template)
        {
            GroundPointLoader loader = new GroundPointLoader();
            loader.Load(fname, template);
            return loader.PointList;
        }

        /// <summary>
        /// With a worker the read runs in the background, and Load can return before it finishes,
        /// so the returned array may still be null. The points arrive through CompletedEvent, whose
        /// Result is the loader.
        /// </summary>
        public static GroundPoint[] Load(DataTemplateCollection templates, System.ComponentModel.ProgressChangedEventHandler ProgressEvent, System.ComponentModel.RunWorkerCompletedEventHandler CompletedEvent)
        {
            GroundPointLoader loader = GetBackgroundLoader(ProgressEvent, CompletedEvent);
            loader.Load(templates);
            return loader.PointList;
        }

        public static GroundPoint[] Load(string fname, DataTemplateCollection template, System.ComponentModel.ProgressChangedEventHandler ProgressEvent, System.ComponentModel.RunWorkerCompletedEventHandler CompletedEvent)
        {
            GroundPointLoader loader = GetBackgroundLoader(ProgressEvent, CompletedEvent);
            loader.Load(fname, template);
            return loader.PointList;
        }
        
        /// <summary>
        /// Accepts space, tab, semicolon or colon as separators. Lines of 3 fields become points;
        /// lines of 6 also set RGB bytes and HasRGB; any other field count is skipped. Coordinates
        /// parse with the en-US number format, so "1.5;2;3" gives (1.5, 2, 3).
        /// </summary>
        public static GroundPoint[] LoadFromText(string fname)
        {
            List<GroundPoint> points = new List<GroundPoint>();
            System.Globalization.NumberFormatInfo nfi = System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat;

            using (System.IO.StreamReader sr = new System.IO.StreamReader(fname))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] raw = line.Split(new char[] { ' ', '\t', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (raw.Length == 3)
                        points.Add(new GroundPoint(
                            double.Parse(raw[0], nfi),
                            double.Parse(raw[1], nfi),
                            double.Parse(raw[2], nfi)));
                    if (raw.Length == 6)
                    {
                        GroundPoint tmp = new GroundPoint(
                            double.Parse(raw[0], nfi),
                            double.Parse(raw[1], nfi),
                            double.Parse(raw[2], nfi));
                        tmp.Red = byte.Parse(raw[3]);
                        tmp.Green = byte.Parse(raw[4]);
                        tmp.Blue = byte.Parse(raw[5]);
                        points.Add(tmp);
                    }
                }
            }
            return points.ToArray();
        }

        /// <summary>
        /// Progress reporting is enabled only when a progress handler is given, and cancellation
        /// only when a completion handler is given.
        /// </summary>
        private static GroundPointLoader GetBackgroundLoader(System.ComponentModel.ProgressChangedEventHandler ProgressEvent, System.ComponentModel.RunWorkerCompletedEventHandler CompletedEvent)
        {
            System.ComponentModel.BackgroundWorker bgw = new System.ComponentModel.BackgroundWorker();
            if (ProgressEvent != null)
            {
                bgw.ProgressChanged += ProgressEvent;
                bgw.WorkerReportsProgress = true;
            }
            if (CompletedEvent != null)
            {
                bgw.RunWorkerCompleted += CompletedEvent;
                bgw.WorkerSupportsCancellation = true;
            }
            return new GroundPointLoader(bgw);
        }

        /// <summary>
        /// Returns null when the dialog is not confirmed with OK.
        /// </summary>
        private static string GetSaveFileName()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "Save Ground Points";
            dlg.Filter = "All Formats |*.gpd;*.txt;*.asc;*.stl;*.dat|Ground Point File(*.gpd)|*.gpd|Text File(*.txt)|*.txt"
                + "|Ascii File(*.asc)|*.asc|StereoLitho(*.stl)|*.stl|Data File(*.dat)|*.dat|All Files (*.*)|*.*";
            dlg.ShowHelp = true;

            System.Windows.Forms.DialogResult d = dlg.ShowDialog();
            if (d != DialogResult.OK)
                return null;

            return dlg.FileName;
        }

        #endregion




        #region Override

        /// <summary>
        /// Shows three decimals per coordinate and the colour as hex; a default grey point shows
        /// RGB #7F7F7F.
        /// </summary>
        public override string ToString()
        {
            return string.Format("X: {0}; Y: {1}; Z: {2}; RGB: #{3}",
                X.ToString("F03"), Y.ToString("F03"), Z.ToString("F03"),
                r.ToString("X2") + g.ToString("X2") + b.ToString("X2"));
        }

        #endregion

        /// <summary>
        /// Gives the same Cartesian distance as DistanceFrom.
        /// </summary>
        public static double Distance(GroundPoint pt1, GroundPoint pt2)
        {
            double dx = pt1.X - pt2.X;
            double dy = pt1.Y - pt2.Y;
            double dz = pt1.Z - pt2.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Rotates the Cartesian point by left-multiplying it with the rotation matrix. The result
        /// is a new point with id -1 and grey colour.
        /// </summary>
        public static GroundPoint Rotate(GroundPoint grd, Rotation3D Rot)
        {
            Matrix m = new Matrix(grd.Point);
            m = Rot.RotationMatrix * m;
            return new GroundPoint(m);
        }
    }

    /// <summary>
    /// These eight names are the strings that BGW_LoadText_DoWork matches, by position, against
    /// each row's fields.
    /// </summary>
    public class GroundPointDataTags : DataTemplateTagCollection
    {

        public GroundPointDataTags()
        {
            tagList = new System.Collections.ArrayList(8);

            tagList.Add(new DataTemplateTag("Name"));
            tagList.Add(new DataTemplateTag("X"));
            tagList.Add(new DataTemplateTag("Y"));
            tagList.Add(new DataTemplateTag("Z"));
            tagList.Add(new DataTemplateTag("Luminance"));
            tagList.Add(new DataTemplateTag("R"));
            tagList.Add(new DataTemplateTag("G"));
            tagList.Add(new DataTemplateTag("B"));
        }

    }

}
