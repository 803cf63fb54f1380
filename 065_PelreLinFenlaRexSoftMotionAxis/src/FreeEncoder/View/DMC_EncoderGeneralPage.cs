/*
 * Wraps a WPF encoder settings view in a Windows Forms page so the device editor can show it as a
 * general settings page. InitializeComponent builds a CustomizedElementHost whose child is a
 * DMC_EncoderGeneralView. The page passes Initialize, Reload and SetOnlineStatus calls straight to
 * that view. When the control first loads, it asks the view to reload with no sender and no event
 * data. Dispose releases the host, then the view, then the designer container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.View
{
    [TypeGuidAttribute( "{C5B4B85E-B2B2-4478-A784-E1D159090AD5}" )]
    [AssociatedOnlineHelpTopic( "DIADesigner-AX.chm::/dmc_encoder_settings.htm" )]
    [AssociatedOnlineHelpTopic( "DIADesigner-AX.chm::/dmc_encoder_settings.htm" )]
    public class DMC_EncoderGeneralPage : UserControl, IDiaGeneralSettingPage
    {
        public DMC_EncoderGeneralPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the connector context to the hosted view. The page itself keeps no reference to
        /// it.
        /// </summary>
        public void Initialize( IConnectorContext connectorContext )
        {
            _encoderConfigView.Initialize( connectorContext );
        }

        #region IEditorPage Members

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public bool IsOnline { get; set; }

        /// <summary>
        /// Each get builds a new list holding only this page, so a caller that changes the list
        /// does not affect later calls.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                List<Control> controlList = new List<Control>();
                controlList.Add( this );
                return controlList;
            }
        }

        public string PageIdentifier
        {
            get { return Constants.FREE_ENCODER_PAGE_IDENTIFIER; }
        }

        public string PageName
        {
            get { return Resources.ENCODER_CONFIGURATION_PAGE_NAME; }
        }

        public void Reload( object sender, ParameterChangedEventArgs e )
        {
            _encoderConfigView.Reload( sender, e );
        }

        public void SetOnlineStatus( bool isOnline )
        {
            _encoderConfigView.SetOnlineStatus( isOnline );
        }

        /// <summary>
        /// Left empty because none of the page's own fields refer to a device object.
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
        }
        #endregion

        /// <summary>
        /// base.OnLoad runs first so any Load handlers fire before the view gets its reload call
        /// with a null sender and null event data.
        /// </summary>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            // Final load
            _encoderConfigView.Reload( null, null );
        }

        /// <summary>
        /// The host is disposed and detached before the view is disposed. Each field is then set to
        /// null, so a repeated Dispose skips objects that are already released.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing ) 
            {
                if( elementHost != null )
                {
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }

                if ( _encoderConfigView != null )
                {
                    _encoderConfigView.Dispose();
                    _encoderConfigView = null;
                }
                
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new CustomizedElementHost();
            this._encoderConfigView = new DMC_EncoderGeneralView();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Child = _encoderConfigView;
            // 
            // UserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.elementHost );
            this.ResumeLayout( false );

            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private CustomizedElementHost elementHost;
        private DMC_EncoderGeneralView _encoderConfigView;
    }
}
