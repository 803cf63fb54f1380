namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Components;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Implementation of the IOptionEditor interface for the display of the library option
    /// page. The associated option page is created by the method CreateControl.
    /// </summary>
    [TypeGuid("{C02E5EF4-119F-41b2-AB63-80CDC73C02E7}")]	// LibraryOptionEditor
	public class LibraryOptionEditor : IOptionEditor
	{
        /// <summary>
        /// The placement of the Option Dialog Page 
        /// </summary>
		public OptionRoot OptionRoot
		{
			get { return OptionRoot.MAIN_OPTIONS; }
		}

        /// <summary>
        /// Name of this option Page in the Option tree of the Option Dialog
        /// </summary>
        public String Name
        {
            // Name and description are read from the localized string table on every access.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryOptionEditor_Name"); }
        }

        /// <summary>
        /// Description of this option Page in the Option tree of the Option Dialog
        /// </summary>
        public String Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryOptionEditor_Description"); }
        }

        /// <summary>
        /// The small Icon of this option Page in the Option tree of the Option Dialog 
        /// </summary>
        public Icon SmallIcon
        {
            // The icon is looked up by this type and its full resource name. Moving or renaming
            // the icon files, or the namespace, requires updating this string.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectSmall.ico"); }
        }

        /// <summary>
        /// The large Icon of this option Page in the Option tree of the Option Dialog 
        /// </summary>
        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectLarge.ico"); }
        }

        /// <summary>
        /// A control that contains the option Page  
        /// </summary>
        public Control CreateControl()
        {
            // A new control is created each time the page opens, and its model reloads the
            // mappings from ManagedLibraryManager. Save can always return true, because every edit
            // has already been written there.
            return new LibraryOptionControl();
        }

        /// <summary>
        /// Saves the option page.
        /// </summary>
        /// <param name="control">The control for the just closed option page.</param>
        /// <param name="stMessage">User message.</param>
        /// <param name="failedControl">The control that failed its data validation.</param>
        /// <returns><c>true</c> if the data could be saved; otherwise, <c>false</c>.</returns>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // Nothing to do.
            return true;
        }
    }
}
