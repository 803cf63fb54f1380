/*
 * Reads and writes a project's named auxiliary file entries through AP.ObjectMgr, converting
 * between XDocument, lines, text and raw streams. Each reader starts from ReadStream, which copies
 * the entry into a new MemoryStream and rewinds it. Each writer ends in the public
 * WriteStream(Stream), which puts the entry and then marks the project dirty. Writers that fill
 * their own buffer go through the private overload, which seeks to position 0 first so the whole
 * buffer is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Helper
{
    public static class AuxiliaryFileHelper
    {
        #region XDocument

        public static XDocument ReadXDocument(int projectHandle, string fileName)
        {
            using (var stream = ReadStream(projectHandle, fileName))
            {
                return XDocument.Load(stream);
            }
        }

        #endregion
        #region Lines

        /// <summary>
        /// An iterator: the entry is fetched only when enumeration starts, and the reader and its
        /// stream are disposed when enumeration ends or the enumerator is disposed.
        /// </summary>
        public static IEnumerable<string> ReadLines(int projectHandle, string fileName)
        {
            using (var reader = new StreamReader(ReadStream(projectHandle, fileName)))
            {
                string line = null;
                while ((line = reader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        #endregion
        #region Text

        public static string ReadText(int projectHandle, string fileName)
        {
            using (var reader = new StreamReader(ReadStream(projectHandle, fileName)))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion
        #region Stream
        public static Stream ReadStream(int projectHandle, string fileName)
        {
            var stream = new MemoryStream();
            AP.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, fileName, stream);
            // Filling the stream moves its position past the data, so it is rewound for the
            // reader; the caller owns the returned stream and should dispose it.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
        #endregion

        #region XDocument

        public static void WriteXDocument(int projectHandle, string fileName, XDocument xmlDoc)
        {
            WriteStream(projectHandle, fileName, xmlDoc.Save);
        }

        #endregion
        #region Lines

        public static void WriteLines(int projectHandle, string fileName, IEnumerable<string> lines)
        {
            // No trailing separator is added, so ["a", "b"] becomes "a" + NewLine + "b" and
            // ReadLines gives back the same two lines; an empty sequence stores an empty text.
            string text = string.Join(Environment.NewLine, lines);
            WriteText(projectHandle, fileName, text);
        }

        #endregion
        #region Text

        public static void WriteText(int projectHandle, string fileName, string text)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(text);
                    // Flush moves the buffered characters into the MemoryStream; without it the
                    // stored entry could be empty or cut short. The store happens inside the
                    // writer's using block, before disposing the writer closes the stream.
                    writer.Flush();

                    WriteStream(projectHandle, fileName, stream, 0);
                }
            }
        }

        #endregion
        #region Stream

        public static void WriteStream(int projectHandle, string fileName, Stream stream)
        {
            AP.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, fileName, stream);
            AP.Engine.Projects.GetProjectByHandle(projectHandle).SetDirty();
        }

        public static void WriteStream(int projectHandle, string fileName, Action<Stream> writeToStream)
        {
            using (var stream = new MemoryStream())
            {
                // The callback writes into a buffer that is disposed right after the put, so it
                // must not keep the stream.
                writeToStream(stream);
                WriteStream(projectHandle, fileName, stream, 0);
            }
        }

        #endregion
        #region Private

        private static void WriteStream(int projectHandle, string fileName, Stream stream, long startPosition)
        {
            stream.Seek(startPosition, SeekOrigin.Begin);
            WriteStream(projectHandle, fileName, stream);
        }

        #endregion
    }
}
