using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
    /// <summary>
    /// Describes the ELREVIA device editor page interface.
    /// </summary>
    public interface ICodeBaseEditorPage : IEditorPage3
    {
        /// <summary>
        /// Re-loads the current values to the page.
        /// </summary>
        void Reload();

        /// <summary>
        /// Takes the current values from the page and saves them in the device object.
        /// </summary>
        void Save();

        /// <summary>
        /// Checks if you can select the page regarding a special position.
        /// </summary>
        /// <param name="position">The position to check related.</param>
        /// <param name="length">The length to check related.</param>
        /// <returns>Returns a value indicating whether the page can select or not.</returns>
        bool CanSelect(long position, int length);
    }
}
