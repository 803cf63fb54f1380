// Stand-in of the host (IDE core) type IPictureCellContent: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>A picture shown in a header/footer cell.</summary>
    public interface IPictureCellContent : ICellContent
    {
        Image Image { get; }

        byte[] ImageData { get; }

        /// <summary>Writes the picture's data into the stream.</summary>
        void ReadImageData(Stream stream);

        /// <summary>Takes the picture's data from the stream.</summary>
        void WriteImageData(Stream stream);
    }
}
