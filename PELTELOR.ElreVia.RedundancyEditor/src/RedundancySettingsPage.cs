// Written for this build: the settings page of the redundancy editor: a tab control with the settings tabs (common, link
// IP, link mixed, visualization redundancy, and the tabs of plug-in factories) that the redundancy object allows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;

namespace PELTELOR.ElreVia.Redundancy
{
    public class RedundancySettingsPage : UserControl, IBaseRedundancyEditor, IRedundancySettingsPage, IEditorPageAppearance
    {
        internal const string PAGE_IDENTIFIER = "RedundancySettingsPage";

        private readonly IRedundancyEditorFrame _editorFrame;
        private readonly TabControl _tabControl = new TabControl();
        private readonly List<IRedundancySettingsTab> _tabs = new List<IRedundancySettingsTab>();

        public RedundancySettingsPage(IRedundancyEditorFrame editorFrame)
        {
            _editorFrame = editorFrame ?? throw new ArgumentNullException(nameof(editorFrame));
            _tabControl.Dock = DockStyle.Fill;
            Controls.Add(_tabControl);

            var tabs = new List<IRedundancySettingsTab>
            {
                new RedundancySettingsTab(this),
                new RedundancyConnectionIPSettingsTab(this),
                new RedundancyConnectionMixSettingsTab(this),
                new VisuRedundSettingsTabGeneral(this),
            };
            foreach (IRedundancySettingsTabFactory factory in APEnvironment.RedundancySettingsTabFactories ?? Enumerable.Empty<IRedundancySettingsTabFactory>())
            {
                IRedundancySettingsTab tab = factory.Create(this);
                if (tab != null)
                    tabs.Add(tab);
            }
            string[] allowed = _editorFrame.GetRedundancyObject(false)?.AllowedSettingsTabs;
            foreach (IRedundancySettingsTab tab in tabs)
            {
                if (!IsAllowed(allowed, tab))
                    continue;
                _tabs.Add(tab);
                var tabPage = new TabPage(tab.PageName);
                tab.Control.Dock = DockStyle.Fill;
                tabPage.Controls.Add(tab.Control);
                _tabControl.TabPages.Add(tabPage);
            }
        }

        /// <summary>The tabs shown, in tab order.</summary>
        internal IList<IRedundancySettingsTab> Tabs => _tabs;

        /// <summary>A null or empty list allows every tab; otherwise only the tabs whose identifier it names (any case).</summary>
        internal static bool IsAllowed(string[] allowedTabs, IRedundancySettingsTab tab)
        {
            if (allowedTabs == null || allowedTabs.Length == 0)
                return true;
            string id = (tab as IRedundancySettingsTabAppearance)?.PageIdentifier ?? (tab as IEditorPageAppearance)?.PageIdentifier;
            return id != null && allowedTabs.Any(a => string.Equals(a, id, StringComparison.OrdinalIgnoreCase));
        }

        public string PageIdentifier => PAGE_IDENTIFIER;

        public string PageName => Properties.Resources.RedundancySettingsPageName;

        public Icon Icon => null;

        public Control Control => this;

        public IRedundancyEditorPage[] Pages => new IRedundancyEditorPage[] { this };

        public IMetaObject GetMetaObject(bool bToBeModified) => _editorFrame.GetMetaObject(bToBeModified);

        public IDeviceObject GetDeviceObject(bool bToBeModified) => _editorFrame.GetDeviceObject(bToBeModified);

        public IRedundancyObject GetRedundancyObject(bool bToBeModified) => _editorFrame.GetRedundancyObject(bToBeModified);

        public void Reload()
        {
            foreach (IRedundancySettingsTab tab in _tabs)
                tab.Reload();
        }

        public void Save(bool bCommit)
        {
            foreach (IRedundancySettingsTab tab in _tabs)
                tab.Save(bCommit);
        }

        /// <summary>Shows the tab that accepts the position of a message (the common settings tab's fields); false if none does.</summary>
        internal bool TrySelect(long lPosition, int nOffset, int nLength)
        {
            for (int i = 0; i < _tabs.Count; i++)
            {
                if (_tabs[i] is RedundancySettingsTab common && common.TrySelect(lPosition, nOffset, nLength))
                {
                    _tabControl.SelectedIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}
