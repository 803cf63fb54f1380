// Written for this build: the mark of a general settings page of an axis editor (the editor reloads these pages when a
// parameter changes), with the controls that stay enabled in online mode.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public interface IDiaGeneralSettingPage
    {
        IList<Control> OnlineModeExcludeList { get; }
    }
}
