// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 091's parameter-list editor: the data of a drag-and-drop or clipboard object in a format.
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities
{
    public static class DataObjectExtensions
    {
        /// <summary>The object stored under the format when it is a T, else the default (null).</summary>
        public static T GetDataObjectDataInternal<T>(this IDataObject data, string format) where T : class
        {
            if (data == null || !data.GetDataPresent(format))
                return null;
            return data.GetData(format) as T;
        }
    }
}
