/*
 * Checks the Geometry point types, their file formats, the data template collections and the
 * Windows Forms dialogs that edit or load points. WhenShown arms one shared Timer that polls the
 * open forms for the newest visible modal form of a type and runs a callback on it while the
 * tested call is blocked in that dialog. The first exception from a callback is kept in the shared
 * failure field, and Rethrow must run after the blocking call returns so that it fails the test.
 * Only one handler can be armed at a time, so a dialog opened from inside another is handled by
 * arming a second handler inside the first callback. Forms shown without a modal loop go through
 * Shown, which pumps messages once before their controls are used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Geometry;
using Geometry.Forms;
using Tables.Models;
using Xunit;

public class GeometryPointsTests
{
    /// <summary>
    /// A fresh GUID comes first and the name is appended unchanged, so passing ".gpd" gives a
    /// unique path that ends in that extension; the loaders and savers below choose their format by
    /// extension.
    /// </summary>
    static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

    static string TextFile(string ext, params string[] lines)
    {
        string f = TempFile(ext);
        File.WriteAllLines(f, lines);
        return f;
    }

    /// <summary>
    /// Searching all descendants and calling Single means a control that is missing or whose name
    /// appears twice fails the test at once instead of acting on the wrong control.
    /// </summary>
    static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true).Single();

    static void Click(Control c, string name) => Find<Button>(c, name).PerformClick();

    /// <summary>
    /// Holds the first exception thrown by a dialog callback until Rethrow reads it; it is static
    /// because the callback runs from a timer tick, outside the test method's call stack.
    /// </summary>
    static Exception failure;
    /// <summary>
    /// The one armed timer, kept so that the next WhenShown can stop a handler whose dialog never
    /// appeared.
    /// </summary>
    static Timer pending;

    /// <summary>Runs act on the newest visible modal form of type T once its loop runs; a failure cancels the form.</summary>
    static void WhenShown<T>(Action<T> act) where T : Form
    {
        // Clears any failure left behind by an earlier handler so Rethrow reports only this
        // dialog.
        failure = null;
        pending?.Stop();
        // A Forms timer ticks only while a message loop runs, which here is the loop of the modal
        // dialog opened by the code under test, so polling every 50 ms finds the dialog while the
        // test is still waiting on that call.
        var timer = pending = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // LastOrDefault takes the form opened last, so when a list form is open with a message
            // box on top, the box is answered; the Modal filter keeps forms opened with Show from
            // matching when T is plain Form.
            T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && f.Modal);
            // The dialog has not appeared yet, so the timer keeps ticking.
            if (form == null) return;
            // The timer stops before the callback runs, so a callback that blocks in a nested
            // dialog cannot be re-entered by further ticks.
            timer.Stop();
            // On a failure the first exception is kept and DialogResult is set to Cancel, which
            // closes the modal form so the blocked call returns and Rethrow can report the error
            // instead of the run hanging.
            try { act(form); }
            catch (Exception ex) { failure = failure ?? ex; form.DialogResult = DialogResult.Cancel; }
        };
        timer.Start();
    }

    /// <summary>Answers the next file dialog with the given path.</summary>
    static void SaveAs(string path) => WhenShown<Form>(f =>
    {
        // The save dialog is found by its layout: the first drop-down combo box, whose editable
        // text is the file name, and the button labelled Save.
        f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
        f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
    });

    static void Rethrow()
    {
        // The dialog's exception becomes the inner exception; when every callback succeeded this
        // does nothing.
        if (failure != null) throw new Exception("in the dialog", failure);
    }

    static T Shown<T>(T form) where T : Form
    {
        // DoEvents runs the queued messages so the form's load handling has finished before the
        // test reads or writes its controls.
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// Point lists and their previews all keep their grid in a Table named table1.
    /// </summary>
    static Table TableOf(Form f) => Find<Table>(f, "table1");

    /// <summary>Moves the named columns into the current list of the template dialog's picker.</summary>
    static void PickColumns(Form dlg, params string[] columns)
    {
        var available = Find<ListBox>(dlg, "availableItemsListBox");
        foreach (string c in columns)
        {
            // A column name that is not in the list gives IndexOf -1, which clears the list box
            // selection before addButton is clicked.
            available.SelectedIndex = available.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(c);
            Click(dlg, "addButton");
        }
    }

    /// <summary>A collection of the first template and one with the given columns, the first selected.</summary>
    static DataTemplateCollection Templates<T>(DataTemplate first, params string[] columns) where T : DataTemplate, new()
    {
        // The first template sits at index 0 and the built one at index 1, which the load dialog
        // tests pick in TemplateComboBox; its name is the columns joined by commas, so ("X", "Y")
        // gives "X,Y".
        var templates = new DataTemplateCollection(first);
        var t = new T { Name = string.Join(",", columns) };
        t.SetActiveElements(columns);
        templates.Add(t);
        return templates;
    }

    static DataTemplateCollection GroundTemplates(params string[] columns) =>
        Templates<GroundPointDataTemplate>(GroundPointDataTemplate.DefaultTemplate(), columns);

    /// <summary>Shows a point list as an MDI child, edits one cell, applies and checks that the child closed.</summary>
    static void ApplyInMdiChild(Func<Form, Form> open, int row, int cell, string text)
    {
        using var parent = Shown(new Form { IsMdiContainer = true });
        // The parent is passed to the factory so that the point list can open as its MDI child.
        Form child = Shown(open(parent));
        TableOf(child).RowModel.Rows[row].Cells[cell].Text = text;
        Click(child, "Apply");
        // DoEvents lets the close take effect; a closed MDI child may be either disposed or only
        // hidden, so both are accepted.
        Application.DoEvents();
        Assert.True(child.IsDisposed || !child.Visible);
    }

    /// <summary>Types text that is not a number into a point list's coordinate cell: Apply and sorting each answer a message box, the text stays and the list stays open.</summary>
    static void ApplyAndSortKeepABadCoordinate(Form list, Action sortByName, int row, int cell, string text)
    {
        TableOf(list).RowModel.Rows[row].Cells[cell].Text = text;
        // Each handler answers one message box and must be armed before the call, because Apply
        // and the sort each block while their box is open; Rethrow after each call reports a box
        // that was not answered.
        WhenShown<Form>(box => box.DialogResult = DialogResult.OK);
        Click(list, "Apply");
        Rethrow();
        WhenShown<Form>(box => box.DialogResult = DialogResult.OK);
        sortByName();
        Rethrow();
        // The typed text is still in the same cell after both message boxes, and the list did not
        // end with OK.
        Assert.Equal(text, TableOf(list).RowModel.Rows[row].Cells[cell].Text);
        Assert.NotEqual(DialogResult.OK, list.DialogResult);
    }

    /// <summary>Runs load under a culture whose decimal separator is a comma.</summary>
    static T WithCommaDecimals<T>(Func<T> load)
    {
        // The culture is restored in finally even if load throws, so a parse under Italian
        // settings cannot leak into later tests.
        var culture = CultureInfo.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        try { return load(); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
    }

    /// <summary>
    /// Pixels 1000 by 800 on a sensor 5 by 4 give 0.005 per pixel on both axes, with the principal
    /// point at the sensor centre; the frame asserts below follow from these values.
    /// </summary>
    static OiParam Camera() => new OiParam { W = 1000, H = 800, SensorWidth = 5, SensorHeight = 4, PPx = 2.5, PPy = 2.0, Focal = 10 };

    // ---- what the part does ----

    [Fact]
    public void GroundPointArithmeticAndNormalisation()
    {
        var a = new GroundPoint(1, 2, 3);
        var b = new GroundPoint(4, 6, 3);
        // With a = (1,2,3) and b = (4,6,3), the sum is (5,8,6), the difference (-3,-4,0), and the
        // distance is 5 from the 3-4-5 triangle.
        Assert.Equal(new[] { 5.0, 8, 6 }, (a + b).Point);
        Assert.Equal(new[] { -3.0, -4, 0 }, (a - b).Point);
        Assert.Equal(5, GroundPoint.Distance(a, b), 12);
        Assert.Equal(5, a.DistanceFrom(b), 12);
        Assert.Equal(Math.Sqrt(14), a.DistanceFromOrigin(), 12);
        Assert.Equal(new[] { 2.5, 4, 3 }, GroundPoint.Centroid(new[] { a, b }).Point);
        Assert.Equal(new[] { 2.0, 3, 4 }, a.GetTranslated(1, 1, 1).Point);
        // The fourth constructor argument divides the coordinates, so (2,4,6) with 2.0 lands on
        // (1,2,3), the same point as a.
        Assert.True(a.Coincide(new GroundPoint(2, 4, 6, 2.0)));
        Assert.Equal(new[] { 1.0, 2, 3 }, (double[])(Algebra.Matrix)a);
        Assert.Equal(2f, ((PointFloat3D)a).Y);

        var r = GroundPoint.Rotate(new GroundPoint(1, 0, 0), new Rotation3D(0, 0, Math.PI / 2, Common.AngleUnit.Radians));
        // A quarter turn about the third axis moves (1,0,0) onto the y axis; only the size of y is
        // checked, not its sign.
        Assert.Equal(1, Math.Abs(r.Y), 9);
        Assert.Equal(0, r.X, 9);

        var pts = new[] { new GroundPoint(10, 0, 0), new GroundPoint(12, 2, 0), new GroundPoint(14, 0, 2), new GroundPoint(12, 6, 2) };
        // The four points have centroid (12,2,1); after normalising, the centroid is expected at
        // the origin and the average polar inertia to equal the number of coordinates, 3 here and
        // 2 for the 2D overloads.
        var norm = GroundPoint.NormMatrix(pts).Apply(pts).ToArray();
        Assert.Equal(new[] { 0.0, 0, 0 }, GroundPoint.Centroid(norm).Point.Select(v => Math.Round(v, 6)));
        Assert.Equal(3, GroundPoint.AvgPolarInertia(norm), 5);

        var f3 = pts.Select(p => (PointFloat3D)p).ToArray();
        var n3 = PointFloat3D.NormMatrix(f3).Apply(f3).ToArray();
        Assert.Equal(0, PointFloat3D.Centroid(n3).Norm(), 4);
        Assert.Equal(3, PointFloat3D.AvgPolarInertia(n3), 4);
    }

    [Fact]
    public void PointTypesArithmeticInertiaAndBounds()
    {
        var d = new PointD2D(1, 2);
        Assert.Equal(5, PointD2D.Distance(d, new PointD2D(4, 6)), 12);
        Assert.Equal(new[] { 2.0, 4 }, d.GetTranslated(1, 2).Pt);
        Assert.Equal(new[] { 2.0, 3 }, PointD2D.Centroid(new[] { d, new PointD2D(3, 4) }).Pt);

        var f = new PointF2D(3, 4);
        Assert.Equal(5, f.DistanceFromPoint(new PointF2D(0, 0)), 6);
        // A single point (3,4) gives 9 + 16 = 25, so PolarInertia is measured about the origin,
        // not about the centroid.
        Assert.Equal(25f, PointF2D.PolarInertia(new[] { f }));
        var c2 = PointF2D.Centroid(new[] { f, new PointF2D(1, 0) });
        Assert.Equal(new[] { 2f, 2f }, new[] { c2.X, c2.Y });

        var p = new PointFloat2D(1, 2) + new PointFloat2D(3, 4);
        Assert.Equal(new[] { 4f, 6f }, new[] { p.X, p.Y });
        // (4,6) minus (2,2) is (2,4), times 2 is (4,8), divided by 4 is (1,2).
        p = (p - new PointFloat2D(2, 2)) * 2.0 / 4f;
        Assert.Equal(new[] { 1f, 2f }, new[] { p.X, p.Y });
        var square = new[] { new PointFloat2D(0, 0), new PointFloat2D(2, 0), new PointFloat2D(2, 4), new PointFloat2D(0, 4) };
        // For the 2 by 4 rectangle the centroid is (1,2); ixx sums the squared y offsets, 4 × 2² =
        // 16, iyy sums the squared x offsets, 4 × 1² = 4, and the products cancel to 0.
        PointFloat2D.InertialTensor(square, out PointFloat2D g, out double ixx, out double iyy, out double ixy);
        Assert.Equal(new[] { 1f, 2f }, new[] { g.X, g.Y });
        Assert.Equal(new[] { 16.0, 4, 0 }, new[] { ixx, iyy, ixy });
        PointFloat2D.BoundingBox(square, out float x0, out float y0, out float x1, out float y1);
        Assert.Equal(new[] { 0f, 0, 2, 4 }, new[] { x0, y0, x1, y1 });

        var q = new PointD3D(1, 2, 2);
        Assert.Equal(3, PointD3D.Distance(q, new PointD3D(0, 0, 0)), 12);
        Assert.Equal(new[] { 1.0, 2, 3 }, PointD3D.Centroid(new[] { q, new PointD3D(1, 2, 4) }).Pt);

        // Points of both float and double types are added and subtracted in one expression, and
        // the result keeps the float type.
        var u = new PointFloat3D(1, 2, 3) + new PointFloat3D(1, 1, 1) - new GroundPoint(1, 1, 1);
        Assert.Equal(new[] { 1f, 2f, 3f }, (float[])u);
        Assert.Equal(3, new PointFloat3D(2, 1, 2).DistanceFromPoint(new PointFloat3D(0, 0, 0)), 6);
        var cube = new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(2, 2, 0), new PointFloat3D(2, 0, 2), new PointFloat3D(0, 2, 2) };
        // Each of the four points lies 1 from the centroid (1,1,1) on every axis, so each diagonal
        // term sums two squared offsets over four points, 4 × 2 = 8, while the products cancel in
        // pairs to 0.
        PointFloat3D.InertialTensor(cube, out PointFloat3D c3, out double jxx, out double jyy, out double jzz, out double jxy, out double jxz, out double jyz);
        Assert.Equal(new[] { 1f, 1f, 1f }, (float[])c3);
        Assert.Equal(new[] { 8.0, 8, 8, 0, 0, 0 }, new[] { jxx, jyy, jzz, jxy, jxz, jyz });
        PointFloat3D.BoundingBox(cube, out float a0, out float b0, out float c0, out float a1, out float b1, out float c1);
        Assert.Equal(new[] { 0f, 0, 0, 2, 2, 2 }, new[] { a0, b0, c0, a1, b1, c1 });

        // equal points with other weights hash alike; null checks compare; a move along x alone is announced
        Assert.Contains(new PointD2D(2, 4, 2), new HashSet<PointD2D> { new PointD2D(1, 2) });
        Assert.Contains(new PointD3D(2, 4, 6, 2), new HashSet<PointD3D> { new PointD3D(1, 2, 3) });
        PointF2D none = null;
        // The equality operators accept null on either side, so comparing with null gives true or
        // false rather than an exception.
        Assert.Equal(new[] { true, false, true }, new[] { none == null, f == null, f != null });
        int moves = 0;
        var m2 = new PointFloat2D(1, 1);
        var m3 = new PointFloat3D(1, 1, 1);
        m2.PointChanged += (s, e) => moves++;
        m3.PointChanged += (s, e) => moves++;
        m2.Translate(2f, 0f);
        m3.Translate(0f, 2f, 0f);
        Assert.Equal(2, moves);
    }

    [Fact]
    public void GroundPointFilesRoundTrip()
    {
        var named = new[] { new GroundPoint(1, 2, 3) { Name = "A", Red = 10, Green = 20, Blue = 30 }, new GroundPoint(4, 5, 6) { Name = "B", Red = 255 } };
        string gpd = TempFile(".gpd");
        // SaveGPD keeps names, coordinates and colour; setting only Red on B is enough for HasRGB
        // to be true after loading.
        GroundPoint.SaveGPD(named, gpd);
        var back = GroundPoint.Load(gpd);
        Assert.Equal(new[] { "A", "B" }, back.Select(p => p.Name));
        Assert.Equal(new[] { 4.0, 5, 6 }, back[1].Point);
        Assert.Equal(new byte[] { 10, 20, 30 }, back[0].RGB);
        Assert.True(back[1].HasRGB);

        var grey = new[] { new GroundPoint(1, 1, 1) { Intensity = 77 } };
        GroundPoint.SaveGPD(grey, gpd);
        back = GroundPoint.Load(gpd);
        // A point with intensity but no name reloads with its intensity and a null Name.
        Assert.Equal(77, back[0].Intensity);
        Assert.Null(back[0].Name);
        // A named point followed by an unnamed one in the same file still reloads the second
        // point's coordinates.
        GroundPoint.SaveGPD(new[] { named[0], new GroundPoint(7, 8, 9) }, gpd);
        Assert.Equal(9, GroundPoint.Load(gpd)[1].Z);

        // Spaces and semicolons both work as separators, six values add a colour, and a line that
        // does not parse is skipped, so three lines give two points.
        string txt = TextFile(".txt", "1.5 2 3", "4;5;6;200;100;50", "bad line");
        var text = GroundPoint.LoadFromText(txt);
        Assert.Equal(2, text.Length);
        Assert.Equal(new[] { 1.5, 2, 3 }, text[0].Point);
        Assert.True(text[1].HasRGB);
        Assert.Equal(new byte[] { 200, 100, 50 }, text[1].RGB);
    }

    [Fact]
    public void GroundPointsFromDelimitedTextThroughDialog()
    {
        // The lines mix semicolons with spaces after them, commas, a leading # on the name and a
        // blank line; a name of P2 is expected, so the # is dropped.
        string txt = TextFile(".txt", "name;x;y;z;r;g;b", "P1; 1.5; 2; 3; 10; 20; 30", "#P2,4,5,6,40,50,60", "   ");
        WhenShown<LoadDataDialog>(dlg =>
        {
            // Index 1 is the Name,X,Y,Z,R,G,B template built by GroundTemplates, and one header
            // line skips the column titles.
            Find<ComboBox>(dlg, "TemplateComboBox").SelectedIndex = 1;
            Find<NumericUpDown>(dlg, "headerLinesNumeric").Value = 1;
            Click(dlg, "Okay");
        });
        var pts = WithCommaDecimals(() => GroundPoint.Load(txt, GroundTemplates("Name", "X", "Y", "Z", "R", "G", "B")));
        Rethrow();
        Assert.Equal(new[] { "P1", "P2" }, pts.Select(p => p.Name));
        // 1.5 is read as one and a half under a culture whose decimal separator is a comma, so the
        // text loader does not depend on the current culture.
        Assert.Equal(1.5, pts[0].X);
        Assert.Equal(new[] { 4.0, 5, 6 }, pts[1].Point);
        Assert.Equal(new byte[] { 40, 50, 60 }, pts[1].RGB);
        Assert.True(pts[0].HasRGB);
    }

    [Fact]
    public void ImagePointFrameDistortionAndConversions()
    {
        OiParam oi = Camera();
        var pt = new ImPoint(1000, 200, oi);
        // The asserts fit xFrame = X × 0.005 − 2.5 and yFrame = 2.0 − Y × 0.005: X 1000 gives 2.5,
        // Y 200 gives 1.0, and setting yFrame to 0.5 moves Y to 300.
        Assert.Equal(2.5f, pt.xFrame, 5);
        Assert.Equal(1.0f, pt.yFrame, 5);
        // The third frame coordinate is minus the focal length, −10.
        Assert.Equal(new[] { 2.5, 1.0, -10 }, ((double[])pt.FrameCoords).Select(v => Math.Round(v, 5)));
        pt.yFrame = 0.5f;
        Assert.Equal(300f, pt.Y, 3);

        // With all distortion coefficients zero, ElDist returns the pixel unchanged.
        Assert.Equal(new[] { 700.0, 200 }, ImPoint.ElDist(new double[] { 700, 200 }, oi).Select(v => Math.Round(v, 6)));
        oi.K1 = 0.01;
        oi.P1 = 0.001;
        ImPoint byPoint = ImPoint.ElDist(new ImPoint(700, 200), oi);
        double[] byArray = ImPoint.ElDist(new double[] { 700, 200 }, oi);
        PointFloat2D byFloat = ImPoint.RemoveDistortion(new PointFloat2D(700, 200), oi);
        // Once K1 and P1 are set the point moves, and the ImPoint, array and PointFloat2D
        // overloads agree to two decimals.
        Assert.NotEqual(700f, byPoint.X);
        Assert.Equal(byPoint.X, byArray[0], 2);
        Assert.Equal(byPoint.Y, byArray[1], 2);
        Assert.Equal(byPoint.Y, byFloat.Y, 2);

        var pts = new[] { new ImPoint(1, 2), new ImPoint(3.7, 6) };
        // The coordinates are floats, so 3.7 comes back as the float value widened to double;
        // ArrayToPoint truncates it to 3; the centroid is ((1 + 3.7)/2, (2 + 6)/2) = (2.35, 4).
        Assert.Equal(new double[,] { { 1, 2 }, { 3.7f, 6 } }, ImPoint.ArrayToDouble(pts));
        Assert.Equal(new[] { new Point(1, 2), new Point(3, 6) }, ImPoint.ArrayToPoint(pts));
        Assert.Equal(new[] { 2.35, 4 }, ImPoint.GetCentroid(pts).Pt.Select(v => Math.Round(v, 5)));
        Assert.Equal(new[] { 1.0, 2 }, (double[])pts[0]);
    }

    [Fact]
    public void ImagePointFilesAndTextThroughDialog()
    {
        var pts = new[] { new ImPoint(1, 2) { Name = "a", Red = 9 }, new ImPoint(3, 4) { Name = "b" } };
        string ipd = TempFile(".ipd");
        ImPoint.SaveIPD(pts, ipd);
        var back = ImPoint.Load(ipd);
        Assert.Equal(new[] { "a", "b" }, back.Select(p => p.Name));
        Assert.Equal(new[] { 3f, 4f }, new[] { back[1].X, back[1].Y });
        // Only Red was set on the first point, so the other channels read back as 0.
        Assert.Equal(new byte[] { 9, 0, 0 }, back[0].RGB);
        ImPoint.SaveIPD(new[] { pts[0], new ImPoint(5, 6) }, ipd);
        Assert.Equal(6f, ImPoint.Load(ipd)[1].Y);
        // Save with a .ipd path writes the same format that Load reads back.
        ImPoint.Save(pts, ipd);
        Assert.Equal("b", ImPoint.Load(ipd)[1].Name);

        var templates = Templates<ImagePointDataTemplate>(new ImagePointDataTemplate(), "Name", "X", "Y");
        templates.SelectedIndex = 1;
        // The second data line has a leading % and tab separators; it is expected to load as p2 at
        // (30, 40).
        string txt = TextFile(".txt", "Name X Y", "p1 10.5 20", "%p2\t30\t40");
        WhenShown<LoadDataDialog>(dlg =>
        {
            Find<NumericUpDown>(dlg, "headerLinesNumeric").Value = 1;
            Click(dlg, "Okay");
        });
        var text = WithCommaDecimals(() => ImPoint.Load(txt, templates));
        Rethrow();
        Assert.Equal(new[] { "p1", "p2" }, text.Select(p => p.Name));
        Assert.Equal(10.5f, text[0].X);
        Assert.Equal(new[] { 30f, 40f }, new[] { text[1].X, text[1].Y });

        // Without a template collection the loader still opens the load dialog, and accepting its
        // defaults reads two columns as X and Y.
        WhenShown<LoadDataDialog>(dlg => Click(dlg, "Okay"));
        var plain = ImPoint.Load(TextFile(".txt", "5 6", "7 8"));
        Rethrow();
        Assert.Equal(new[] { 7f, 8f }, new[] { plain[1].X, plain[1].Y });
    }

    [Fact]
    public void ImagePointListEditsBoundsAndSaves()
    {
        var list = new ImPointList();
        list.Add(new ImPoint(2, 2));
        list.Insert(0, new ImPoint(0, 1));
        list.AddRange(new[] { new ImPoint(5, 3), new ImPoint(1, 8) });
        // For (0,1), (2,2), (5,3) and (1,8) the bounds run from x 0 to 5 and from y 1 to 8, giving
        // sizes 5 and 7.
        Assert.Equal(new[] { 0.0, 1, 5, 7 }, new[] { list.BoundingSquare.Left, list.BoundingSquare.Top, list.BoundingSquare.SizeX, list.BoundingSquare.SizeY });
        list.RemoveAt(3);
        // Removing (1,8) leaves y from 1 to 3, so SizeY shrinks to 2.
        Assert.Equal(2, list.BoundingSquare.SizeY, 9);
        list.Add(new ImPoint(9, 9));
        // With (0,1), (2,2), (5,3), (9,9) in the list, indices 1 and 3 remove (2,2) and (9,9);
        // both indices refer to positions before any removal, so 0 and 5 remain.
        list.RemoveAt(new[] { 1, 3 });
        Assert.Equal(new[] { 0f, 5f }, list.Select(p => p.X));

        string ipd = TempFile(".ipd"), txt = TempFile(".txt");
        list.Save(ipd);
        list.Save(txt);
        Assert.Equal(new[] { 5f, 3f }, new[] { ImPoint.Load(ipd)[1].X, ImPoint.Load(ipd)[1].Y });
        // The text export writes one line per point, two here.
        Assert.Equal(2, File.ReadAllLines(txt).Length);

        // a replaced point moves the bounds; an unknown extension is refused; the same for a point cloud
        list[0] = new ImPoint(-4, 3);
        // With (-4,3) and (5,3) left, the bounds start at −4 and span 9.
        Assert.Equal(new[] { -4.0, 9 }, new[] { list.BoundingSquare.Left, list.BoundingSquare.SizeX });
        list.RemoveRange(0, 1);
        Assert.Equal(5.0, list.BoundingSquare.Left);
        Assert.Throws<FormatException>(() => list.Save(TempFile(".xyz")));
        var cloud = new PointCloud(new[] { new GroundPoint(0, 0, 0), new GroundPoint(1, 1, 1) });
        cloud[0] = new GroundPoint(0, 0, -3);
        // The replaced point at z −3 and the point at z 1 give a z size of 4.
        Assert.Equal(4, cloud.BoundingBox.SizeZ);
        Assert.Throws<FormatException>(() => cloud.Save(TempFile(".xyz")));
        // removing a point that is not there says so
        Assert.False(list.Remove(new ImPoint(-7, -7)));
        Assert.False(cloud.Remove(new GroundPoint(7, 7, 7)));
        Assert.True(cloud.Remove(cloud[1]));
    }

    [Fact]
    public void DataTemplatesAndTemplateFilesRoundTrip()
    {
        var t = new GroundPointDataTemplate();
        t.SetActiveElements(new[] { "Z", "Nothing", "X" });
        // A name that is not one of the template's elements is dropped without an error.
        Assert.Equal(new[] { "Z", "X" }, t.GetActiveStringsAsArray());
        t.SetActiveElements(new[] { "Z", "Name", "X" });
        Assert.Equal(3, t.NumberActiveElements);
        // The indices show the element order Name, X, Y, Z: Z is 3, Name 0 and X 1.
        Assert.Equal(new[] { 3, 0, 1 }, t.ActiveElementsIndices);
        Assert.Equal(new[] { "Z", "Name", "X" }, t.GetActiveStringsAsArray());

        var templates = new DataTemplateCollection(new GroundPointDataTemplate());
        t.Name = "ZNX";
        templates.Add(t);
        templates.SelectedIndex = 1;
        string tdf = TempFile(".tdf");
        // The handler must be armed first, because Save opens the save dialog and blocks until it
        // closes.
        SaveAs(tdf);
        templates.Save();
        Rethrow();

        // Loading the file restores the template names, which template was selected and the
        // element type given by the first argument.
        var back = new DataTemplateCollection(new GroundPointDataTemplate(), tdf);
        Assert.Equal(new[] { "Default", "ZNX" }, back.Select(x => x.Name));
        Assert.Equal("ZNX", back.SelectedTemplate.Name);
        Assert.Equal(new[] { "Z", "Name", "X" }, back.SelectedTemplate.GetActiveStringsAsArray());
        Assert.IsType<GroundPointDataTemplate>(back[1]);

        DataTemplate ground = GroundPointDataTemplate.DefaultTemplate().Clone(), image = ImagePointDataTemplate.DefaultTemplate().Clone();
        // The default templates are named after their columns.
        Assert.Equal(new[] { "X,Y,Z", "X,Y" }, new[] { ground.Name, image.Name });
        Assert.Equal(new[] { "X", "Y", "Z" }, ground.GetActiveStringsAsArray());
        Assert.Equal(new[] { "X", "Y" }, image.GetActiveStringsAsArray());
    }

    [Fact]
    public void TemplateDialogAddsSelectsAndDeletes()
    {
        using var dlg = Shown(new DataTemplateDialog(new GroundPointDataTemplate()));
        PickColumns(dlg, "X", "Y", "Z");
        // Surrounding spaces are expected to be trimmed from the name, giving XYZ.
        Find<TextBox>(dlg, "templateNameBox").Text = " XYZ ";
        Click(dlg, "AddTemplate");
        Find<TextBox>(dlg, "templateNameBox").Text = "";
        // The name is left empty and the picker still holds X, Y and Z, so the second template
        // gets the name X,Y,Z,Luminance made from all four columns.
        PickColumns(dlg, "Luminance");
        Click(dlg, "AddTemplate");
        var box = Find<ComboBox>(dlg, "templateCollectionBox");
        Assert.Equal(new[] { "Default", "XYZ", "X,Y,Z,Luminance" }, box.Items.Cast<string>());
        // Default is deleted, which makes XYZ the first entry, and selecting index 0 then makes it
        // the template returned.
        box.SelectedIndex = 0;
        Click(dlg, "DeleteTemplate");
        box.SelectedIndex = 0;
        Click(dlg, "OK");

        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        var result = dlg.DataTemplateCollection;
        Assert.Equal(new[] { "XYZ", "X,Y,Z,Luminance" }, result.Select(t => t.Name));
        Assert.Equal(new[] { "X", "Y", "Z" }, result.SelectedTemplate.GetActiveStringsAsArray());
        Assert.IsType<GroundPointDataTemplate>(result[1]);
    }

    [Fact]
    public void LoadPreviewFollowsSeparatorsHeaderAndEditedTemplate()
    {
        string txt = TextFile(".txt", "x|y|z", "1|2|3", "4|5|6");
        var rows = new List<int>();
        WhenShown<LoadDataDialog>(dlg =>
        {
            var preview = Find<Table>(dlg, "PreviewTable");
            // Row counts are recorded at each step and checked after the dialog closes, where an
            // assertion failure cannot leave the dialog open.
            rows.Add(preview.RowModel.Rows.Count);
            Find<CheckBox>(dlg, "OtherCheckBox").Checked = true;
            Find<TextBox>(dlg, "SepCharTextBox").Text = "|";
            rows.Add(preview.RowModel.Rows.Count);
            Find<NumericUpDown>(dlg, "headerLinesNumeric").Value = 1;
            rows.Add(preview.RowModel.Rows.Count);
            // Armed inside this callback because EditTemplates opens its own modal dialog and
            // blocks this callback until that dialog closes.
            WhenShown<DataTemplateDialog>(tdlg =>
            {
                PickColumns(tdlg, "Z", "X");
                Click(tdlg, "AddTemplate");
                Click(tdlg, "OK");
            });
            Click(dlg, "EditTemplates");
            rows.Add(preview.ColumnModel.Columns.Count);
            Assert.Equal(new[] { "Z", "X" }, dlg.ActiveTags);
            Assert.Contains('|', dlg.DelimiterChar);
            Assert.Equal(1, dlg.HeaderLines);
            Click(dlg, "Okay");
        });
        var pts = GroundPoint.Load(txt, new DataTemplateCollection(GroundPointDataTemplate.DefaultTemplate()));
        Rethrow();
        // The preview has no rows until the pipe separator is set, then 3 rows, then 2 once a
        // header line is skipped; after the Z,X template is chosen it has 2 columns.
        Assert.Equal(new[] { 0, 3, 2, 2 }, rows);
        Assert.Equal(new[] { 2.0, 0, 1 }, pts[0].Point);
        Assert.Equal(2, pts.Length);
    }

    [Fact]
    public void GroundPointListEditsAndReturnsPoints()
    {
        var pts = new[] { new GroundPoint(1, 2, 3) { Name = "a" }, new GroundPoint(4, 5, 6) { Name = "b" }, new GroundPoint(7, 8, 9) { Name = "c" } };
        using var dlg = Shown(new GroundPointList(pts));
        Table table = TableOf(dlg);
        Assert.True(dlg.ShowId);
        Assert.True(Find<CheckBox>(dlg, "ShowColorCheckBox").Checked);
        dlg.ShowId = false;
        Find<CheckBox>(dlg, "ShowColorCheckBox").CheckState = CheckState.Unchecked;
        // Column 1 follows ShowId and column 8 follows the colour check box.
        Assert.False(table.ColumnModel.Columns[1].Visible);
        Assert.False(table.ColumnModel.Columns[8].Visible);

        table.RowModel.Rows[1].Cells[3].Text = "40";
        table.RowModel.Rows[1].Cells[6].Data = 200m;
        table.RowModel.Rows[2].Cells[9].Data = 50m;
        // Setting cell 6 of row 1 to 200 makes the colour cell 10 read (200,127,127).
        Assert.Equal(Color.FromArgb(200, 127, 127), table.RowModel.Rows[1].Cells[10].Data);
        string export = TempFile(".txt");
        SaveAs(export);
        Click(dlg, "ExportButton");
        Rethrow();
        // The export is tab-separated x, y and z, and it already holds the typed 40 before Apply.
        Assert.Equal(new[] { "1\t2\t3", "40\t5\t6", "7\t8\t9" }, File.ReadAllLines(export));
        Click(dlg, "Apply");

        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        var result = dlg.PointArray;
        Assert.Equal(new[] { 1.0, 40, 7 }, result.Select(p => p.X));
        Assert.Equal(new byte[] { 200, 127, 127 }, result[1].RGB);
        Assert.Equal(new byte[] { 50, 50, 50 }, result[2].RGB);
        Assert.Equal("a", result[0].Name);
        // Apply wrote the edit into the caller's array too, not only into PointArray.
        Assert.Equal(40, pts[1].X);

        using var typo = Shown(new GroundPointList(pts));
        ApplyAndSortKeepABadCoordinate(typo, () => typo.SortNameAlphabetical = true, 0, 3, "1.5x");
        TableOf(typo).RowModel.Rows[0].Cells[3].Text = "1.5";
        Click(typo, "Apply");
        Assert.Equal(new[] { 1.5, 40, 7 }, typo.PointArray.Select(p => p.X));

        var cloud = new PointCloud(new[] { new GroundPoint(1, 1, 1), new GroundPoint(2, 2, 2) });
        ApplyInMdiChild(parent => new GroundPointList(cloud, parent), 0, 5, "-1");
        Assert.Equal(-1, cloud[0].Z);
        Assert.Equal(3, cloud.BoundingBox.SizeZ);

        // On opening this list a message box is expected; it is answered No, and Apply afterwards
        // leaves all 65537 points in place.
        var large = new PointCloud(Enumerable.Range(0, 65537).Select(i => new GroundPoint(i, 0, 0)).ToArray());
        WhenShown<Form>(box => box.DialogResult = DialogResult.No);
        using var declined = Shown(new GroundPointList(large));
        Rethrow();
        Click(declined, "Apply");
        Assert.Equal(65537, large.Count);
    }

    [Fact]
    public void ImagePointListEditsAndReturnsPoints()
    {
        var pts = new List<ImPoint> { new ImPoint(1, 2) { Name = "b", Id = -1 }, new ImPoint(3, 4) { Name = "a", Id = -1 } };
        using var dlg = Shown(new ImagePointList(pts));
        Table table = TableOf(dlg);
        Assert.True(dlg.ShowId);
        dlg.SortNameAlphabetical = true;
        // After sorting by name, the row for point a comes first.
        Assert.Equal("a", table.RowModel.Rows[0].Cells[2].Text);
        table.RowModel.Rows[0].Cells[2].Text = "z";
        table.RowModel.Rows[0].Cells[4].Text = "14";
        dlg.ReadOnly = true;
        Assert.False(Find<Button>(dlg, "Apply").Enabled);
        dlg.ReadOnly = false;
        Click(dlg, "Apply");
        // PointArray keeps the given order b then a, so the rename of the sorted first row shows
        // up as the second name, and its Y, 14, in the same place.
        Assert.Equal(new[] { "b", "z" }, dlg.PointArray.Select(p => p.Name));
        Assert.Equal(new[] { 2f, 14f }, dlg.PointArray.Select(p => p.Y));

        using var typo = Shown(new ImagePointList(pts));
        TableOf(typo).RowModel.Rows[0].Cells[2].Text = "c";
        ApplyAndSortKeepABadCoordinate(typo, () => typo.SortNameAlphabetical = true, 1, 3, "");
        // Row 1 still holds point a, the second given, so its X becomes 6, as the expected values
        // 1 and 6 show.
        TableOf(typo).RowModel.Rows[1].Cells[3].Text = "6";
        Click(typo, "Apply");
        Assert.Equal(new[] { "c", "a" }, typo.PointArray.Select(p => p.Name));
        Assert.Equal(new[] { 1f, 6f }, typo.PointArray.Select(p => p.X));

        var array = new[] { new ImPoint(1, 1), new ImPoint(2, 2) };
        ApplyInMdiChild(parent => new ImagePointList(array, parent), 1, 3, "20");
        Assert.Equal(20f, array[1].X);
    }

    [Fact]
    public void MeshDialogReturnsTypeAndCounts()
    {
        using var dlg = Shown(new MeshDialog());
        // A new mesh dialog starts on Quadrilateral; index 0 of its combo box is Triangular.
        Assert.Equal(ElementType.Quadrilateral, dlg.ElementType);
        Find<ComboBox>(dlg, "ElTypeComboBox").SelectedIndex = 0;
        Find<NumericUpDown>(dlg, "XnumericUpDown").Value = 5;
        Find<NumericUpDown>(dlg, "YnumericUpDown").Value = 7;
        Click(dlg, "Okay");
        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        Assert.Equal(new object[] { ElementType.Triangular, 5, 7 }, new object[] { dlg.ElementType, dlg.Xelements, dlg.Yelements });
    }

    // ---- rules and error paths ----

    [Fact]
    public void GroundPointCopiesKeepAttributesAndBadInputThrows()
    {
        var p = new GroundPoint(1, 2, 3) { Name = "P", Id = 7, Red = 1, Green = 2, Blue = 255 };
        // Translated copies and the negated point keep the name, id and colour of the original.
        foreach (var copy in new[] { p.GetTranslated(1, 0, 0), -p })
        {
            Assert.Equal(new object[] { "P", 7, true }, new object[] { copy.Name, copy.Id, copy.HasRGB });
            Assert.Equal(new byte[] { 1, 2, 255 }, copy.RGB);
        }
        Assert.Equal(-2, (-p).Y);
        // The colour 1, 2, 255 is written in hex as #0102FF at the end of the text.
        Assert.EndsWith("RGB: #0102FF", p.ToString());

        var h = new GroundPoint(2, 4, 6, 2.0);
        // With weight 2 the point is (1,2,3), and translating by (1,0,0) gives (2,2,3).
        h.Translate(1, 0, 0);
        Assert.Equal(new[] { 2.0, 2, 3 }, h.Point);

        Assert.Throws<ArgumentException>(() => p.Translate(new double[] { 1, 2 }));
        Assert.Throws<ArgumentException>(() => p.Point = new double[] { 1 });
        Assert.ThrowsAny<Exception>(() => GroundPoint.Translate(p, new double[] { 1 }));
        Assert.ThrowsAny<Exception>(() => new GroundPoint(new Algebra.Matrix(new double[] { 1, 2 })));

        string gpd = TempFile(".gpd");
        GroundPoint.SaveGPD(new GroundPoint[0], gpd);
        // Saving an empty array creates no file.
        Assert.False(File.Exists(gpd));
        var both = new GroundPoint(0, 0, 0) { Intensity = 9, Red = 200 };
        GroundPoint.SaveGPD(new[] { both }, gpd);
        var back = GroundPoint.Load(gpd)[0];
        Assert.Equal(new object[] { true, false }, new object[] { back.HasRGB, back.HasIntensity });
        // A point with intensity 9 and red 200 reloads as colour only, with the channels that were
        // not set reading 9.
        Assert.Equal(new byte[] { 200, 9, 9 }, back.RGB);
    }

    [Fact]
    public void EveryNormMatrixOverloadCentresAndScales()
    {
        var raw = new double[,] { { 10, 0 }, { 12, 2 }, { 14, 0 }, { 12, 6 } };
        var n1 = PointD2D.NormMatrix(raw).Apply(raw);
        var f = new float[,] { { 10, 0 }, { 12, 2 }, { 14, 0 }, { 12, 6 } };
        // The matrix is built from floats but applied to the double array; every overload is
        // expected to give column sums of 0 and an average polar inertia of 2.
        var n2 = PointF2D.NormMatrix(f).Apply(raw);
        var pf = Enumerable.Range(0, 4).Select(i => new PointF2D(f[i, 0], f[i, 1])).ToArray();
        var n3 = PointF2D.NormMatrix(pf).Apply(pf);
        var pl = pf.Select(q => new PointFloat2D(q.X, q.Y)).ToArray();
        var n4 = PointFloat2D.NormMatrix(pl).Apply(pl);
        var pd = pf.Select(q => new PointD2D(q.X, q.Y)).ToArray();
        var n5 = PointD2D.NormMatrix(pd).Apply(pd);
        foreach (double[,] n in new[] { n1, n2, PointF2D.ToDouble(n3), PointFloat2D.ToDouble(n4), PointD2D.ToDouble(n5) })
        {
            Assert.Equal(0, Enumerable.Range(0, 4).Sum(i => n[i, 0]), 4);
            Assert.Equal(0, Enumerable.Range(0, 4).Sum(i => n[i, 1]), 4);
            Assert.Equal(2, PointD2D.AvgPolarInertia(n), 4);
        }
    }

    [Fact]
    public void TextLoadingDefaultsCancelAndColours()
    {
        string xyz = TextFile(".txt", "1 2 3", "4 5 6");
        WhenShown<LoadDataDialog>(dlg => Click(dlg, "Okay"));
        var pts = GroundPoint.Load(xyz);
        Rethrow();
        Assert.Equal(new[] { 4.0, 5, 6 }, pts[1].Point);
        WhenShown<LoadDataDialog>(dlg => Click(dlg, "Okay"));
        // PointCloud.Load also opens the load dialog for a text file.
        Assert.Equal(2, PointCloud.Load(xyz).Count);
        Rethrow();

        // Cancelling the load dialog makes Load return null.
        WhenShown<LoadDataDialog>(dlg => Click(dlg, "Cancel"));
        Assert.Null(GroundPoint.Load(xyz, GroundTemplates("X", "Y")));
        var stuck = DialogResult.None;
        WhenShown<LoadDataDialog>(dlg =>
        {
            Find<ComboBox>(dlg, "TemplateComboBox").SelectedIndex = 1;
            Click(dlg, "Okay");
            // Okay with the Name,X,Y,R template leaves DialogResult at None, so the dialog stays
            // open and Cancel then closes it.
            stuck = dlg.DialogResult;
            Click(dlg, "Cancel");
        });
        Assert.Null(ImPoint.Load(xyz, Templates<ImagePointDataTemplate>(ImagePointDataTemplate.DefaultTemplate(), "Name", "X", "Y", "R")));
        Rethrow();
        Assert.Equal(DialogResult.None, stuck);

        WhenShown<LoadDataDialog>(dlg =>
        {
            Find<ComboBox>(dlg, "TemplateComboBox").SelectedIndex = 1;
            Click(dlg, "Okay");
        });
        // A Luminance column is loaded as the point's intensity.
        var grey = GroundPoint.Load(TextFile(".txt", "1 2 3 90"), GroundTemplates("X", "Y", "Z", "Luminance"));
        Rethrow();
        Assert.True(grey[0].HasIntensity);
        Assert.Equal(90, grey[0].Intensity);

        var templates = Templates<ImagePointDataTemplate>(new ImagePointDataTemplate(), "X", "Y", "R", "G", "B");
        templates.SelectedIndex = 1;
        WhenShown<LoadDataDialog>(dlg => Click(dlg, "Okay"));
        var coloured = ImPoint.Load(TextFile(".txt", "1 2 30 40 50"), templates);
        Rethrow();
        string ipd = TempFile(".ipd");
        ImPoint.SaveIPD(coloured, ipd);
        Assert.Equal(new byte[] { 30, 40, 50 }, ImPoint.Load(ipd)[0].RGB);

        // No handler is armed here, so these calls are expected to return null without opening a
        // modal form.
        Assert.Null(ImPoint.Load(TempFile(".xyz")));
        Assert.Null(ImPoint.Load(TempFile(".dat")));
    }

    [Fact]
    public void ImagePointLoadOfMissingTextFileGivesNull()
    {
        // A message box is expected for the missing file; it is answered Cancel and Load returns
        // null.
        WhenShown<Form>(box => box.DialogResult = DialogResult.Cancel);
        Assert.Null(ImPoint.Load(TempFile(".txt")));
        Rethrow();
    }

    [Fact]
    public void GroundPointListColourCellKeepsTheTypedColour()
    {
        using var dlg = Shown(new GroundPointList(new[] { new GroundPoint(1, 2, 3) { Intensity = 100 } }));
        // #102030 is 16, 32, 48 in decimal; the typed colour wins over the point's intensity of
        // 100.
        TableOf(dlg).RowModel.Rows[0].Cells[10].Data = ColorTranslator.FromHtml("#102030");
        Click(dlg, "Apply");
        Assert.Equal(new byte[] { 16, 32, 48 }, dlg.PointArray[0].RGB);
    }

    [Fact]
    public void TemplateCollectionsReplaceByNameAndCheckTheirType()
    {
        var templates = GroundTemplates("X", "Y");
        // A template whose name is already present replaces it, so the count stays 2.
        templates.Add(GroundTemplates("X", "Y")[1]);
        Assert.Equal(2, templates.Count);
        // An index past the end is not kept; the selection falls back to 0.
        templates.SelectedIndex = 5;
        Assert.Equal(0, templates.SelectedIndex);

        string tdf = TempFile(".tdf");
        SaveAs(tdf);
        templates.Save();
        Rethrow();
        var other = new DataTemplateCollection(new ImagePointDataTemplate(), tdf);
        // A file of ground templates read with an image template yields an empty collection,
        // without even a default entry.
        Assert.Empty(other);
        using (var empty = new DataTemplateDialog(other))
            Assert.IsType<ImagePointDataTemplate>(empty.DefaultDataTemplate);

        var loaded = new DataTemplateCollection(new GroundPointDataTemplate(), tdf);
        using var dlg = Shown(new DataTemplateDialog(loaded));
        Assert.Equal(new[] { "Default", "X,Y" }, Find<ComboBox>(dlg, "templateCollectionBox").Items.Cast<string>());
        PickColumns(dlg, "B");
        Click(dlg, "AddTemplate");
        // The added template takes the collection's ground type and becomes the selected one at
        // index 2.
        Assert.IsType<GroundPointDataTemplate>(loaded[2]);
        Assert.Equal(2, loaded.SelectedIndex);
    }

    [Fact]
    public void ImagePointRulesAndListBounds()
    {
        var pt = new ImPoint(1, 2, Camera());
        // NCC refuses 1.5 with MethodAccessException.
        Assert.Throws<MethodAccessException>(() => pt.NCC = 1.5);
        Assert.Throws<ArgumentException>(() => new ImPoint(new double[] { 1 }));
        Assert.Same(pt.OI, pt.GetTranslated(1, 1).OI);
        // The point (1,2) sits on the far corner of the 1 by 2 rectangle and counts as inside.
        Assert.True(pt.isInside(new RectangleF(0, 0, 1, 2)));
        // This camera has no sensor size, so setting a frame coordinate throws.
        Assert.Throws<ArgumentException>(() => new ImPoint(1, 2, new OiParam { W = 10, H = 10 }).xFrame = 1);

        var list = new ImPointList(new[] { new ImPoint(0, 0), new ImPoint(4, 4) });
        list.Clear();
        list.Add(new ImPoint(3, 5));
        // After Clear, the bounds come only from the new point: left 3, top 5, size 0.
        Assert.Equal(new[] { 3.0, 5, 0 }, new[] { list.BoundingSquare.Left, list.BoundingSquare.Top, list.BoundingSquare.SizeX });
        list.Add(new ImPoint(1, 1));
        list.Remove(list[1]);
        // Removing the second point shrinks the bounds back to the single point, so SizeY is 0.
        Assert.Equal(0, list.BoundingSquare.SizeY, 9);
    }

    [Fact]
    public void PointListCancelKeepsDataAndSortedEditsHitTheirPoint()
    {
        using var parent = Shown(new Form { IsMdiContainer = true });
        var pts = new[] { new GroundPoint(1, 1, 1) { Name = "b", Id = -1 }, new GroundPoint(2, 2, 2) { Name = "a", Id = -1 } };
        var child = new GroundPointList(pts, parent);
        child.Show();
        TableOf(child).RowModel.Rows[0].Cells[3].Text = "9";
        Click(child, "Cancel");
        Application.DoEvents();
        // Cancel discards the typed 9, so the caller's point keeps X = 1.
        Assert.Equal(1, pts[0].X);
        Assert.True(child.IsDisposed || !child.Visible);

        child = new GroundPointList(pts, parent) { SortNameAlphabetical = true };
        child.Show();
        // Sorted by name, row 0 shows point a, which is pts[1]; after unsorting, the edit is found
        // on row 1 and Apply writes it to that point.
        TableOf(child).RowModel.Rows[0].Cells[3].Text = "9";
        child.SortNameAlphabetical = false;
        Assert.Equal("9", TableOf(child).RowModel.Rows[1].Cells[3].Text);
        Click(child, "Apply");
        Assert.Equal(new[] { 1.0, 9 }, pts.Select(p => p.X));
    }
}
