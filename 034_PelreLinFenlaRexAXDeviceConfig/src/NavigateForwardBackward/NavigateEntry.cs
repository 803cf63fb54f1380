/*
 * Keeps navigator positions tied to the primary project and swaps the toolbar's backward button
 * for a split-style button. Once all system instances exist, a handler on primary project switches
 * clears the saved position and drops the timer when a project is left. It then starts a 400 ms
 * Windows Forms timer when a new project is opened. Each tick first tries the button swap, then
 * saves the current position.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using System;
    using System.Windows.Forms;

    [TypeGuid("{FDD90849-5302-4332-94FA-6C25B97649D1}"), SystemInterface("PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward.NavigateEntry")]
    internal class NavigateEntry : ISystemInstanceRequiresInitialization, IDisposable
    {
        #region Variables
        /// <summary>
        /// Exists only while a primary project is open and is null otherwise, so both the switch
        /// handler and Dispose check for null.
        /// </summary>
        private Timer saveNavigateDataTimer;
        private const int SAVE_POSITION_TIMER = 400;
        #endregion

        #region Fields
        bool _disposed;
        #endregion

        #region Functions
        public void OnAllSystemInstancesAvailable()
        {
            // No timer runs until this subscription sees a project switch.
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// replace the backward button drop list to split button style on the frame header
        /// </summary>
        private void ReplaceDropDownButton()
        {
            // With no frame form there is no toolbar to search, and the next tick tries again.
            if(SystemInstances.FrameForm == null)
            {
                return;
            }
            // get Firsttoolbar
            foreach (object component in (Control.FromHandle((SystemInstances.FrameForm as IWin32Window).Handle) as Form).Controls)
            {
                // Only the control named "_FirstToolBar" is handled, and it is cast to ToolStrip
                // below.
                if(component is Control control && control.Name == "_FirstToolBar")
                {
                    // get target dropdown button
                    if(!GetTargetDropDownButton(control, out var splitButton))
                    {
                        // A false result also covers a button that was already swapped, so ticks
                        // after the first swap leave the toolbar unchanged.
                        return;
                    }
                    CustomizedSplitDropDownButton customizedSplitDropDownButton = new CustomizedSplitDropDownButton(splitButton);
                    // Re-inserting at the old index keeps the position; a button at index 2 is
                    // removed and the new one goes back in at 2.
                    int index = (control as ToolStrip).Items.IndexOf(splitButton);
                    (control as ToolStrip).Items.Remove(splitButton);
                    (control as ToolStrip).Items.Insert(index, customizedSplitDropDownButton);
                    return;
                }
            }
        }
        private bool GetTargetDropDownButton(Control firsttoolbar, out ToolStripDropDownButton targetbutton)
        {
            targetbutton = null;
            foreach (ToolStripItem item in (firsttoolbar as ToolStrip).Items)
            {
                // The match is on tooltip text containing the backward label, and the first match
                // ends the search.
                if (item.ToolTipText != null && item.ToolTipText.Contains(Resources.Resource.NAVIGATE_BACKWARD))
                {
                    if (item is CustomizedSplitDropDownButton)
                    {
                        return false;
                    }
                    // If the matched item is not a drop-down button, the cast yields null and no
                    // target is reported.
                    targetbutton = item as ToolStripDropDownButton;
                    break;
                }
            }
            return targetbutton != null;
        }

        /// <summary>
        /// Event handler of <see cref="IProjectManager.PrimaryProjectSwitched"/>.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Leaving a project clears its position and stops the timer, so no save runs for the
            // old project.
            if (oldProject != null)
            {
                Navigator.Instance.ClearPosition();
                saveNavigateDataTimer?.Dispose();
                saveNavigateDataTimer = null;
            }
            if (newProject != null)
            {
                if (this.saveNavigateDataTimer == null)
                {
                    this.saveNavigateDataTimer = new Timer();
                    this.saveNavigateDataTimer.Interval = SAVE_POSITION_TIMER;
                    this.saveNavigateDataTimer.Tick += new EventHandler(NavigateDataTimer_Tick);
                    this.saveNavigateDataTimer.Start();
                }
            }
        }

        /// <summary>
        /// Replace the backward button and save navigate position
        /// </summary>
        private void NavigateDataTimer_Tick(object sender, EventArgs e)
        {
            // Both calls run on the UI thread because this is a Windows Forms timer.
            this.ReplaceDropDownButton();
            Navigator.Instance.SavePosition();
        }

        #endregion

        #region Disposable
        /// <summary>
        /// Release resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Keeps a second Dispose call from disposing the timer again.
            if (this._disposed)
            {
                return;
            }
            if (disposing)
            {
                this.saveNavigateDataTimer?.Dispose();
            }
            this._disposed = true;
        }
        #endregion
    }
}
