// Written for this build: members of 091's parameter-list editor that its pieces (of other versions) call but none declares:
// the short forms of its own methods, the subscription of its host/family event handlers, and the host's online-help keyword.
using ALDARIO.Combivis.Base.OnlineStatus;
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
    public partial class ALDARIOParameterListEditor
    {
        /// <summary>No keyword: help goes by GetOnlineHelpUrl, as the family's other commands do.</summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>The list for reading (not to modify).</summary>
        internal IParameterList getViewModel()
        {
            return getViewModel(false);
        }

        private void refreshNodeDisplay(ALDARIOParameterListNode node)
        {
            refreshNodeDisplay(node, false);
        }

        private void refreshNodeValue(ALDARIOParameterListNode node)
        {
            refreshNodeValue(node, false);
        }

        private void displayStringInPropertyEditor(string name, string value)
        {
            displayStringInPropertyEditor(name, value, true);
        }

        /// <summary>Subscribes the editor's handlers of the online status monitor, the parameter model and the frame.</summary>
        private void registerFrameworkEvents()
        {
            IOnlineStatusMonitor monitor = OnlineStatusMonitor.SINGLETON;
            if (monitor != null)
            {
                monitor.DeviceAdded += OnlineStatusMonitor_DeviceAdded;
                monitor.DeviceRemoved += OnlineStatusMonitor_DeviceRemoved;
                monitor.ActiveConfigIDChanged += OnlineStatusMonitor_ActiveConfigIDChanged;
            }
            ParameterModelUtilities.Initializer.PropertyChanged += ParameterModelInitializer_PropertyChanged;
            if (SystemInstances.Engine?.Frame is IFrame4 frame)
            {
                frame.ViewClosing += Frame_ViewClosing;
            }
        }

        private void unregisterFrameworkEvents()
        {
            IOnlineStatusMonitor monitor = OnlineStatusMonitor.SINGLETON;
            if (monitor != null)
            {
                monitor.DeviceAdded -= OnlineStatusMonitor_DeviceAdded;
                monitor.DeviceRemoved -= OnlineStatusMonitor_DeviceRemoved;
                monitor.ActiveConfigIDChanged -= OnlineStatusMonitor_ActiveConfigIDChanged;
            }
            ParameterModelUtilities.Initializer.PropertyChanged -= ParameterModelInitializer_PropertyChanged;
            if (SystemInstances.Engine?.Frame is IFrame4 frame)
            {
                frame.ViewClosing -= Frame_ViewClosing;
            }
        }
    }
}
