/*
 * Finds the network and hardware configuration editor views open in the engine's main frame, and
 * tells the network filter views to refresh. Each method asks the frame for the views made by one
 * editor factory GUID. It then picks among them by interface type or, for hardware editors, by
 * controller GUID.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal class ConfigHelper : IConfigureEditorHelper, IUtility
    {
        private static Lazy<ConfigHelper> _instance => new Lazy<ConfigHelper>(() => new ConfigHelper());
        public static IConfigureEditorHelper Instance => _instance.Value;

        /// <summary>
        /// Null when the engine frame does not implement IFrame17, and the two editor lookups below
        /// return null in that case.
        /// </summary>
        public IFrame17 MainFrame => APEnvironment.Engine.Frame as IFrame17;

        /// <summary>
        /// Find the NW editor, can be null
        /// </summary>
        public INWConfigEditor GetNWConfigEditor()
        {
            if (MainFrame == null)
            {
                return null;
            }
            IView[] views = MainFrame.GetViews(TypeGuidConstants.GUID_NWCONFIG_EDITOR_FACTORY_GUID);
            // Only the first view from the factory is considered, and the result is null when that
            // view is not an INWConfigEditor.
            if (views.Any())
            {
                return views?.First() as INWConfigEditor;
            }
            return null;
        }

        /// <summary>
        /// Get the HW editor which specified by controller GUID, can be null.
        /// </summary>
        public IHWConfigEditor GetHWConfigEditor(Guid guidController)
        {
            if (MainFrame == null)
            {
                return null;
            }
            IView[] views = MainFrame.GetViews(TypeGuidConstants.GUID_HWCONFIG_EDITOR_FACTORY_GUID);
            // Views are scanned in the order the frame returns them, and the first editor whose
            // ControllerGuid equals the argument wins. Null means no view matched.
            foreach (IView view in views)
            {
                IHWConfigEditor hwEditor = view as IHWConfigEditor;
                if (hwEditor.ControllerGuid == guidController)
                {
                    return hwEditor;
                }
            }
            return null;
        }

        /// <summary>
        /// Refresh all the NW filter views
        /// </summary>
        public void RefreshNWFilterViews()
        {
            IView[] views = MainFrame.GetViews(TypeGuidConstants.GUID_NWFILTER_EDITOR_FACTORY_GUID);
            // Views from the filter factory that do not implement INWFilterEditor are skipped
            // rather than updated.
            foreach (IView view in views)
            {
                if (view is INWFilterEditor)
                {
                    (view as INWFilterEditor).UpdateFilterView();
                }
            }
        }

    }
}
