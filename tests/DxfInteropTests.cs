/*
 * Checks that DxfWriter writes the expected DXF group-code pairs in text and binary form, and that
 * DxfReader reads polylines back as polygons. A text DXF holds a group code on one line and its
 * value on the next. Pairs splits such a file into (code, value) tuples, Entities cuts them into
 * the runs that follow each group-0 marker of a given type, and Values parses one code's numbers
 * from such a run. BinaryPairs decodes the binary form into tuples of the same shape, so one test
 * can compare the two writers pair for pair. Another test switches the thread to a comma-decimal
 * culture and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DxfInterop;
using Geometry;
using Xunit;

public class DxfInteropTests
{
    /// <summary>
    /// The Guid "N" format gives 32 hex digits with no hyphens, so each call names a new file in
    /// the temp folder; the files are not deleted afterwards.
    /// </summary>
    static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dxf");

    /// <summary>The file as (group code, value) pairs.</summary>
    static List<(string Code, string Value)> Pairs(string file)
    {
        string[] lines = File.ReadAllLines(file);
        // Integer division drops a trailing unpaired line. Codes are trimmed because they are
        // written right-aligned, as in "  0". Values are kept as they are, so the leading space in
        // text values such as " P1" can be asserted.
        return Enumerable.Range(0, lines.Length / 2).Select(i => (lines[2 * i].Trim(), lines[2 * i + 1])).ToList();
    }

    /// <summary>The pairs of each entity of type <paramref name="name"/>, up to the next group 0.</summary>
    static List<List<(string Code, string Value)>> Entities(List<(string Code, string Value)> pairs, string name) =>
        pairs.Select((p, i) => (p, i)).Where(x => x.p.Code == "0" && x.p.Value == name)
             .Select(x => pairs.Skip(x.i + 1).TakeWhile(p => p.Code != "0").ToList()).ToList();

    /// <summary>
    /// Returns an empty array when the entity has no pair with that code, and parses with the
    /// current culture.
    /// </summary>
    static double[] Values(List<(string Code, string Value)> entity, string code) =>
        entity.Where(p => p.Code == code).Select(p => double.Parse(p.Value)).ToArray();

    [Fact]
    public void WriteDxf_WritesOneLayerRecordPerLayerAndEachEntitysCoordinates()
    {
        var walls = new DxfLayer("WALLS") { Color = 1 };
        var labels = new DxfLayer("LABELS") { Color = 3 };
        var point = new DxfPoint(new GroundPoint(10.5, 20.25, 3.125)) { Name = "P1", WriteName = true, WriteHeight = true, NameLayer = labels };
        var line2D = new DxfPolyline(new[] { new PointD2D(0, 0), new PointD2D(4, 0), new PointD2D(4, 3) }) { Layer = walls };
        var line3D = new DxfPolyline(new List<DxfPoint> { new DxfPoint(1, 2, 3), new DxfPoint(4, 5, 6) }) { Color = 5 };
        var spline = new DxfSpline(new List<PointD2D> { new PointD2D(0, 1), new PointD2D(2, 3), new PointD2D(5, 4) }) { Layer = walls };
        string file = TempFile();
        // This collection initializer calls Add on the list the writer already holds rather than
        // assigning a new list.
        var writer = new DxfWriter(file) { EntityList = { point, line2D, line3D, spline } };

        writer.WriteDxf();

        var pairs = Pairs(file);
        // Assumes the file holds an even number of lines, so the final pair is the end-of-file
        // marker.
        Assert.Equal(("0", "EOF"), pairs.Last());
        // Tuple equality finds the exact section-name pairs; the tables section must come before
        // the entities.
        int tables = pairs.IndexOf(("2", "TABLES")), entities = pairs.IndexOf(("2", "ENTITIES"));
        Assert.True(tables >= 0 && entities > tables);
        var layers = Entities(pairs, "LAYER");
        // Layer "0" is written besides the two layers in use, because line3D sets no layer. The
        // names are sorted so the order of the records does not matter.
        Assert.Equal(new[] { "0", "LABELS", "WALLS" }, layers.Select(l => l[0].Value).OrderBy(n => n));
        // The value right after the table name is 3, the count of the three layer records.
        Assert.Equal("3", pairs[pairs.IndexOf(("2", "LAYER")) + 1].Value);
        // Group 62 holds the layer colour, so WALLS keeps Color = 1.
        Assert.Equal("1", layers.Single(l => l[0].Value == "WALLS").Single(p => p.Code == "62").Value);

        var pt = Entities(pairs, "POINT").Single();
        // Groups 10, 20 and 30 hold X, Y and Z of the point.
        Assert.Equal(new[] { 10.5, 20.25, 3.125 }, new[] { "10", "20", "30" }.Select(c => Values(pt, c)[0]));
        var texts = Entities(pairs, "TEXT");
        // The name and the height become two TEXT entities, each value starting with a space. The
        // height is formatted with four decimals ("3.1250").
        Assert.Equal(new[] { " P1", " " + 3.125.ToString("F4") }, texts.Select(t => t.Single(p => p.Code == "1").Value));
        // The name text goes on NameLayer LABELS, and the height text falls back to layer "0".
        Assert.Equal(new[] { "LABELS", "0" }, texts.Select(t => t.Single(p => p.Code == "8").Value));

        var vertices = Entities(pairs, "VERTEX");
        // The vertices of both polylines come in entity order: three 2D vertices with Z 0, then
        // the two 3D ones.
        Assert.Equal(new double[] { 0, 4, 4, 1, 4 }, vertices.Select(v => Values(v, "10")[0]));
        Assert.Equal(new double[] { 0, 0, 3, 2, 5 }, vertices.Select(v => Values(v, "20")[0]));
        Assert.Equal(new double[] { 0, 0, 0, 3, 6 }, vertices.Select(v => Values(v, "30")[0]));
        // Group 70 holds the polyline flags: 0 for the 2D polyline and 8, the DXF 3D-polyline
        // flag, for the other.
        Assert.Equal(new[] { "0", "8" }, Entities(pairs, "POLYLINE").Select(p => p.Single(c => c.Code == "70").Value));

        var spl = Entities(pairs, "SPLINE").Single();
        Assert.Equal("WALLS", spl.Single(p => p.Code == "8").Value);
        // Group 74 is the fit-point count. Groups 11, 21 and 31 hold the fit points, with Z 0 for
        // 2D input.
        Assert.Equal(new[] { 3.0 }, Values(spl, "74"));
        Assert.Equal(new double[] { 0, 2, 5 }, Values(spl, "11"));
        Assert.Equal(new double[] { 1, 3, 4 }, Values(spl, "21"));
        Assert.Equal(new double[] { 0, 0, 0 }, Values(spl, "31"));
    }

    [Fact]
    public void WriteAndReadDxf_KeepTheDecimalPointUnderACommaCulture()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        // it-IT formats doubles with a decimal comma, so any culture-bound formatting would show
        // up as commas.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        try
        {
            var entities = new List<IDxfEntity>
            {
                new DxfPoint(10.5, 20.25, 3.125) { Name = "P1", WriteName = true },
                new DxfPolyline(new[] { new PointD2D(0.5, 1.5), new PointD2D(2.25, 1.5), new PointD2D(2.25, 3.75) }),
                new DxfPolyline(new List<DxfPoint> { new DxfPoint(1.5, 2.5, 3.5), new DxfPoint(4.5, 5.5, 6.5), new DxfPoint(4.5, 7.5, 6.5) }),
                new DxfSpline(new[] { new PointD2D(0.5, 1.5), new PointD2D(2.5, 3.5) }),
            };
            string text = TempFile(), binary = TempFile();
            new DxfWriter(text) { EntityList = entities }.WriteDxf();
            new DxfWriter(binary, true) { EntityList = entities }.WriteDxf();

            // Groups 10 to 59 carry real numbers. The is-pattern only binds the parsed code to c.
            var numbers = Pairs(text).Where(p => int.Parse(p.Code) is int c && c >= 10 && c < 60).Select(p => p.Value).ToList();
            Assert.Contains("20.25", numbers);
            Assert.DoesNotContain(numbers, v => v.Contains(","));
            // The binary doubles must equal the text values read with the invariant culture, in
            // the same order. OfType<double> skips the integers and strings.
            Assert.Equal(numbers.Select(v => double.Parse(v, CultureInfo.InvariantCulture)), BinaryPairs(binary).Select(p => p.Value).OfType<double>());
            var polygons = DxfReader.ReadPolygons(text);
            Assert.Equal(new[] { (0.5, 1.5), (2.25, 1.5), (2.25, 3.75) }, polygons[0].Points.Select(p => (p.X, p.Y)));
            Assert.Equal(new[] { (1.5, 2.5), (4.5, 5.5), (4.5, 7.5) }, polygons[1].Points.Select(p => (p.X, p.Y)));
        }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
    }

    /// <summary>A binary DXF file as (group code, value) pairs: one-byte codes, doubles for 10-59, 16-bit integers for 60-79, else strings.</summary>
    static List<(string Code, object Value)> BinaryPairs(string file)
    {
        var pairs = new List<(string Code, object Value)>();
        using (var br = new BinaryReader(File.OpenRead(file)))
        {
            // The sentinel is 22 characters: 18 of text, CR, LF, 0x1A and a zero byte.
            Assert.Equal("AutoCAD Binary DXF\r\n\x1a\0", new string(br.ReadChars(22)));
            while (br.BaseStream.Position < br.BaseStream.Length)
            {
                // Group codes are read as one byte here; the loop stops only at the end of the
                // stream, and a truncated pair throws EndOfStreamException.
                int code = br.ReadByte();
                var bytes = new List<byte>();
                // Only codes outside 10 to 79 are strings, read up to their zero terminator.
                if (code < 10 || code >= 80) for (byte b; (b = br.ReadByte()) != 0;) bytes.Add(b);
                // BinaryReader reads an 8-byte double for codes 10 to 59 and a 2-byte integer for
                // 60 to 79.
                pairs.Add((code.ToString(), code >= 10 && code < 60 ? br.ReadDouble() : code >= 60 && code < 80 ? (object)br.ReadInt16() : Encoding.UTF8.GetString(bytes.ToArray())));
            }
        }
        return pairs;
    }

    [Fact]
    public void WriteBinaryDxf_HoldsTheTextFilesPairs()
    {
        var walls = new DxfLayer("WALLS") { Color = 1 };
        var labels = new DxfLayer("LABELS") { Color = 3 };
        var point = new DxfPoint(10.5, 20.25, 3.125) { Name = "P1", WriteName = true, WriteHeight = true, NameLayer = labels };
        var line3D = new DxfPolyline(new List<DxfPoint> { new DxfPoint(1, 2, 3), new DxfPoint(4, 5, 6) }) { Layer = walls };
        var spline = new DxfSpline(new List<PointD2D> { new PointD2D(0, 1), new PointD2D(2, 3), new PointD2D(5, 4) }) { Layer = walls };
        string text = TempFile(), binary = TempFile();
        // Both writers get the same entity objects and are closed after writing.
        foreach (var writer in new[] { new DxfWriter(text), new DxfWriter(binary, true) })
        {
            writer.EntityList = new List<IDxfEntity> { point, line3D, spline };
            writer.WriteDxf();
            writer.Close();
        }

        // Converts the text values to the types BinaryPairs yields, so each boxed value compares
        // by value. String values stay untrimmed, so the binary strings must carry the same
        // leading spaces.
        var expected = Pairs(text).Select(p => (p.Code, int.Parse(p.Code) is int c && c >= 10 && c < 60 ? double.Parse(p.Value)
            : c >= 60 && c < 80 ? (object)short.Parse(p.Value) : p.Value)).ToList();
        Assert.Equal(expected, BinaryPairs(binary));
    }

    [Fact]
    public void ReadPolygons_ReadsTheWritersFileAndAnR12FileWithHandles()
    {
        string written = TempFile();
        new DxfWriter(written)
        {
            EntityList =
            {
                new DxfPolyline(new[] { new PointD2D(0, 0), new PointD2D(2, 0), new PointD2D(2, 1), new PointD2D(0, 0) }),
                new DxfPolyline(new List<DxfPoint> { new DxfPoint(5, 5, 1), new DxfPoint(6, 5, 2), new DxfPoint(6, 7, 3) })
            }
        }.WriteDxf();
        string r12 = TempFile();
        // A hand-written R12 file in which each entity carries a handle (group 5) and a layer.
        // Group 66 marks that vertices follow, and 70 = 1 marks the polyline closed.
        File.WriteAllLines(r12, new[]
        {
            "  0", "SECTION", "  2", "ENTITIES",
            "  0", "POLYLINE", "  5", "2F", "  8", "PARCELS", " 66", "1", " 10", "0.0", " 20", "0.0", " 30", "0.0", " 70", "1",
            "  0", "VERTEX", "  5", "30", "  8", "PARCELS", " 10", "100.5", " 20", "200.0", " 30", "0.0",
            "  0", "VERTEX", "  5", "31", "  8", "PARCELS", " 10", "110.0", " 20", "200.0", " 30", "0.0",
            "  0", "VERTEX", "  5", "32", "  8", "PARCELS", " 10", "110.0", " 20", "212.25", " 30", "0.0",
            "  0", "SEQEND", "  5", "33", "  8", "PARCELS",
            "  0", "ENDSEC", "  0", "EOF"
        });

        var fromWriter = DxfReader.ReadPolygons(written);
        var fromR12 = DxfReader.ReadPolygons(r12);

        Assert.Equal(2, fromWriter.Count);
        // the repeated closing vertex is dropped
        Assert.Equal(new[] { (0.0, 0.0), (2.0, 0.0), (2.0, 1.0) }, fromWriter[0].Points.Select(p => (p.X, p.Y)));
        Assert.Equal(new[] { (5.0, 5.0), (6.0, 5.0), (6.0, 7.0) }, fromWriter[1].Points.Select(p => (p.X, p.Y)));
        // The reader skips the handle and layer pairs and the SEQEND and returns a single polygon.
        Assert.Equal(new[] { (100.5, 200.0), (110.0, 200.0), (110.0, 212.25) }, fromR12.Single().Points.Select(p => (p.X, p.Y)));
    }
}
