/*
 * Editor states; the download and upload commands are enabled only in Standard.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
    internal enum ParameterListState
    {
        Standard,
        Upload,
        Download,
    }
}
