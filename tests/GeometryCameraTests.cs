/*
 * Exercises the photogrammetry library: pinhole and spherical projection, distortion models, DLT,
 * SVD and least-squares resection, two-ray triangulation, orientation file formats, rotation and
 * homography estimation, geodetic and geology conversions, and the WinForms controls and menus
 * that edit orientation parameters. Most tests use one fixed camera at (0, 0, 10) with no
 * rotation. Its 1000 px over 10 mm sensor and 10 mm focal length give 100 px per mm, so a ground
 * point at depth d lands 1000·X/d px right of column 500 and 1000·Y/d px above row 500. The dialog
 * tests start a WinForms timer before the click that opens a modal form. The timer ticks inside
 * the modal loop and runs the given action on the form. Any exception is kept in a shared static
 * field, which Run rethrows once the dialog has closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Algebra;
using Common;
using Geometry;
using Geometry.Controls;
using Geometry.Forms;
using Geometry.Geographic;
using Solver;
using Xunit;

public class GeometryCameraTests
{
    // The known camera: 1000x1000 px on a 10x10 mm sensor, focal 10 mm, principal point at the centre.
    static OiParam Oi() => new OiParam { W = 1000, H = 1000, SensorWidth = 10, SensorHeight = 10, Focal = 10, PPx = 5, PPy = 5 };

    /// <summary>
    /// The three angles are in degrees.
    /// </summary>
    static OeParam Oe(double x, double y, double z, double o, double f, double k) =>
        new OeParam(new GroundPoint(x, y, z), new Rotation3D(o, f, k, AngleUnit.Degrees));

    /// <summary>
    /// For (1, 2, 0) the depth is 10, so the pixel is (500 + 1000·1/10, 500 − 1000·2/10) = (600,
    /// 300).
    /// </summary>
    static PinCamera Camera(double o = 0, double f = 0, double k = 0) => new PinCamera(Oe(0, 0, 10, o, f, k), Oi());

    // Non-coplanar ground points that the known camera sees.
    static GroundPoint[] Ground() =>
        new[] { (-3, -3, 0), (0, -3, 1), (3, -3, 0.5), (-3, 0, 2), (0, 0, 0), (3, 0, 1.5), (-3, 3, 1), (0, 3, 0.2), (3, 3, 2), (1, -1, 3) }
        .Select(p => new GroundPoint(p.Item1, p.Item2, p.Item3)).ToArray();

    /// <summary>
    /// Narrows an image point to the float type taken by the resection and ray APIs.
    /// </summary>
    static PointFloat2D Pt(ImPoint p) => new PointFloat2D(p.X, p.Y);

    static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);

    /// <summary>
    /// Absolute tolerance, inclusive; the message shows both values.
    /// </summary>
    static void Near(double expected, double actual, double tol) => Assert.True(Math.Abs(expected - actual) <= tol, $"expected {expected}, got {actual}");

    static void Near(GroundPoint expected, GroundPoint actual, double tol)
    {
        Near(expected.X, actual.X, tol); Near(expected.Y, actual.Y, tol); Near(expected.Z, actual.Z, tol);
    }

    /// <summary>
    /// Converts each angle of actual into expected's unit before comparing, so rotations kept in
    /// different units can be compared. The angles are compared as plain numbers, not modulo a full
    /// turn.
    /// </summary>
    static void SameAngles(Rotation3D expected, Rotation3D actual, double tol)
    {
        Near(expected.Omega, UnitConversion.Convert(actual.Omega, actual.AngType, expected.AngType), tol);
        Near(expected.Fi, UnitConversion.Convert(actual.Fi, actual.AngType, expected.AngType), tol);
        Near(expected.Kappa, UnitConversion.Convert(actual.Kappa, actual.AngType, expected.AngType), tol);
    }

    /// <summary>Runs act with a culture that writes decimal commas.</summary>
    static void InCommaCulture(Action act)
    {
        // de-DE writes decimal commas. The culture is restored in the finally block even when act
        // throws.
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { act(); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
    }

    static void SameOe(OeParam expected, OeParam actual, double tol)
    {
        Near(expected.CameraCenter, actual.CameraCenter, tol);
        SameAngles(expected.Rotation, actual.Rotation, tol);
    }

    #region dialogs
    /// <summary>
    /// The first exception raised inside a dialog callback; Run clears it before each interaction.
    /// </summary>
    static Exception failure;

    /// <summary>Runs act on the top visible modal form of type T once a modal loop shows it; a failure cancels the form.</summary>
    static void WhenShown<T>(Action<T> act) where T : Form
    {
        // A Windows Forms timer ticks on the UI thread's message loop, so it keeps firing every 50
        // ms while a modal ShowDialog loop pumps messages.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // Takes the topmost visible modal form of type T. While none is open, the tick returns
            // and polling goes on.
            T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && f.Modal);
            if (form == null) return;
            // Stops first, so act runs once. A WhenShown started inside act then polls with its
            // own timer.
            timer.Stop();
            // Only the first failure is kept. Cancelling the form lets ShowDialog return instead
            // of blocking the test.
            try { act(form); }
            catch (Exception ex) { failure = failure ?? ex; form.DialogResult = DialogResult.Cancel; }
        };
        timer.Start();
    }

    /// <summary>Answers the next file dialog with path and the button (Open or Save), or cancels it when path is null.</summary>
    static void FileDialog(string path, string button) => WhenShown<Form>(f =>
    {
        // Relies on the shown dialog being a Form with a Cancel button, a drop-down ComboBox for
        // the path, and an Open or Save button.
        if (path == null) { f.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick(); return; }
        f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
        f.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
    });

    /// <summary>
    /// Searches all descendants; Single throws unless exactly one control has that name.
    /// </summary>
    static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true).Single();

    static void Click(Control c, string name) => Find<Button>(c, name).PerformClick();

    /// <summary>
    /// act must call WhenShown before the click that opens the modal form, because that click
    /// blocks until the form closes.
    /// </summary>
    static void Run(Action act)
    {
        failure = null;
        act();
        // Rethrows the dialog's failure wrapped, so the test fails instead of passing silently.
        if (failure != null) throw new Exception("in the dialog", failure);
    }

    static Form Host(Control c)
    {
        // Shows the host without blocking; DoEvents lets the controls get their handles and lay
        // out before the test uses them.
        var form = new Form { Width = 500, Height = 400 };
        form.Controls.Add(c);
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// Matches the item text exactly; Single throws if the menu lacks the item or has it twice.
    /// </summary>
    static ToolStripItem Item(ToolStripMenuItem menu, string text) => menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text);
    #endregion

    #region what the part does
    [Fact]
    public void PinCameraProjectsPointsAndItsFrame()
    {
        PinCamera cam = Camera();
        ImPoint p = cam.Project(new GroundPoint(1, 2, 0));
        Near(600, p.X, 1e-3); Near(300, p.Y, 1e-3);
        // The float overload gives the same column to two decimals.
        Assert.Equal(600f, cam.ProjectFWD(new PointFloat3D(1, 2, 0)).X, 2);
        // z 20 lies above the camera at height 10, so it has no forward projection.
        Assert.Null(cam.ProjectFWD(new GroundPoint(1, 2, 20)));
        Assert.Equal(10, cam.ProjectFWD(Ground()).Length);
        // (9, 0, 0) lands at column 500 + 900 = 1400, outside the 1000 px frame, so two of the
        // three points remain.
        Assert.Equal(2, cam.Project(new PointCloud(new[] { new GroundPoint(1, 2, 0), new GroundPoint(9, 0, 0), new GroundPoint(0, 1, 0) })).Length);
        // At z 0 the frame covers −5..5 on both axes, which holds the box from −1 to 1.
        Assert.True(cam.CheckFrameInside(new BoundingBox(new GroundPoint(-1, -1, 0), 2, 2, 1)));
        // Corner 2 of the frame is at column 1000.
        Assert.Equal(1000f, cam.FrameVertexPixel[2].X);

        // At z 2 the depth is 8, so half the frame is 500·8/1000 = 4 units. Corner 0, pixel (0,
        // 0), lies at (−4, 4) because rows grow toward −Y.
        GroundPoint[] onZ = cam.ProjectFrameOnZPlane(2);
        Near(new GroundPoint(-4, 4, 2), onZ[0], 1e-6);
        Near(new GroundPoint(4, -4, 2), onZ[2], 1e-6);
        Near(new GroundPoint(0, 0, 10), cam.OE.CameraCenter, 0);
        // a terrain 2 high where x < 0 and 0 elsewhere: each corner lands on the ground under it
        GroundPoint[] dtm = Enumerable.Range(0, 121).Select(i => new GroundPoint(i % 11 - 5, i / 11 - 5, i % 11 < 5 ? 2 : 0)).ToArray();
        GroundPoint[] onDtm = cam.ProjectFrameOnDTM(dtm);
        // Corner 0 falls at x −4, where the terrain is 2 high, so it matches the plane at z 2.
        Near(onZ[0], onDtm[0], 1e-6);
        // Corner 2 falls at x > 0, where the terrain is at z 0. At depth 10 half the frame is 5,
        // giving (5, −5, 0).
        Near(new GroundPoint(5, -5, 0), onDtm[2], 1e-6);

        PinCamera tilted = Camera(20, 0, 0), turned = Camera(5, -3, 20);
        // Both cameras share the centre, so their rays to one ground point coincide and the angle
        // is 0.
        Near(0, PinCamera.AngleBetweenRays(cam, turned, Pt(cam.Project(new GroundPoint(1, 2, 0))), Pt(turned.Project(new GroundPoint(1, 2, 0)))), 0.05);
        // The straight-down ray to (0, 0, 0) and the ray from (0, 0, 10) to (10, 0, 0) are 45°
        // apart.
        Near(45, PinCamera.AngleBetweenRays(cam, tilted, Pt(cam.Project(new GroundPoint(0, 0, 0))), Pt(tilted.Project(new GroundPoint(10, 0, 0)))), 1e-3);
        ImPoint q = cam.Project(new GroundPoint(2, 0, 0));
        // The image point carries the interior orientation that Project2Ray uses.
        q.OI = cam.OI;
        // The ray runs from (0, 0, 10) along (2, 0, −10). (2, 0, 2) − centre = (2, 0, −8) has a
        // dot product of 84 with it, and |d|² = 104, so t = 84/104. The expected point is the ray
        // point closest to (2, 0, 2).
        Near(new GroundPoint(168.0 / 104, 0, 10 - 840.0 / 104), cam.Project2Ray(new GroundPoint(2, 0, 2), q), 1e-6);

        // on flat ground the second footprint, x -1..9 and y -2..8, overlaps the first frame in pixels 400..1000 by 0..700
        PointD2D[] overlap = cam.ComputeOverlapArea(new[] { new GroundPoint(0, 0, 0) }, new PinCamera(Oe(4, 3, 10, 0, 0, 0), Oi())).Points;
        // The second footprint overlaps the first on x −1..5 and y −2..5. Columns 500 + 100·x give
        // 400..1000, and rows 500 − 100·y give 0..700.
        Near(400, overlap.Min(v => v.X), 1e-3); Near(1000, overlap.Max(v => v.X), 1e-3);
        Near(0, overlap.Min(v => v.Y), 1e-3); Near(700, overlap.Max(v => v.Y), 1e-3);
        PinCamera frame = Camera();
        frame.ReferenceSpace = ImageSpace.Frame;
        // Setting ReferenceSpace after construction must rebuild the same camera matrix as passing
        // it to the constructor.
        Assert.Equal(new PinCamera(Oe(0, 0, 10, 0, 0, 0), Oi(), ImageSpace.Frame).CamMatrix.matrix, frame.CamMatrix.matrix);
    }

    [Fact]
    public void AgisoftAndSeidelModelsDistortTheProjection()
    {
        OeParam oe = Oe(0, 0, 10, 0, 0, 0);
        // With F in pixels equal to the known camera's 1000 px and no distortion, the projection
        // matches the pinhole one.
        var ms = new MetashapeOiParam { W = 1000, H = 1000, F = 1000 };
        PointFloat2D p = PinCamera.Project(oe, ms, new PointFloat3D(1, 2, 0));
        Near(600, p.X, 1e-3); Near(300, p.Y, 1e-3);

        ms.K1 = 0.1; ms.P1 = 0.01; ms.B1 = 2; ms.Cx = 3;
        p = PinCamera.Project(oe, ms, new PointFloat3D(1, 2, 0));
        // GetSampledCoordinates maps the undistorted pixel (600, 300) to the distorted pixel,
        // which Project must reproduce.
        ms.GetSampledCoordinates(600, 300, out float u, out float v);
        Near(u, p.X, 1e-3); Near(v, p.Y, 1e-3);
        // The distortion must move the column away from 600 at one-decimal precision.
        Assert.NotEqual(600, p.X, 1);

        var seidel = new SeidelOiParam { W = 1000, H = 1000, F = 1000, O1 = 0.05, K1 = 0.1 };
        p = PinCamera.Project(oe, seidel, new PointFloat3D(1, 2, 0));
        seidel.GetSampledCoordinates(600, 300, out u, out v);
        Near(u, p.X, 1e-3); Near(v, p.Y, 1e-3);
        // The normalised offsets are (0.1, −0.2), so r² = 0.05. The column is 500 + 1000·0.1·(1 +
        // O1·r + K1·r²), with O1 on r and K1 on r².
        Near(500 + 100 * (1 + 0.05 * Math.Sqrt(0.05) + 0.1 * 0.05), p.X, 1e-3);
    }

    [Fact]
    public void DltResectionGivesTheCameraBack()
    {
        PinCamera cam = new PinCamera(Oe(1, -2, 10, 5, -3, 20), Oi());
        // The ten non-coplanar points give enough equations for the DLT's eleven unknowns.
        PointFloat2D[] x = cam.Project(Ground(), false).Select(Pt).ToArray();
        PinCamera dlt = PinCamera.DLTResection(Ground(), x, Oi());
        SameOe(cam.OE, dlt.OE, 1e-3);
        Near(10, dlt.OI.Focal, 1e-3);
        // CenterFromMatrix must find the camera centre from the original camera matrix.
        Near(new GroundPoint(1, -2, 10), dlt.CenterFromMatrix(cam.CamMatrix), 1e-6);
        // The homography for the plane z = 0 must map ground (1, 2) onto the same pixel as the
        // full projection.
        PointD2D h = cam.GetHomographyPlaneZ().Apply(new PointD2D(1, 2));
        ImPoint p = cam.Project(new GroundPoint(1, 2, 0));
        Near(p.X, h.X, 1e-3); Near(p.Y, h.Y, 1e-3);
    }

    [Theory]
    [InlineData(ResectionAlgorithm.SVD)]
    [InlineData(ResectionAlgorithm.SVDKrauss)]
    public void SpaceResectionGivesTheCameraBack(ResectionAlgorithm algorithm)
    {
        PinCamera cam = new PinCamera(Oe(1, -2, 10, 5, -3, 20), Oi());
        var resection = new Resection(Oi(), Ground(), cam.Project(Ground(), false), algorithm);
        // Each algorithm recovers the position and the angles to 1e-3 from exact projections.
        SameOe(cam.OE, resection.OeParameters, 1e-3);
        Assert.True(resection.Residuals.matrix.Cast<double>().All(r => r < 1e-3));
        // more than a hundred points: each gets its distance
        GroundPoint[] many = Enumerable.Range(0, 101).Select(i => new GroundPoint(i % 11 - 5, i / 11 - 4.5, i * 7 % 5 * 0.5)).ToArray();
        SameOe(cam.OE, new Resection(Oi(), many, cam.Project(many, false), algorithm).OeParameters, 1e-3);
    }

    [Fact]
    public void LeastSquaresResectionRefinesTheExteriorOrientation()
    {
        PinCamera cam = new PinCamera(Oe(1, -2, 10, 5, -3, 20), Oi());
        // ground points on the rays of whole pixels, so that ImPoint's float coordinates hold their projections exactly
        Matrix back = cam.CamMatrix.GetSubMatrix(0, 2, 0, 2).Inv();
        double[,] uvz = { { 150, 200, 0 }, { 500, 120, 1 }, { 850, 260, 0.5 }, { 230, 520, 2 }, { 640, 470, 0 }, { 880, 610, 1.5 }, { 120, 880, 1 }, { 560, 830, 0.2 } };
        GroundPoint[] X = Enumerable.Range(0, 8).Select(i =>
        {
            Matrix d = back * new Matrix(new[] { uvz[i, 0], uvz[i, 1], 1 });
            // t makes the ray from the centre (1, −2, 10) reach the wanted height z.
            double t = (uvz[i, 2] - 10) / d[2];
            return new GroundPoint(1 + t * d[0], -2 + t * d[1], uvz[i, 2]);
        }).ToArray();
        var resection = new Resection(Oi(), X, cam.Project(X, false));
        // Starts the iteration from a perturbed guess: about half a unit off in position and one
        // degree off in each angle.
        resection.OeParameters = Oe(1.5, -1.5, 10.5, 6, -2, 21);
        resection.PerformLeastSqResection();
        SameOe(cam.OE, resection.OeParameters, 1e-6);
        Assert.True(resection.Residuals.matrix.Cast<double>().All(r => r < 1e-6));

        // The fixed seed keeps the ±0.5 px noise the same on every run.
        var random = new Random(3);
        ImPoint[] noisy = cam.Project(X, false).Select(p => new ImPoint(p.X + random.NextDouble() - 0.5, p.Y + random.NextDouble() - 0.5)).ToArray();
        resection = new Resection(Oi(), X, noisy);
        // The sum of squared residuals of the constructor's solution is the baseline that the
        // refinement must not exceed.
        double closedForm = resection.Residuals.matrix.Cast<double>().Sum(r => r * r);
        resection.PerformLeastSqResection();
        Assert.True(resection.Residuals.matrix.Cast<double>().Sum(r => r * r) <= closedForm);
    }

    [Fact]
    public void TwoRaysIntersectAtTheGroundPoint()
    {
        // The second camera stands 4 units along x with Fi 10° and Kappa 5°, so the two rays meet
        // at an angle.
        PinCamera cam1 = Camera(), cam2 = new PinCamera(Oe(4, 0, 10, 0, 10, 5), Oi());
        GroundPoint X = new GroundPoint(1, 2, 1);
        Near(X, new DirectTriangulation(cam1, cam2).FwdIntersection(cam1.Project(X), cam2.Project(X)), 1e-4);
    }

    [Fact]
    public void InteriorOrientationFilesRoundTrip()
    {
        OiParam oi = Oi();
        oi.CameraName = "Cam"; oi.Optics = "Lens"; oi.ParamCreation = new DateTime(2020, 5, 17);
        oi.Shear = 0.5; oi.K1 = 1.5e-3; oi.K2 = -2e-5; oi.P1 = 1e-4; oi.P2 = 2e-4;

        string text = TempFile(".cam");
        oi.Save(text);
        OiParam back = OiParam.Load(text);
        // ParamCreation is also checked on its own, next to the Equals comparison.
        Assert.Equal(oi, back);
        Assert.Equal(oi.ParamCreation, back.ParamCreation);

        var sb = new StringBuilder();
        // Disposing the XmlTextWriter flushes the whole element into sb before it is read back.
        using (var writer = new XmlTextWriter(new StringWriter(sb))) oi.SaveXml(writer);
        back = OiParam.LoadFromXml(XmlReader.Create(new StringReader(sb.ToString())));
        Assert.Equal(oi, back);
        Assert.Equal(("Cam", "Lens", oi.ParamCreation), (back.CameraName, back.Optics, back.ParamCreation));

        var doc = new XmlDocument();
        doc.AppendChild(oi.AppendXml(doc));
        back = OiParam.ReadXml(doc.DocumentElement);
        Assert.Equal(oi, back);
        Assert.Equal(("Cam", "Lens"), (back.CameraName, back.Optics));

        var ms = new MemoryStream();
        oi.AppendBinary(new BinaryWriter(ms));
        // Rewinds so the reader starts at the record just written.
        ms.Position = 0;
        Assert.Equal(oi, OiParam.ReadBinary(new BinaryReader(ms)));

        // fx = fy = 10 mm · 100 px/mm = 1000, the skew entry is the Shear of 0.5, and the
        // principal point is at (500, 500).
        Assert.Equal(new[,] { { 1000.0, 0.5, 500 }, { 0, 1000, 500 }, { 0, 0, 1 } }, oi.Kalib.matrix);
        // FOVH is the half angle: half the sensor width, 5 mm, over the 10 mm focal length.
        Near(Math.Atan(0.5), oi.FOVH, 1e-12);
        // The half diagonal, 5√2 mm, over 10 mm gives atan(√0.5).
        Near(Math.Atan(Math.Sqrt(0.5)), oi.FOVD, 1e-12);
        OiParam radial = Oi();
        radial.K1 = 0.01;
        PointFloat2D corrected = radial.RemoveDistortion(new PointFloat2D(700, 500));
        // (700, 500) is 2 mm right of the centre, so r² = 4 mm². The shift is 2·0.01·4 = 0.08 mm =
        // 8 px, giving 708.
        Near(700 + 100 * 2 * 0.01 * 4, corrected.X, 1e-3); Near(500, corrected.Y, 1e-3);
    }

    [Fact]
    public void MetashapeCalibrationFilesRoundTrip()
    {
        var ms = new MetashapeOiParam { W = 4000, H = 3000, F = 3500.5, Cx = -12.25, Cy = 8.5, B1 = 0.5, B2 = -0.25, K1 = 0.125, K2 = -0.0625, K3 = 0.5, P1 = 0.001, P2 = -0.002 };
        string file = TempFile(".xml");
        ms.SaveMetashapeXML(file);
        Assert.True(MetashapeOiParam.TryParse(file, out MetashapeOiParam back));
        Assert.Equal((4000, 3000, 3500.5, -12.25, 8.5, 0.5, -0.25), (back.W, back.H, back.F, back.Cx, back.Cy, back.B1, back.B2));
        Assert.Equal((0.125, -0.0625, 0.5), (back.K1, back.K2, back.K3));
        Near(0.001, back.P1, 1e-9); Near(-0.002, back.P2, 1e-9);
        // Focal is F scaled by a 36 mm width over W pixels.
        Near(36.0 / 4000 * 3500.5, back.Focal, 1e-3);
        // The sensor height follows the same scale: 36·3000/4000 = 27.
        Near(27, back.SensorHeight, 1e-9);
        Assert.Equal(3500.5, MetashapeOiParam.Parse(file).F);

        var ps = new OiPhotoScan(file);
        Assert.Equal((3500.5, -12.25, 8.5, 4000, 3000, 0.125), (ps.F, ps.Cx, ps.Cy, ps.W, ps.H, ps.K1));
        Near(36.0 / 4000 * 3500.5, ps.FocalLength, 1e-9);
        // The values must parse the same way under a decimal-comma culture.
        InCommaCulture(() => Assert.Equal((3500.5, -12.25, 0.125), (new OiPhotoScan(file).F, new OiPhotoScan(file).Cx, new OiPhotoScan(file).K1)));
    }

    [Theory]
    [InlineData(AngleUnit.Degrees)]
    [InlineData(AngleUnit.Radians)]
    [InlineData(AngleUnit.Gradians)]
    public void ExteriorOrientationFilesRoundTrip(AngleUnit unit)
    {
        OeParam oe = Oe(100.25, -20.5, 310.125, 5, -3, 20);
        oe.UnitAngle = unit;

        string text = TempFile(".oe");
        oe.Save(text);
        // The text format keeps fewer digits, hence the 1e-2 tolerance against 1e-9 for the other
        // formats.
        SameOe(oe, OeParam.Load(text), 1e-2);

        var sb = new StringBuilder();
        using (var writer = new XmlTextWriter(new StringWriter(sb))) oe.SaveXml(writer);
        SameOe(oe, OeParam.LoadFromXml(XmlReader.Create(new StringReader(sb.ToString()))), 1e-9);

        var doc = new XmlDocument();
        double[,] cxx = new double[6, 6];
        // A 6×6 covariance with two non-zero entries, one of them off the diagonal, must come back
        // unchanged.
        cxx[0, 0] = 0.25; cxx[5, 4] = -1.5;
        doc.AppendChild(oe.AppendXml(doc, cxx));
        OeParam back = OeParam.ReadXml(doc.DocumentElement, out double[,] cxxBack);
        SameOe(oe, back, 1e-9);
        Assert.Equal(unit, back.UnitAngle);
        Assert.Equal(cxx, cxxBack);

        var ms = new MemoryStream();
        // Two records go onto one stream, each read back in turn. Each reader must take exactly
        // its own bytes, or the second read fails.
        oe.SaveToBinary(new BinaryWriter(ms));
        oe.AppendBinary(new BinaryWriter(ms));
        ms.Position = 0;
        var br = new BinaryReader(ms);
        SameOe(oe, OeParam.LoadFromBinary(br), 1e-9);
        SameOe(oe, OeParam.ReadBinary(br), 1e-9);
    }

    [Fact]
    public void RotationsFromEveryFormAgree()
    {
        Rotation3D deg = new Rotation3D(30, -20, 45, AngleUnit.Degrees);
        Rotation3D rad = new Rotation3D(Math.PI / 6, -Math.PI / 9, Math.PI / 4, AngleUnit.Radians);
        // 30° = 100/3 gon, −20° = −200/9 gon and 45° = 50 gon, so all forms describe the same
        // rotation.
        Rotation3D gon = new Rotation3D(100.0 / 3, -200.0 / 9, 50, AngleUnit.Gradians);
        Rotation3D mat = new Rotation3D(deg.RotationMatrix);
        foreach (Rotation3D r in new[] { rad, gon, mat })
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Near(deg.RotationMatrix[i, j], r.RotationMatrix[i, j], 1e-12);
        SameAngles(deg, mat, 1e-9);
        Near(30, mat.Omega, 1e-9);

        // The axis (0, 0, 2) is not unit length; a 90° turn about z must still send x to y.
        Rotation3D axis = new Rotation3D(new Versor3D(0, 0, 2), 90);
        PointFloat3D y = axis.Apply(new PointFloat3D(1, 0, 0));
        Near(0, y.X, 1e-6); Near(1, y.Y, 1e-6);
        // The quaternion is scalar first: cos 45° with sin 45° on z is the same 90° turn about z.
        Rotation3D quat = Rotation3D.FromQuaternion(new[] { Math.Cos(Math.PI / 4), 0, 0, Math.Sin(Math.PI / 4) });
        SameAngles(axis, quat, 1e-9);

        PointFloat3D[] p2 = Ground().Select(p => (PointFloat3D)p).ToArray();
        PointFloat3D[] p1 = deg.Apply(p2);
        // Estimate finds the rotation that maps p2 onto p1.
        SameAngles(deg, Rotation3D.Estimate(p1, p2), 1e-4);
    }

    [Theory]
    [InlineData(Method.SVD)]
    [InlineData(Method.Ransac)]
    [InlineData(Method.GaussNewton)]
    [InlineData(Method.LevenbergMarquadt)]
    public void RotationFittingRecoversTheRotation(Method method)
    {
        Rotation3D rot = new Rotation3D(10, -5, 30, AngleUnit.Degrees);
        PointFloat3D[] p2 = Ground().Select(p => (PointFloat3D)p).ToArray();
        PointFloat3D[] p1 = rot.Apply(p2);
        if (method == Method.Ransac)
            p1[9] = new PointFloat3D(5, 5, 5);
        var estimation = new Rotation3DEstimation(p1, p2, method, new Ransac(0.01));
        SameAngles(rot, estimation.Rotation, 1e-3);
        if (method == Method.Ransac)
            Assert.Equal(9, estimation.Points1.Length);
    }

    [Fact]
    public void HomographiesAreEstimatedForEveryPointType()
    {
        Homography2D h = new Homography2D(new Matrix(new double[,] { { 1.2, 0.1, 5 }, { -0.2, 0.9, -3 }, { 0.001, 0.002, 1 } }));
        // Nine points on a 3×3 grid, each nudged by its index along y.
        PointD2D[] x2 = Enumerable.Range(0, 9).Select(i => new PointD2D(i % 3 * 50, i / 3 * 40 + i)).ToArray();
        PointD2D[] x1 = h.Apply(x2);
        void Check(Homography2D e)
        {
            // (70, 30) is not one of the sample points, so the check tests the fitted map rather
            // than the samples.
            PointD2D p = e.Apply(new PointD2D(70, 30)), q = h.Apply(new PointD2D(70, 30));
            Near(q.X, p.X, 1e-3); Near(q.Y, p.Y, 1e-3);
        }
        Check(Homography2D.Estimate(x1, x2));
        Check(Homography2D.Estimate(x1, x2, false));
        Check(Homography2D.Estimate(x1.Select(p => new PointF2D((float)p.X, (float)p.Y)).ToArray(), x2.Select(p => new PointF2D((float)p.X, (float)p.Y)).ToArray()));
        PointFloat2D[] f1 = x1.Select(p => new PointFloat2D((float)p.X, (float)p.Y)).ToArray(), f2 = x2.Select(p => new PointFloat2D((float)p.X, (float)p.Y)).ToArray();
        Check(Homography2D.Estimate(f1, f2));

        // The affine approximation taken at (70, 30) must agree with the homography at that point.
        Affine2D a = h.ForceAffine(70, 30);
        PointD2D exact = a.Apply(new PointD2D(70, 30));
        Near(h.Apply(new PointD2D(70, 30)).X, exact.X, 1e-9);

        // One outlier among nine; RANSAC with a 0.5 threshold must drop it.
        f1[4] = new PointFloat2D(500, 500);
        var estimation = new Homography2DEstimation(f1, f2, Method.Ransac | Method.Normalized, 0.5);
        Assert.Equal(8, estimation.Points1.Length);
        Assert.True(estimation.residual.All(r => r < 0.5));
    }

    [Fact]
    public void SphericalCameraMapsDirectionsToPanoramaPixels()
    {
        var cam = new SphericalCamera { ImageWidth = 3600, ImageHeigth = 1800, OeParameters = Oe(1, 1, 1, 0, 0, 0) };
        // The direction (0, −1, 0) from the centre (1, 1, 1) lands on the horizon row 900 at
        // column 900. 3600 columns give 10 px per degree.
        PointFloat2D p = cam.Project(new PointFloat3D(1, 0, 1));
        Near(900, p.X, 1e-2); Near(900, p.Y, 1e-2);
        p = cam.Project(new PointFloat3D(2, 2, 1 + (float)Math.Sqrt(2)));
        // The direction (1, 1, √2) is 45° up, so it lands 450 px above the horizon, at column
        // 3150.
        Near(3600 - 450, p.X, 1e-2); Near(900 - 450, p.Y, 1e-2);
    }

    [Fact]
    public void GeodeticPositionsBecomeLocalCoordinates()
    {
        double[] equator = SdrTransformation.GeoToECEF(0, 0, 10);
        // At latitude 0 and longitude 0 the ECEF point is on the x axis at the WGS84 equatorial
        // radius 6378137 plus the 10 m height.
        Assert.Equal(new[] { 6378147.0, 0, 0 }, equator);
        // At the pole, z equals the polar radius.
        Near(6356752.314, SdrTransformation.GeoToECEF(Math.PI / 2, 0, 0)[2], 1e-3);

        double lat = 0.8, lon = 0.2;
        var planar = new Geographic2Planar(lat, lon, 50);
        Assert.Equal(new[] { 0.0, 0, 0 }, planar.GeoToPlanar(lat, lon, 50));
        double[] up = planar.GeoToPlanar(lat, lon, 150);
        // Raising the height by 100 at the origin gives 100 up and nothing across.
        Near(0, up[0], 1e-6); Near(0, up[1], 1e-6); Near(100, up[2], 1e-6);
        double[] east = planar.GeoToPlanar(lat, lon + 1e-6, 50);
        // A 1e-6 rad step east moves about 6388838.3·cos 0.8·1e-6 ≈ 4.45 m along x and nothing up.
        Near(6388838.3 * Math.Cos(lat) * 1e-6, east[0], 1e-3); Near(0, east[2], 1e-3);
    }

    [Fact]
    public void GeologyDirectionsFromVersors()
    {
        Versor3D normal = new Versor3D(1, 1, Math.Sqrt(2));
        // The normal (1, 1, √2) leans 45° from vertical toward the azimuth of (1, 1), so its dip
        // and dip direction are both 45°.
        Near(45, normal.Dip(), 1e-9);
        Near(45, normal.DipDirection(), 1e-9);
        Near(315, new Versor3D(1, -1, Math.Sqrt(2)).DipDirection(), 1e-9);
        Near(50, normal.Dip(AngleUnit.Gradians), 1e-9);
        Near(Math.PI / 4, normal.DipDirection(AngleUnit.Radians), 1e-9);
        // The left-handed convention turns the 45° direction into 315°.
        Near(315, normal.DipDirection(SdrVersus.LeftHanded), 1e-9);

        Versor3D mean = Versor3D.AverageVersor(new Versor3D(1, 0, 0), new Versor3D(0, 1, 0));
        // The mean of the x and y versors is normalised: √0.5 on each axis.
        Near(Math.Sqrt(0.5), mean[1], 1e-12);
        Versor3D turned = Versor3D.Rotate(new Versor3D(1, 0, 0), new Rotation3D(new Versor3D(0, 0, 1), 90));
        Near(1, turned[1], 1e-12);
    }

    [Fact]
    public void AngleControlsReachTheParameters()
    {
        var cnt = new OeParamCnt();
        using (Form form = Host(cnt))
        {
            cnt.Angle2Use = AngleUnit.Degrees;
            foreach (var (box, text) in new[] { ("XTextBox", "1"), ("YTextBox", "2"), ("ZTextBox", "3"), ("OmegaTextBox", "5"), ("FiTextBox", "-3"), ("KappaTextBox", "20") })
                Find<MaskedTextBox>(cnt, box).Text = text;
            // The parameters come back as typed, in degrees.
            SameOe(Oe(1, 2, 3, 5, -3, 20), cnt.Parameters, 1e-9);
            cnt.Angle2Use = AngleUnit.Gradians;
            // Switching to gradians rewrites the shown kappa: 20° = 200/9 gon.
            Near(200.0 / 9, double.Parse(Find<MaskedTextBox>(cnt, "KappaTextBox").Text), 1e-9);
            Find<MaskedTextBox>(cnt, "KappaTextBox").Text = "50";
            // 50 gon typed in gradians reads back as 45°.
            SameOe(Oe(1, 2, 3, 5, -3, 45), cnt.Parameters, 1e-9);

            string file = TempFile(".oe");
            // WhenShown answers the file dialog that the button click opens.
            Run(() => { FileDialog(file, "Save"); Click(cnt, "SaveTextButton"); });
            cnt.Parameters = new OeParam();
            Run(() => { FileDialog(file, "Open"); Click(cnt, "LoadTextButton"); });
            SameOe(Oe(1, 2, 3, 5, -3, 45), cnt.Parameters, 1e-2);
            // After loading, the box still shows kappa in the selected gradians.
            Near(50, double.Parse(Find<MaskedTextBox>(cnt, "KappaTextBox").Text), 1e-2);
        }

        var picker = new CntAnglePicker();
        using (Form form = Host(picker))
        {
            ComboBox units = Find<ComboBox>(picker, "angleTypeSel");
            // Index 1 is radians here: π/2 entered in the box reads back as 90.
            units.SelectedIndex = 1;
            MaskedTextBox box = Find<Control>(picker, "AngleBox").Controls.OfType<MaskedTextBox>().Single();
            box.Focus();
            box.Text = (Math.PI / 2).ToString();
            // Moving focus away and pumping messages makes the picker take the typed text.
            units.Focus();
            Application.DoEvents();
            Near(90, picker.Angle, 1e-9);
            units.SelectedIndex = 2;
            // Index 2 is gradians: the same 90° is shown as 100.
            Near(100, double.Parse(box.Text), 1e-9);
            picker.Angle = 50;
            // The setter takes the value in the selected unit, while the getter returns degrees:
            // 50 gon reads back as 45.
            Near(45, picker.Angle, 1e-9);
            Assert.Equal("50", box.Text);
        }
    }

    [Fact]
    public void InteriorOrientationMenuEditsLoadsSavesAndResets()
    {
        var menu = new OiParamContextMenu(Oi());
        var strip = new MenuStrip();
        strip.Items.Add(menu);
        // The "none" value tells apart "no event" from an event raised with null.
        object changed = "none";
        menu.OnParameterChanged += o => changed = o;
        using (Form form = Host(strip))
        {
            Run(() =>
            {
                WhenShown<OiDialog>(d => { Find<TextBox>(d, "FocalTextBox").Text = "12"; Click(d, "OkButton"); });
                Item(menu, "Parameters").PerformClick();
            });
            Assert.Equal(12, menu.Parameters.Focal);
            // The event passes the new parameter object itself.
            Assert.Same(menu.Parameters, changed);

            string file = TempFile(".cam");
            Run(() => { FileDialog(file, "Save"); Item(menu, "Save").PerformClick(); });
            menu.Parameters = Oi();
            Run(() => { FileDialog(file, "Open"); Item(menu, "Load").PerformClick(); });
            Assert.Equal(12, menu.Parameters.Focal);

            Item(menu, "Reset").PerformClick();
            Assert.Null(menu.Parameters);
            // Reset clears the parameters and raises the event with null.
            Assert.Null(changed);
        }
    }

    [Fact]
    public void ExteriorOrientationMenuEditsThroughNestedDialogs()
    {
        var menu = new OeParamContextMenu(Oe(1, 2, 3, 0, 0, 0));
        var strip = new MenuStrip();
        strip.Items.Add(menu);
        object changed = "none";
        menu.OnParameterChanged += o => changed = o;
        string file = TempFile(".oe");
        using (Form form = Host(strip))
        {
            Run(() =>
            {
                WhenShown<OeDialog>(d =>
                {
                    var cnt = Find<OeParamCnt>(d, "OeParamCnt");
                    cnt.Angle2Use = AngleUnit.Degrees;
                    Find<MaskedTextBox>(cnt, "KappaTextBox").Text = "30";
                    // Started from inside the OeDialog callback. That timer is already stopped, so
                    // only this new one polls for the file dialog.
                    FileDialog(file, "Save");
                    Click(cnt, "SaveTextButton");
                    Click(d, "OkButton");
                });
                Item(menu, "Parameters").PerformClick();
            });
            SameOe(Oe(1, 2, 3, 0, 0, 30), menu.Parameters, 1e-9);
            Assert.Same(menu.Parameters, changed);

            menu.Parameters = new OeParam();
            Run(() => { FileDialog(file, "Open"); Item(menu, "Load").PerformClick(); });
            SameOe(Oe(1, 2, 3, 0, 0, 30), menu.Parameters, 1e-2);
            string saved = TempFile(".oe");
            Run(() => { FileDialog(saved, "Save"); Item(menu, "Save").PerformClick(); });
            // Saving from the menu writes the loaded parameters, which read back within text
            // precision.
            SameOe(menu.Parameters, OeParam.Load(saved), 1e-2);
            Item(menu, "Reset").PerformClick();
            Assert.Null(menu.Parameters);
        }
    }
    #endregion

    #region rules and error paths
    [Fact]
    public void ProjectionRejectsPointsBehindOrOutsideTheFrame()
    {
        PinCamera cam = Camera();
        // (0, 0, 11) lies above the camera at 10, so nothing is projected.
        Assert.Null(cam.Project(new PointFloat3D(0, 0, 11)));
        // (9, 0, 0) lands at column 1400; with the frame check on, it is refused.
        Assert.Null(cam.ProjectFWD(new GroundPoint(9, 0, 0), true));
        Assert.Null(cam.Project(new GroundPoint(9, 0, 0), true));
        // Only the first point survives: the second is above the camera and the third falls
        // outside the frame.
        Assert.Single(cam.Project(new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(0, 0, 12), new PointFloat3D(9, 0, 0) }));
        Assert.False(cam.CheckFrameInside(new BoundingBox(new GroundPoint(20, 20, 0), 1, 1, 1)));
        ImPoint[] ids = cam.Project(new[] { new GroundPoint(9, 0, 0), new GroundPoint(1, 1, 0) });
        // The surviving point keeps its input index, 1, as its Id.
        Assert.Equal(1, ids.Single().Id);
    }

    [Fact]
    public void FrameVerticesLieOnTheRaysOfTheFrameCorners()
    {
        PinCamera cam = Camera(5, -3, 20);
        GroundPoint c = cam.OE.CameraCenter;
        GroundPoint[] vertices = cam.FrameVertexGround, onPlane = cam.ProjectFrameOnZPlane(0);
        Plane[] borders = cam.BorderFrameProjection();
        for (int i = 0; i < 4; i++)
        {
            Matrix a = (Matrix)(vertices[i] - c), b = (Matrix)(onPlane[i] - c);
            // A cosine of magnitude 1 means the centre, the ground vertex and the plane corner are
            // collinear.
            Near(1, Math.Abs(Matrix.Dot(a, b)) / (a.Norm() * b.Norm()), 1e-9);
            // Border plane i must pass through the next corner; the modulo wraps corner 3 back to
            // 0.
            Near(0, borders[i].DistanceFromPoint(onPlane[(i + 1) % 4]), 1e-6);
        }
    }

    [Fact]
    public void CameraMatrixOfEitherSignGivesTheSameCamera()
    {
        PinCamera cam = new PinCamera(Oe(1, -2, 10, 5, -3, 20), Oi());
        foreach (double sign in new[] { 1.0, -1.0 })
        {
            // A camera matrix is defined only up to scale, so its negation must give the same
            // orientation.
            PinCamera back = new PinCamera(sign * cam.CamMatrix, Oi());
            SameOe(cam.OE, back.OE, 1e-6);
        }
        PinCamera dlt = PinCamera.DLTResection(Ground(), cam.Project(Ground(), false).Select(Pt).ToArray(), null, false);
        // Without a given interior orientation, the DLT must still find the camera centre.
        Near(cam.OE.CameraCenter, dlt.OE.CameraCenter, 1e-3);
        // Three correspondences are too few for the eleven DLT unknowns.
        Assert.ThrowsAny<Exception>(() => PinCamera.DLTResection(Ground().Take(3).ToArray(), new PointFloat2D[3]));
    }

    [Fact]
    public void ResectionNeedsEnoughMatchingPoints()
    {
        PinCamera cam = Camera();
        ImPoint[] x = cam.Project(Ground(), false);
        // Ten ground points against nine image points must be refused.
        Assert.ThrowsAny<Exception>(() => new Resection(Oi(), Ground(), x.Take(9).ToArray()));
        Assert.ThrowsAny<Exception>(() => new Resection(Oi(), Ground().Take(4).ToArray(), x.Take(4).ToArray()));
        // Five points are refused by SVDKrauss.
        Assert.ThrowsAny<Exception>(() => new Resection(Oi(), Ground().Take(5).ToArray(), x.Take(5).ToArray(), ResectionAlgorithm.SVDKrauss));
    }

    [Fact]
    public void XmlReadersStopAtTheirOwnEndElement()
    {
        OeParam oe1 = Oe(1, 2, 3, 4, 5, 6), oe2 = Oe(7, 8, 9, 10, 11, 12);
        OiParam oi1 = Oi(), oi2 = Oi();
        oi2.Focal = 12;
        var sb = new StringBuilder();
        using (var writer = new XmlTextWriter(new StringWriter(sb)))
        {
            // All four records share one parent, so each loader must stop after its own end
            // element.
            writer.WriteStartElement("Project");
            oe1.SaveXml(writer); oi1.SaveXml(writer); oe2.SaveXml(writer); oi2.SaveXml(writer);
            writer.WriteEndElement();
        }
        XmlReader reader = XmlReader.Create(new StringReader(sb.ToString()));
        SameOe(oe1, OeParam.LoadFromXml(reader), 1e-9);
        Assert.Equal(oi1, OiParam.LoadFromXml(reader));
        SameOe(oe2, OeParam.LoadFromXml(reader), 1e-9);
        Assert.Equal(12, OiParam.LoadFromXml(reader).Focal);

        var doc = new XmlDocument();
        // A default OeParam writes its angle unit as "Degrees".
        Assert.Equal("Degrees", new OeParam().AppendXml(doc).SelectSingleNode("UnitDefinition/Angle").InnerText);
        OeParam radians = new OeParam(new GroundPoint(1, 2, 3), new Rotation3D(0.1, 0.2, 0.3, AngleUnit.Radians));
        SameOe(radians, OeParam.ReadXml(radians.AppendXml(doc)), 1e-9);
        doc.AppendChild(Oi().AppendXml(doc));
        // Rewrites the length unit, so the reader must take SensorUnit from the document.
        doc.DocumentElement.SelectSingleNode("UnitDefinition/Length").InnerText = LengthUnit.Millimeters.ToString();
        Assert.Equal(LengthUnit.Millimeters, OiParam.ReadXml(doc.DocumentElement).SensorUnit);
    }

    [Fact]
    public void BrokenCalibrationFilesAreRefused()
    {
        string file = TempFile(".xml");
        // Only the width is present, so the file lacks the other calibration fields.
        File.WriteAllText(file, "<calibration><width>10</width></calibration>");
        Assert.False(MetashapeOiParam.TryParse(file));
        Assert.ThrowsAny<Exception>(() => MetashapeOiParam.Parse(file));
        // A path that was never written raises FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => MetashapeOiParam.Parse(TempFile(".xml")));
    }

    [Fact]
    public void RotationResidualsCountEveryAxis()
    {
        var p = new[] { new PointFloat3D(1, 2, 3) };
        // The points differ only by 2 along z under the identity rotation, and the residual is 2,
        // so z counts.
        Assert.Equal(2, Rotation3DEstimation.ComputeResiduals(p, new[] { new PointFloat3D(1, 2, 1) }, new Rotation3D())[0], 6);
        Rotation3D r = new Rotation3D(10, 20, 30, AngleUnit.Degrees);
        // A rotation times its inverse gives the identity matrix.
        Matrix identity = (r * r.InverseRotation).RotationMatrix;
        Near(1, identity[0, 0], 1e-12); Near(0, identity[0, 1], 1e-12);
        Assert.Equal(r, r.Clone());
        Assert.NotEqual(r, r.InverseRotation);
    }

    [Fact]
    public void MetashapeCoefficientsBecomeMillimetreCoefficients()
    {
        var ms = new MetashapeOiParam { W = 1000, H = 1000, F = 1000, Cx = 3, Cy = -2, K1 = 0.05, K2 = -0.02, K3 = 0.01 };
        string file = TempFile(".xml"), saved = TempFile(".xml");
        ms.SaveMetashapeXML(file);
        OiParam oi = OiParam.FromPhotoscan(file);
        ms.GetSampledCoordinates(600, 300, out float u, out float v);
        PointFloat2D undistorted = oi.RemoveDistortion(u, v);
        // Removing the distortion gives (600, 300) moved by (Cx, Cy) = (3, −2).
        Near(603, undistorted.X, 0.01); Near(298, undistorted.Y, 0.01);

        oi.SaveMetashapeXml(saved);
        MetashapeOiParam back = MetashapeOiParam.Parse(saved);
        // The coefficients survive the conversion to millimetres and back to within 1e-7.
        Near(0.05, back.K1, 1e-7); Near(-0.02, back.K2, 1e-7); Near(0.01, back.K3, 1e-7);
        Assert.Equal(oi, OiParam.FromPhotoscan(saved));
        // Saving and reading under a decimal-comma culture must give the same values.
        InCommaCulture(() =>
        {
            oi.SaveMetashapeXml(saved);
            Near(0.05, MetashapeOiParam.Parse(saved).K1, 1e-7);
            Assert.Equal(oi, OiParam.FromPhotoscan(saved));
        });
    }

    [Fact]
    public void MetashapeCalibrationKeepsK4()
    {
        string file = TempFile(".xml"), saved = TempFile(".xml");
        File.WriteAllText(file, "<calibration><width>100</width><height>80</height><f>90</f><cx>0</cx><cy>0</cy><b1>0</b1><b2>0</b2>"
            + "<k1>0</k1><k2>0</k2><k3>0</k3><k4>0.25</k4><p1>0</p1><p2>0</p2></calibration>");
        MetashapeOiParam ms = MetashapeOiParam.Parse(file);
        Assert.Equal(0.25, ms.K4);
        ms.SaveMetashapeXML(saved);
        Assert.Equal(0.25, MetashapeOiParam.Parse(saved).K4);
    }

    [Fact]
    public void DownwardNormalsGiveTheDipDirectionOfTheirPlane()
    {
        // s and c are the sine and cosine of 30°.
        double s = Math.Sin(Math.PI / 6), c = Math.Cos(Math.PI / 6);
        foreach (double dir in new[] { 0.0, 120, 240 })
        {
            double a = dir * Math.PI / 180;
            // The normal points down and its horizontal part is negated, yet the expected dip is
            // 30° and the dip direction is dir, as for the upward normal of the same plane.
            var down = new Versor3D(-s * Math.Cos(a), -s * Math.Sin(a), -c);
            Near(30, down.Dip(), 1e-9);
            Near(dir, down.DipDirection(), 1e-9);
        }
    }

    [Fact]
    public void CancelledLoadKeepsTheShownExteriorOrientation()
    {
        var cnt = new OeParamCnt();
        using (Form form = Host(cnt))
        {
            cnt.Parameters = Oe(1, 2, 3, 0, 0, 30);
            Run(() => { FileDialog(null, null); Click(cnt, "LoadTextButton"); });
            SameOe(Oe(1, 2, 3, 0, 0, 30), cnt.Parameters, 1e-9);
            // The text box still shows the X shown before the cancelled load.
            Assert.Equal("1", Find<MaskedTextBox>(cnt, "XTextBox").Text);
        }
    }

    [Fact]
    public void HomographyNeedsFourMatchingPoints()
    {
        var pts = new[] { new PointD2D(0, 0), new PointD2D(1, 0), new PointD2D(0, 1) };
        Assert.Throws<ArgumentException>(() => Homography2D.Estimate(pts, pts));
        // Four points against three must also be refused.
        Assert.Throws<ArgumentException>(() => Homography2D.Estimate(pts.Append(new PointD2D(1, 1)).ToArray(), pts));
    }

    [Fact]
    public void MenusEnableSaveOnlyWithParametersAndKeepThemWhenLoadIsCancelled()
    {
        var oiMenu = new OiParamContextMenu();
        var oeMenu = new OeParamContextMenu();
        var strip = new MenuStrip();
        strip.Items.AddRange(new ToolStripItem[] { oiMenu, oeMenu });
        int events = 0;
        oiMenu.OnParameterChanged += o => events++;
        oeMenu.OnParameterChanged += o => events++;
        using (Form form = Host(strip))
        {
            oiMenu.ShowDropDown();
            // Save is disabled while the menu has no parameters.
            Assert.False(Item(oiMenu, "Save").Enabled);
            oiMenu.HideDropDown();
            oiMenu.Parameters = Oi();
            oiMenu.ShowDropDown();
            Assert.True(Item(oiMenu, "Save").Enabled && Item(oiMenu, "Reset").Enabled);
            oiMenu.HideDropDown();
            oeMenu.ShowDropDown();
            // Reset is disabled while the exterior menu has no parameters.
            Assert.False(Item(oeMenu, "Reset").Enabled);
            oeMenu.HideDropDown();

            OeParam oe = Oe(1, 2, 3, 0, 0, 0);
            oeMenu.Parameters = oe;
            Run(() => { FileDialog(null, null); Item(oiMenu, "Load").PerformClick(); });
            Run(() => { FileDialog(null, null); Item(oeMenu, "Load").PerformClick(); });
            Assert.Equal(10, oiMenu.Parameters.Focal);
            Assert.Same(oe, oeMenu.Parameters);
            // Cancelled loads keep both values and raise no event.
            Assert.Equal(0, events);

            Run(() =>
            {
                // A focal length of "x" keeps the dialog open after OK; Cancel then closes it.
                WhenShown<OiDialog>(d => { Find<TextBox>(d, "FocalTextBox").Text = "x"; Click(d, "OkButton"); Assert.True(d.Visible); Click(d, "CancelButton"); });
                Item(oiMenu, "Parameters").PerformClick();
            });
            Assert.Equal(10, oiMenu.Parameters.Focal);
            // After the cancel the focal length is still 10 and no event was raised.
            Assert.Equal(0, events);
        }
    }
    #endregion
}
