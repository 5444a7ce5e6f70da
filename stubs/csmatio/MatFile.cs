/*
 * Stand-in for the csmatio library (not served by any registry): reads and writes MATLAB Level-5
 * MAT files. A file is a 128-byte header followed by one miMATRIX element per variable; each
 * element is a tag (type, byte count) and its data padded to 8 bytes, or a small element whose
 * tag packs the byte count into its upper 16 bits and holds up to 4 data bytes. MATLAB itself
 * writes each variable zlib-compressed inside a miCOMPRESSED element.
 */
using csmatio.types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace csmatio.io;

internal static class MatTypes
{
    public const int miINT8 = 1, miINT32 = 5, miUINT32 = 6, miDOUBLE = 9, miMATRIX = 14, miCOMPRESSED = 15;
    public const int mxCELL_CLASS = 1, mxDOUBLE_CLASS = 6;
}

/// <summary>Writes a list of arrays to a MAT file when constructed.</summary>
public class MatFileWriter
{
    /// <remarks>The data is always written uncompressed, which every reader accepts; the callers pass compress = false.</remarks>
    public MatFileWriter(string fileName, List<MLArray> data, bool compress)
    {
        using var w = new BinaryWriter(File.Create(fileName));
        string text = "MATLAB 5.0 MAT-file, Platform: .NET, Created on: "
            + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture);
        w.Write(Encoding.ASCII.GetBytes(text.PadRight(116).Substring(0, 116)));
        w.Write(new byte[8]);              // no subsystem data
        w.Write((short)0x0100);            // version
        w.Write(Encoding.ASCII.GetBytes("IM"));
        foreach (MLArray array in data)
            WriteElement(w, MatTypes.miMATRIX, MatrixBytes(array));
    }

    private static byte[] MatrixBytes(MLArray array)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        int cls = array is MLDouble ? MatTypes.mxDOUBLE_CLASS
            : array is MLCell ? MatTypes.mxCELL_CLASS
            : throw new NotSupportedException("Only MLDouble and MLCell can be written: " + array.Name);
        WriteElement(w, MatTypes.miUINT32, Bytes(new[] { cls, 0 }));
        WriteElement(w, MatTypes.miINT32, Bytes(array.Dims));
        WriteElement(w, MatTypes.miINT8, Encoding.ASCII.GetBytes(array.Name));
        if (array is MLDouble d)
        {
            var real = new byte[d.Real.Length * 8];
            Buffer.BlockCopy(d.Real, 0, real, 0, real.Length);
            WriteElement(w, MatTypes.miDOUBLE, real);
        }
        else
        {
            foreach (MLArray cell in ((MLCell)array).Cells)
                WriteElement(w, MatTypes.miMATRIX, MatrixBytes(cell));
        }
        return ms.ToArray();
    }

    private static byte[] Bytes(int[] values)
    {
        var bytes = new byte[values.Length * 4];
        Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
        return bytes;
    }

    private static void WriteElement(BinaryWriter w, int type, byte[] data)
    {
        w.Write(type);
        w.Write(data.Length);
        w.Write(data);
        w.Write(new byte[(8 - data.Length % 8) % 8]);
    }
}

/// <summary>Reads every variable of a MAT file when constructed.</summary>
public class MatFileReader
{
    public MatFileReader(string fileName)
    {
        byte[] bytes = File.ReadAllBytes(fileName);
        if (bytes.Length < 128 || !Encoding.ASCII.GetString(bytes, 0, 6).Equals("MATLAB") || bytes[126] != 'I' || bytes[127] != 'M')
            throw new IOException("Not a little-endian MATLAB Level-5 MAT file: " + fileName);
        ReadElements(new BinaryReader(new MemoryStream(bytes, 128, bytes.Length - 128)));
    }

    /// <summary>Each variable by name.</summary>
    public IDictionary<string, MLArray> Content { get; } = new Dictionary<string, MLArray>();

    private void ReadElements(BinaryReader r)
    {
        while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
        {
            byte[] data = ReadElement(r, out int type);
            if (type == MatTypes.miMATRIX)
            {
                MLArray array = ReadMatrix(data);
                Content[array.Name] = array;
            }
            else if (type == MatTypes.miCOMPRESSED)
            {
                // zlib: a 2-byte header, then a deflate stream.
                using var z = new DeflateStream(new MemoryStream(data, 2, data.Length - 2), CompressionMode.Decompress);
                var inflated = new MemoryStream();
                z.CopyTo(inflated);
                inflated.Position = 0;
                ReadElements(new BinaryReader(inflated));
            }
        }
    }

    private static byte[] ReadElement(BinaryReader r, out int type)
    {
        uint tag = r.ReadUInt32();
        if ((tag >> 16) != 0)
        {
            // Small element: the byte count is in the upper half of the tag, the data in 4 bytes.
            type = (int)(tag & 0xFFFF);
            byte[] small = r.ReadBytes(4);
            Array.Resize(ref small, (int)(tag >> 16));
            return small;
        }
        type = (int)tag;
        int size = r.ReadInt32();
        byte[] data = r.ReadBytes(size);
        if (type != MatTypes.miCOMPRESSED)
            r.BaseStream.Position += (8 - size % 8) % 8;
        return data;
    }

    private static MLArray ReadMatrix(byte[] element)
    {
        var r = new BinaryReader(new MemoryStream(element));
        int cls = ReadElement(r, out _)[0] & 0xFF;
        byte[] dimBytes = ReadElement(r, out _);
        var dims = new int[dimBytes.Length / 4];
        Buffer.BlockCopy(dimBytes, 0, dims, 0, dimBytes.Length);
        string name = Encoding.ASCII.GetString(ReadElement(r, out _));

        if (cls == MatTypes.mxDOUBLE_CLASS)
        {
            // MATLAB may store doubles in a smaller type when the values fit; an imaginary part is ignored.
            byte[] real = ReadElement(r, out int type);
            return new MLDouble(name, ToDoubles(type, real), dims[0]);
        }
        if (cls == MatTypes.mxCELL_CLASS)
        {
            var cell = new MLCell(name, dims);
            for (int i = 0; i < cell.Cells.Length; i++)
                cell.Cells[i] = ReadMatrix(ReadElement(r, out _));
            return cell;
        }
        return new MLArray(name, dims);
    }

    private static double[] ToDoubles(int type, byte[] b)
    {
        int size = type switch { 1 or 2 => 1, 3 or 4 => 2, 5 or 6 or 7 => 4, _ => 8 };
        var values = new double[b.Length / size];
        for (int i = 0; i < values.Length; i++)
        {
            int o = i * size;
            values[i] = type switch
            {
                1 => (sbyte)b[o],
                2 => b[o],
                3 => BitConverter.ToInt16(b, o),
                4 => BitConverter.ToUInt16(b, o),
                5 => BitConverter.ToInt32(b, o),
                6 => BitConverter.ToUInt32(b, o),
                7 => BitConverter.ToSingle(b, o),
                12 => BitConverter.ToInt64(b, o),
                13 => BitConverter.ToUInt64(b, o),
                _ => BitConverter.ToDouble(b, o),
            };
        }
        return values;
    }
}
