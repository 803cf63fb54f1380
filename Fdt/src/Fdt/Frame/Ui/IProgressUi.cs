// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
using System;

namespace Fdt.Frame.Ui
{
    /// <summary>A progress display the frame shows for a DTM; disposing it closes the display.</summary>
    public interface IProgressUi : IDisposable
    {
        void UpdateProgress(ProgressInfo progressInfo);
    }
}
