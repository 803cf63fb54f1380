using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.Base.Customizing.Properties;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Customizing
{
    /// <summary>
    /// About dialog
    /// </summary>
    public partial class AboutDialog : Form
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="AboutDialog"/> class.
        /// </summary>
        public AboutDialog()
        {
            // InitializeComponent only wires the Load and click handlers; the texts and the final
            // splash image are set later in AboutDialog_Load.
            this.InitializeComponent();
        }
        #endregion

        #region Methods
        private void AboutDialog_Load(
            object sender, 
            EventArgs e)
        {
            // The Designer starts with splash_full; this line switches to splash_base unless the
            // studio profile is enabled.
            this.panelSplashImage.BackgroundImage = ALDARIOUtilities.Common.StudioProfileEnabled ? Resources.splash_full : Resources.splash_base;
            // The <year> placeholder is replaced by the year of the executing assembly file's
            // last-write time, not by the current date.
            this.labelCopyright.Text = this.labelCopyright.Text.Replace("<year>", File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).Year.ToString());
            this.labelVersion.Text = ALDARIOUtilities.Common.VersionDisplayString;
            this.labelProfile.Text = APEnvironment.ProfileName;
            // The header is the license or registration resource text followed by a colon, chosen
            // by the same studio-profile flag that picks the image.
            this.labelLicenseOrRegistrationHeader.Text = (ALDARIOUtilities.Common.StudioProfileEnabled ? Resources.rsLicense : Resources.rsRegistration) + ":";
            this.labelLicenseOrRegistration.Text = JalroDex.RegisteredForString;
            // Ensure to reset these properties as they might be set by another dialog
            this.labelTestversion.Text = string.Empty;
            this.labelTestversion.Visible = false;
        }

        private void linkLabelHomepage_LinkClicked(
            object sender, 
            LinkLabelLinkClickedEventArgs e)
        {
            // The link label's visible text goes straight to Process.Start, so that text is what
            // gets opened.
            Process.Start(this.linkLabelHomepage.Text);
        }

        private void buttonVersionInfo_Click(
            object sender, 
            EventArgs e)
        {
            // ToList builds the wrappers once, so the grid and its sorting reuse the same objects
            // and their cached lazy lookups.
            IEnumerable<ActivePlugInDisplay> activePlugInDisplays = APEnvironment.Profile.GetEntries().Select(plugInGuid => new ActivePlugInDisplay(plugInGuid)).ToList();
            // Sorting a bound DataGridView needs a list that supports sorting, which is why the
            // wrappers go into a SortableBindingList.
            var plugInsDisplay = new SortableBindingList<ActivePlugInDisplay>(activePlugInDisplays);
            var dataGridView = new DataGridView
            {
                DataSource = plugInsDisplay,
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = true,
                AllowUserToResizeColumns = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            // A new plug-in window is built on each click. It is titled with the profile name and
            // holds only the grid.
            var formPlugInsDisplay = new Form
            {
                ShowIcon = false,
                ShowInTaskbar = false,
                Text = $"PlugIns ({APEnvironment.ProfileName})",
                Size = new Size(800, 600),
                Controls = { dataGridView },
            };
            // Sorting and column sizing run in the window's Load handler, after the grid has been
            // added to the form and bound to the list.
            formPlugInsDisplay.Load += new EventHandler((object formSender, EventArgs formEventArgs) =>
            {
                // Sorts the rows in descending order by the second generated column.
                dataGridView.Sort(dataGridView.Columns[1], ListSortDirection.Descending);
                foreach (DataGridViewColumn column in dataGridView.Columns)
                {
                    column.SortMode = DataGridViewColumnSortMode.Automatic;
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
                // Every column first sizes to its cells; the last column then switches to Fill so
                // it takes up the remaining width.
                dataGridView.Columns[dataGridView.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataGridView.AutoResizeColumns();
            });

            // Opening the window with this dialog as its owner blocks until the plug-in window is
            // closed.
            formPlugInsDisplay.ShowDialog(this);
        }
        
        /// <summary>
        /// This is the shared click handler; the homepage link and the version button use their own
        /// handlers instead.
        /// </summary>
        private void closeForm(
            object sender, 
            EventArgs e)
        {
            this.Close();
        }
        #endregion
    }

    /// <summary>
    /// This class represents a UI wrapper for a PlugIn.
    /// </summary>
    public class ActivePlugInDisplay
    {
        private readonly Guid _plugInGuid;
        /// <summary>
        /// Lazy caches an exception thrown by its factory, so a failed lookup fails again on later
        /// reads without being repeated.
        /// </summary>
        private readonly Lazy<PlugInInformation> _plugInInformationLazy;
        private readonly Lazy<Version> _versionLazy;

        /// <summary>
        /// Creates a new instance of the <see cref="ActivePlugInDisplay"/> class.
        /// </summary>
        /// <param name="plugInGuid">The plugin guid to display</param>
        public ActivePlugInDisplay(Guid plugInGuid)
        {
            _plugInGuid = plugInGuid;
            // The version is the one the profile's version constraint picks from the versions the
            // plug-in cache reports for this GUID.
            _versionLazy = new Lazy<Version>(() => APEnvironment.Profile.GetVersionConstraint(_plugInGuid).FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(_plugInGuid)));
            // Reads the version lazily, so resolving the information always resolves the version first.
            _plugInInformationLazy = new Lazy<PlugInInformation>(() => ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(_plugInGuid, _versionLazy.Value)));
        }

        /// <summary>
        /// The name of the plugin to display.
        /// </summary>
        public string Name
        {
            // Any exception while resolving the information, including a failed version lookup
            // inside it, yields "Unknown: (guid)" instead.
            get
            {
                try
                {
                    return _plugInInformationLazy.Value.Title;
                }
                catch
                {
                    return string.Format("Unknown: ({0})", _plugInGuid);
                }
            }
        }

        /// <summary>
        /// The version of the plugin to display.
        /// </summary>
        public Version Version
        {
            get
            {
                // A failed version lookup gives no version (null).
                try
                {
                    return _versionLazy.Value;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The description of the plugin to display.
        /// </summary>
        public string Description
        {
            // A failed lookup gives an empty description rather than an exception.
            get
            {
                try
                {
                    return _plugInInformationLazy.Value.Description;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
