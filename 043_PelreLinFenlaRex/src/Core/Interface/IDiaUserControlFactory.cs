using System.Windows.Forms;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// DIA User Control Factory
    /// This interface aims to remove direct reference to the FenlaRex.Core in Plugin project's
    /// utiliy class DeviceInfoUtility.cs, thus make plugin project get rid of referencing Core
    /// project's big dll and binaries file. Currently, this interface is introduced in 
    /// FenlaRex.SolutionExport for the purpose of exporting solution widget.
    /// </summary>

    public interface IDiaUserControlFactory
    {
        /// <summary>
        /// Create dia user control
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        UserControl Create(params object[] args);
    }
}
