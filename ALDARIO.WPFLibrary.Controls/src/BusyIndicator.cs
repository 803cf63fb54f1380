// Missing vendor code (ALDARIO.WPFLibrary.Controls), written for part 086: the frame of a window's content while it is busy.
using System.Windows.Controls;

namespace ALDARIO.WPFLibrary.Controls
{
    /// <summary>Holds a window's content (the update dialog's grid).</summary>
    public class BusyIndicator : ContentControl
    {
    }
}
