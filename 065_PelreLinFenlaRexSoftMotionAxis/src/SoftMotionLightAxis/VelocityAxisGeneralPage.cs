/*
 * Windows Forms editor page that hosts a WPF VelocityAxisGeneralView and forwards the page calls
 * (initialize, reload, release, online status) to it. Init gathers every page in the editor's page
 * list that also acts as an IDataProvider. That provider list is handed to the view when the page
 * loads and each time Reload fires, so Init must run before loading for the view to see the
 * providers.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    [TypeGuid(PAGE_GUID)]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/velocity_axis_settings.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/velocity_axis_settings.htm")]
    public class VelocityAxisGeneralPage : UserControl, IDiaGeneralSettingPage, IDataConsumer
    {
        /// <summary>
        /// The same GUID identifies this page type through the TypeGuid attribute and is also
        /// passed to the view in Initialize.
        /// </summary>
        public const string PAGE_GUID = "{24A6FFBD-90D1-471F-A604-61FD23FD7DCB}";
        private System.ComponentModel.IContainer components;
        private CustomizedElementHost elementHost;
        private VelocityAxisGeneralView _velocityAxisGeneralView;
        /// <summary>
        /// Starts empty, so a reload that happens before Init hands the view an empty list rather
        /// than null.
        /// </summary>
        private List<IDataProvider> _dataProviders = new List<IDataProvider>();
        public VelocityAxisGeneralPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view is created in the constructor, so it already exists when this forwards the
        /// connector context.
        /// </summary>
        public void Initialize(IConnectorContext connectorContext)
        {
            _velocityAxisGeneralView.Initialize(connectorContext, PAGE_GUID);
        }
        #region IEditorPage

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// A new single-entry list holding this page is built on every call.
        /// </summary>
        public IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>(new Control[] { this });
            }
        }

        public string PageIdentifier
        {
            get { return Constants.AXIS_GENERAL_PAGE_IDENTIFIER; }
        }

        public string PageName
        {
            get { return Resources.AXIS_GENERAL_SETTING_PAGE_NAME; }
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _velocityAxisGeneralView.Reload(_dataProviders);
        }

        public void ReleaseDeviceObjectAccess()
        {
            _velocityAxisGeneralView.ReleaseDeviceObjectAccess();
        }

        /// <summary>
        /// SetOnlineStatus only forwards to the view and does not update this property.
        /// </summary>
        public bool IsOnline { get; set; }

        public void SetOnlineStatus(bool isOnline)
        {
            _velocityAxisGeneralView.SetOnlineStatus(isOnline);
        }

        #endregion

        #region EditorPage

        /// <summary>
        /// Reloads the view with whatever providers Init has gathered up to this point.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this._velocityAxisGeneralView.Reload(_dataProviders);
        }

        #endregion

        /// <summary>
        /// A null list leaves the providers unchanged, and pages that are not IDataProvider are
        /// skipped. Repeated calls append, so a provider can be added twice.
        /// </summary>
        public void Init(IList<IEditorPage> pages)
        {
            if (pages == null)
            {
                return;
            }

            foreach (IEditorPage page in pages)
            {
                if (page is IDataProvider provider)
                {
                    _dataProviders.Add(provider);
                }
            }
        }

        /// <summary>
        /// The host is disposed and detached from this control before the view it wraps is
        /// disposed, and the component container is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.elementHost != null)
                {
                    this.elementHost.Dispose();
                    this.elementHost.Parent = null;
                    this.elementHost = null;
                }
                if (this._velocityAxisGeneralView != null)
                {
                    this._velocityAxisGeneralView.Dispose();
                    this._velocityAxisGeneralView = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The view is set as the host's child, and the host is added to Controls while layout is
        /// suspended.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new CustomizedElementHost();
            this._velocityAxisGeneralView = new VelocityAxisGeneralView();

            this.SuspendLayout();
            // 
            // elementHost
            //

            this.elementHost.Child = this._velocityAxisGeneralView;


            // 
            // VelocityAxisGeneralPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);

            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
        }
    }
}
