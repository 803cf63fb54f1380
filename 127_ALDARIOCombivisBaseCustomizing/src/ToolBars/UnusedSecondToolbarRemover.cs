/*
 * Hides the main window's second toolbar when it holds no items, checking once when the host
 * reports the user interface is ready.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.Combivis.Utilities;
using System;

namespace ALDARIO.Combivis.Base.Customizing.ToolBars
{

    [SystemInterface("ALDARIO.Combivis.Base.Customizing.ToolBars.UnusedSecondToolbarRemover")]
    [TypeGuid("{B5354901-5496-46E7-AE38-7BCACB41DAEF}")]
    public class UnusedSecondToolBarRemover : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            // Subscribing here defers the check until the UI-ready event.
            ALDARIOUtilities.SystemEvents.Engine_Event_UIReady += systemEventsEngineEventUuReady;
        }

        private void systemEventsEngineEventUuReady(object sender, EventArgs e)
        {
            // Unsubscribes first, so the check runs only for the first UI-ready event.
            ALDARIOUtilities.SystemEvents.Engine_Event_UIReady -= systemEventsEngineEventUuReady;

            IFrame frame = APEnvironment.Frame;
            // Only the form's direct child controls are searched for a ToolStrip with this name.
            var toolbar = frame?.Form.Controls.OfType<ToolStrip>().FirstOrDefault(t => t.Name == "_SecondToolBar");

            // A missing frame or toolbar makes the comparison null == 0, which is false, so
            // nothing is hidden.
            if (toolbar?.Items.Count == 0)
            {
                toolbar.Hide();
            }
        }
    }
}
