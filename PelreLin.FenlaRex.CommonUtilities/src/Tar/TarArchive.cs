// Missing vendor code (PelreLin.FenlaRex.CommonUtilities.Tar), written for this build: writes a tar archive (POSIX ustar headers,
// 512-byte blocks, two zero blocks at the end), with the members 053's package code uses.
using System;
using System.IO;
using System.Text;

namespace PelreLin.FenlaRex.CommonUtilities.Tar
{
    public class TarArchive : IDisposable
    {
        const int BLOCK_SIZE = 512;

        readonly Stream _outStream;
        bool _closed;

        TarArchive(Stream outStream)
        {
            _outStream = outStream;
        }

        /// <summary>Whether closing the archive closes the stream it writes to (yes by default).</summary>
        public bool IsStreamOwner { get; set; } = true;

        /// <summary>An archive that writes to the stream.</summary>
        public static TarArchive CreateOutputTarArchive(Stream outputStream)
        {
            if (outputStream == null)
                throw new ArgumentNullException(nameof(outputStream));
            return new TarArchive(outputStream);
        }

        /// <summary>Writes an entry made from a file on disk (its folders are not followed: <paramref name="recurse"/> has no use for a file).</summary>
        public void WriteEntry(TarEntry sourceEntry, bool recurse)
        {
            if (sourceEntry == null)
                throw new ArgumentNullException(nameof(sourceEntry));
            if (sourceEntry.File == null)
                throw new TarException("The entry " + sourceEntry.Name + " has no file to read.");
            using (var data = File.OpenRead(sourceEntry.File))
                WriteEntry(sourceEntry, data);
        }

        /// <summary>Writes an entry whose data is the stream (read from its start).</summary>
        public void WriteEntry(TarEntry entry, Stream data)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (_closed)
                throw new InvalidOperationException("The archive is closed.");
            if (data.CanSeek)
                data.Position = 0;
            var content = new MemoryStream();
            data.CopyTo(content);
            WriteHeader(entry, content.Length);
            content.Position = 0;
            content.CopyTo(_outStream);
            int rest = (int)(content.Length % BLOCK_SIZE);
            if (rest != 0)
                _outStream.Write(new byte[BLOCK_SIZE - rest], 0, BLOCK_SIZE - rest);
        }

        void WriteHeader(TarEntry entry, long size)
        {
            var header = new byte[BLOCK_SIZE];
            string name = entry.Name;
            string prefix = string.Empty;
            if (Encoding.UTF8.GetByteCount(name) > 100)
            {
                int split = name.LastIndexOf('/', Math.Min(name.Length - 1, 155));
                if (split <= 0 || Encoding.UTF8.GetByteCount(name.Substring(split + 1)) > 100)
                    throw new TarException("The entry name is too long: " + name);
                prefix = name.Substring(0, split);
                name = name.Substring(split + 1);
            }
            Put(header, 0, 100, name);
            Put(header, 100, 8, Octal(Convert.ToString(420, 8), 7));          // mode 0644
            Put(header, 108, 8, Octal("0", 7));                                 // uid
            Put(header, 116, 8, Octal("0", 7));                                 // gid
            Put(header, 124, 12, Octal(Convert.ToString(size, 8), 11));
            long seconds = (long)(entry.ModTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            Put(header, 136, 12, Octal(Convert.ToString(Math.Max(seconds, 0), 8), 11));
            for (int i = 148; i < 156; i++)
                header[i] = (byte)' ';                                          // checksum counted as spaces
            header[156] = (byte)'0';                                            // a regular file
            Put(header, 257, 6, "ustar");
            Put(header, 263, 2, "00");
            Put(header, 345, 155, prefix);
            int checksum = 0;
            foreach (byte b in header)
                checksum += b;
            Put(header, 148, 8, Octal(Convert.ToString(checksum, 8), 6) + "\0 ");
            _outStream.Write(header, 0, BLOCK_SIZE);
        }

        static string Octal(string digits, int width)
        {
            return digits.PadLeft(width, '0');
        }

        static void Put(byte[] header, int offset, int length, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Array.Copy(bytes, 0, header, offset, Math.Min(bytes.Length, length));
        }

        /// <summary>Ends the archive (two zero blocks) and closes the stream when the archive owns it.</summary>
        public void Close()
        {
            if (_closed)
                return;
            _closed = true;
            _outStream.Write(new byte[2 * BLOCK_SIZE], 0, 2 * BLOCK_SIZE);
            _outStream.Flush();
            if (IsStreamOwner)
                _outStream.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
