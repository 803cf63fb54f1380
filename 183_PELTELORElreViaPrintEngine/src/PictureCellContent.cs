/*
 * Holds a picture as raw encoded bytes so that the byte array, not a live Image, is what gets
 * stored and duplicated. The bytes can come from the constructor or from a stream. They can be
 * read back as the same array, as a freshly decoded Image, or by copying them into a caller's
 * stream.
 */
using System;
using System.IO;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PrintEngine
{
    [TypeGuid("{CE5FCEB3-FE50-4b32-AB5B-5209FF2F9293}")]
    [StorageVersion("3.3.0.0")]
    public class PictureCellContent : CellContent, IPictureCellContent
    {
        /// <summary>
        /// Null means no picture; every accessor below treats that as empty rather than as an
        /// error.
        /// </summary>
        [DefaultSerialization("ImageData")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueNoUpdate)]
        [StorageVersion("3.3.0.0")]
        private byte[] _imageData = null;

        public PictureCellContent() { }
        public PictureCellContent(byte[] imageData)
        {
            _imageData = imageData;
        }

        #region IPictureCellContent Members
        public Image Image
        {
            get
            {
                if (_imageData != null)
                {
                    ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(_imageData);
                    // Each call decodes a new Image from the bytes. The stream is not disposed
                    // here, since GDI+ needs the source stream to stay open for the image's
                    // lifetime.
                    return Image.FromStream(memoryStream);
                }
                return null;
            }
        }

        public byte[] ImageData
        {
            get
            {
                return _imageData;
            }
        }

        /// <summary>
        /// Copies the held bytes into the caller's stream at its current position; with no picture
        /// nothing is written.
        /// </summary>
        public void ReadImageData(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (_imageData != null)
            {
                stream.Write(_imageData, 0, _imageData.Length);
            }
        }

        public void WriteImageData(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            MemoryStream sourceStream;
            // A MemoryStream's ToArray returns its whole contents regardless of Position. Any
            // other stream is copied only from its current position to the end.
            if (stream is MemoryStream)
            {
                sourceStream = (MemoryStream)stream;
            }
            else
            {
                sourceStream = new MemoryStream();
                stream.CopyTo(sourceStream);
            }
            _imageData = sourceStream.ToArray();
        }
        #endregion
    }
}
