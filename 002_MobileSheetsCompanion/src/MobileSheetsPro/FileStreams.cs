using System;
using System.IO;

namespace MobileSheetsPro;

/// <summary>
/// Numbers are read big-endian: the bytes are reversed before BitConverter on the assumption that
/// the machine is little-endian. Read's return count is ignored, so a short read decodes stale
/// scratch bytes.
/// </summary>
public class FileInputStream : FileStream
{
    private readonly byte[] scratch = new byte[8];

    public FileInputStream(string path)
        :base(path, FileMode.Open, FileAccess.Read)
    {
    }

    public byte Read()
    {
        // At end of stream ReadByte returns -1, which this cast turns into 255.
        return (byte)ReadByte();
    }

    public short ReadShort()
    {
        Read(scratch, 0, 2);
        Array.Reverse(scratch, 0, 2);
        return BitConverter.ToInt16(scratch, 0);
    }

    public int ReadInt()
    {
        Read(scratch, 0, 4);
        Array.Reverse(scratch, 0, 4);
        return BitConverter.ToInt32(scratch, 0);
    }

    public long ReadInt64()
    {
        Read(scratch, 0, 8);
        Array.Reverse(scratch, 0, 8);
        return BitConverter.ToInt64(scratch, 0);
    }

    public long ReadLong()
    {
        Read(scratch, 0, 8);
        Array.Reverse(scratch, 0, 8);
        return BitConverter.ToInt64(scratch, 0);
    }

    public float ReadFloat()
    {
        Read(scratch, 0, 4);
        Array.Reverse(scratch, 0, 4);
        return BitConverter.ToSingle(scratch, 0);
    }

    /// <summary>
    /// A 2-byte big-endian length followed by that many bytes decoded as UTF-8. A length of zero
    /// gives an empty string.
    /// </summary>
    public string ReadUTF()
    {
        Read(scratch, 0, 2);
        Array.Reverse(scratch, 0, 2);
        ushort length = BitConverter.ToUInt16(scratch, 0);
        String str = "";
        if (length > 0)
        {
            byte[] buff = new byte[length];
            Read(buff, 0, length);
            str = System.Text.Encoding.UTF8.GetString(buff);
        }
        return str;
    }

    public void Skip(long bytes)
    {
        Seek(bytes, SeekOrigin.Current);
    }

    public void SkipBytes(long bytes)
    {
        Seek(bytes, SeekOrigin.Current);
    }
}

public class FileOutputStream : FileStream
{
    /// <summary>
    /// Create truncates an existing file, so writing fewer bytes than it held leaves no old tail
    /// in place.
    /// </summary>
    public FileOutputStream(string path)
        :base(path, FileMode.Create, FileAccess.Write)
    {
    }
}
