namespace PELTELOR.ElreVia.NavigatorControl
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;

    /// <summary>
    /// Status field showing the lazy load progress in percentage
    /// </summary>
    [TypeGuid("{1C276AB8-1268-4a97-BFE3-6A3838E26C4B}")]
    public class LazyLoadProgressStatusField : ITextStatusField
    {
        int _nObjectsTotal;

        /// <summary>
        /// Constructor
        /// </summary>
        public LazyLoadProgressStatusField()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// Gets the status field's text.
        /// </summary>
        public string Text
        {
            get 
            {
				// _nObjectsTotal is set only when the primary project switches, so it stays 0
				// until the first switch and the field then shows nothing.
				if (_nObjectsTotal > 0)
					{
						int objectsLeftToLoad;

						if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(APEnvironment.Engine.Projects.PrimaryProject.Handle, out objectsLeftToLoad))
						{
							string progressFormatString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LazyLoadProgress");
							// Integer percentage of objects already loaded, rounded down. Example:
							// total 400 with 100 left gives 100*300/400 = 75.
							return string.Format(progressFormatString, 100 * (_nObjectsTotal - objectsLeftToLoad) / _nObjectsTotal);
						}

						// display the number of libraries still pending
						if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
						{
							string pendingLibrariesString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DelayedLibraries");
							return string.Format(pendingLibrariesString, APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue);
						}
						
						return string.Empty;
                }

                // no project or GetObjectCount returned 0
				return string.Empty;
            }
        }

        /// <summary>
        /// Gets the status field's width.
        /// </summary>
        public int Width
        {
            get { return 240; }
        }

        /// <summary>
        /// Gets the status field's command invoked when double-clicked.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the default background color for this field.
        /// </summary>
        public Color BackColor
        {
            get { return Color.Transparent; }
        }

        /// <summary>
        /// Gets the default foreground color for this field.
        /// </summary>
        public Color ForeColor
        {
            get { return SystemColors.ControlText; }
        }

        /// <summary>
        /// true if the status bar should show the status field.
        /// </summary>
        public bool Visible
        {
            // Shown while there is load progress or a pending library count to display.
            get { return !string.IsNullOrEmpty(Text); }
        }

        void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Reset first so that a null new project leaves no stale total from the previous one.
            _nObjectsTotal = 0;
            if (newProject != null)
            {
				_nObjectsTotal = APEnvironment.ObjectMgr.GetObjectCount(newProject.Handle);
            }
        }
    }
}
