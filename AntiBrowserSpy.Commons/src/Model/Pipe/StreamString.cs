/*
 * Sends and receives strings over a stream as UTF-16 text preceded by a two-byte, high-byte-first
 * byte count, and flushes after each write.
 */
using System;
using System.IO;
using System.Text;

namespace AntiBrowserSpy.Commons.Model.Pipe;

public class StreamString
{
    private readonly Stream _ioStream;
    private readonly UnicodeEncoding _streamEncoding;

    public StreamString(Stream ioStream)
    {
        _ioStream = ioStream;
        _streamEncoding = new UnicodeEncoding();
    }

    public string ReadString()
    {
        // Rebuilds the count from the two prefix bytes: 0x01 then 0x02 gives 258 bytes, which is
        // 129 UTF-16 characters.
        var len = _ioStream.ReadByte() * 256;
        len += _ioStream.ReadByte();
        var inBuffer = new byte[len];
        var offset = 0;
        // Read can return fewer bytes than asked for, so this loops. If the stream ends early, the
        // rest of the buffer stays zero.
        while (offset < len)
        {
            var read = _ioStream.Read(inBuffer, offset, len - offset);
            if (read == 0)
                break;
            offset += read;
        }
 
        return _streamEncoding.GetString(inBuffer);
    }

    public int WriteString(string outString)
    {
        var outBuffer = _streamEncoding.GetBytes(outString);
        var len = outBuffer.Length;

        // The two-byte prefix can hold at most 65535 bytes, so longer payloads are cut to that
        // many bytes.
        if (len > UInt16.MaxValue)
        {
            len = (int)UInt16.MaxValue;
        }
        _ioStream.WriteByte((byte)(len / 256));
        _ioStream.WriteByte((byte)(len & 255));
        _ioStream.Write(outBuffer, 0, len);
        _ioStream.Flush();

        return outBuffer.Length + 2;
    }
}
