/*
 * Describes tagged sections of a binary file, each with an enum tag, a start address, an element
 * count and a byte length, and stores them as a table. WriteHeader appends the table at the
 * writer's position and patches a 64-bit pointer at headerAddressPosition to point at it.
 * ReadHeader reads that pointer from the reader's position and jumps to the table. Callers must
 * reserve that 8-byte slot before writing sections and place the reader on it before reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Common;

public class FileHeaderInfo<T> where T: struct, IComparable, IFormattable, IConvertible
{
    T tag;
    long address;
    long memLenght; //file size in bytes
    uint count;

    public T Tag { get => tag; set => tag = value; }
    public long Address { get => address; set => address = value; }
    public long MemoryLenght { get => memLenght; set => memLenght = value; }
    public uint Count { get => count; set => count = value; }

    public FileHeaderInfo(T tag, long address, uint count)
    {
        this.tag = tag; this.address = address; this.count = count;
    }

    public FileHeaderInfo(int tagId, long address, uint count)
    {
        // tag still holds default(T) here, so this tests T itself: an enum T passes and any other
        // struct throws.
        if (tag is Enum)
            tag = (T)Enum.Parse(typeof(T), tagId.ToString());
        else
            throw new Exception();
        this.address = address;
        this.count = count;
    }

    public override string ToString()
    {
        return tag.ToString();
    }

    public static void WriteHeader(List<FileHeaderInfo<T>> headerInfo, BinaryWriter bw, long headerAddressPosition)
    {
        //get position in which to write address of file header
        long readPosition = bw.BaseStream.Position;

        int count = headerInfo.Count;
        // Table layout: an int count, then for each entry an int tag, a long address, a uint count
        // and a long length.
        bw.Write(count);

        for (int i = 0; i < count; i++)
        {
            ValueType valType;
            if (headerInfo[i].Tag is Enum)
                valType = (ValueType)headerInfo[i].Tag; // this will box the value
            else
                throw new Exception();

            // Unboxing to int succeeds only when the enum's underlying type is int.
            bw.Write((int)valType);
            bw.Write(headerInfo[i].Address);
            bw.Write(headerInfo[i].Count);
            bw.Write(headerInfo[i].MemoryLenght);
        }

        long writePosition = bw.BaseStream.Position;

        //write the write address of the header to begining of the file
        bw.Seek((int)headerAddressPosition, SeekOrigin.Begin);
        bw.Write(readPosition);

        // Moves back to the end of the table so that later writes follow it.
        bw.Seek((int)writePosition, SeekOrigin.Begin);
    }

    public static List<FileHeaderInfo<T>> ReadHeader(BinaryReader br)
    {
        br.BaseStream.Position = br.ReadInt64();
        int count = br.ReadInt32();

        List<FileHeaderInfo<T>> info = new List<FileHeaderInfo<T>>(count);

        FileHeaderInfo<T> hdr;
        for (int i = 0; i < count; i++)
        {
            // Arguments are evaluated left to right, so the reads follow the written order of tag,
            // address and count.
            hdr = new FileHeaderInfo<T>(br.ReadInt32(), br.ReadInt64(), br.ReadUInt32());
            info.Add(hdr);
            info[i].MemoryLenght = br.ReadInt64();
        }

        return info;
    }
}
