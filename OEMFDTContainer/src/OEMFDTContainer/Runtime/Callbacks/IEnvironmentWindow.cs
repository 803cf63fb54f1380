// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>A window of the environment that shows a DTM's user interface.</summary>
    public interface IEnvironmentWindow
    {
        object AddActiveXControl(string progID);

        void AddWPFControl(System.Windows.UIElement wpfControl);

        void AddWinFormsControl(System.Windows.Forms.Control control);

        void CloseWindow();

        void Resize(int length, int width);

        bool Sizable { get; }

        void RequestFocus();
    }
}
