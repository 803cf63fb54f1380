/*
 * Returns the file name part of a path.
 */
using System.IO;

namespace Aldario.PdfViewer.Logic.Services
{
    public class PathService
    {
        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
