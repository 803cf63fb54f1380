/*
 * Hosts a DTM user interface in a modal form, filled by one of three kinds of content.
 * AddActiveXControl creates a .NET control directly, or wraps a COM ActiveX control in
 * ActiveXHost. AddWPFControl and AddWinFormsControl add WPF or WinForms controls. Closing is
 * coordinated through the callback given to SetCallback: a user close asks the DTM with
 * CloseRequest(false), while CloseWindow is the path for the DTM closing itself. Both paths set
 * _bCloseRequested, so the close sequence runs once, and both notify FdtIntegration that the
 * editor for _objectGuid has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.ActiveX;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.FdtIntegration
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    /// <summary>
    /// definition of the Dtm-Modal-Host-Window-Control for all DTM UI elements
    /// </summary>
    public partial class DtmModalHostControl : Form, IEnvironmentDialog, IEnvironmentWindow
    {
        /// <summary>
        /// Set by the first of OnClosing or CloseWindow; once true, later closes skip the callback
        /// and the editor-closed notification.
        /// </summary>
        private bool _bCloseRequested;
        private ActiveXHost _activeXHost;
        private Control _activeXControl;
        private IEnvironmentWindowCallback _callback;
        private bool _bSizable = true;
        private string _stDtmName = string.Empty;
        private Guid _objectGuid = Guid.Empty;

        #region Construction
        public DtmModalHostControl(string stDtmNameInBrackets, string stCaption, bool bSizable, Guid objectGuid)
        {
            InitializeComponent();
            this.Text = stDtmNameInBrackets + stCaption;
            this.Sizable = bSizable;
            this._bSizable = bSizable;
            // Strips the first character and the last two, e.g. "[Dev] " (6 chars) gives
            // Substring(1, 3) = "Dev"; shorter strings leave _stDtmName empty.
            if (stDtmNameInBrackets != string.Empty && stDtmNameInBrackets.Length > 3)
            {
                _stDtmName = stDtmNameInBrackets.Substring(1, stDtmNameInBrackets.Length - 3);
            }
            _objectGuid = objectGuid;
            
        }
        #endregion //construction


        #region Methods: Public

        public void ShowModal()
        {
            try
            {
                // Any exception from ShowDialog is swallowed, so ShowModal returns normally either
                // way.
                this.ShowDialog(this.Owner);
            }
            catch
            {
            }
        }
        public void RequestFocus()
        { }

        /// <summary>
        /// add an ActiveX control
        /// </summary>
        /// <param name="progID">prog ID of the active x control</param>
        /// <returns>ActiveX control</returns>
        public object AddActiveXControl(string progID)
        {
            SuspendLayout();

            // Yields null for an unregistered ProgID, in which case neither branch runs and the
            // method returns null.
            Type controlType = Type.GetTypeFromProgID(progID);

            // Check if it is a full .NET control
            if (controlType != null && controlType.IsSubclassOf(typeof(Control)) == true)
            {
                // The class GUID is formatted with braces ("B") to match the registry key name; a
                // missing key or RuntimeVersion value skips the version check.
                using (RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey(String.Format("CLSID\\{0}\\InProcServer32", controlType.GUID.ToString("B"))))
                {
                    if (clsidKey != null)
                    {
                        string ver = (string)clsidKey.GetValue("RuntimeVersion");

                        if (ver != null)
                        {
                            // Drops the leading character, e.g. "v4.0.30319" becomes Version
                            // 4.0.30319, compared against the running CLR.
                            Version runtimeVersion = new Version(ver.Substring(1));

                            if (Environment.Version < runtimeVersion)
                                throw new InvalidOperationException(Strings.ErrorWrongDotNetVersion);
                        }
                    }
                }

                _activeXControl = (Control)Activator.CreateInstance(controlType);

                if (_activeXControl != null)
                {
                    _activeXControl.TabIndex = 0;

                    _activeXControl.Dock = DockStyle.Fill;
                    
                    // The form's client area takes the control's initial size, so the dialog opens
                    // at the size the DTM designed; Fill docking then tracks later resizes.
                    this.ClientSize = new Size(_activeXControl.Size.Width, _activeXControl.Size.Height);
                    this.Controls.Add(_activeXControl);

                    ResumeLayout();

                    return _activeXControl;
                }
            }
            else if (controlType != null)
            {
                // Any registered type that is not a WinForms Control is treated as COM and hosted
                // by its CLSID.
                _activeXHost = new ActiveXHost(controlType.GUID.ToString()); 

                // BeginInit/EndInit bracket the addition to Controls so the host finishes
                // initializing only once it has a parent.
                _activeXHost.BeginInit();

                _activeXHost.TabIndex = 0;

                this.Controls.Add(_activeXHost);

                _activeXHost.EndInit();

                _activeXHost.Dock = DockStyle.Fill;

                this.ClientSize = new Size(_activeXHost.Size.Width, _activeXHost.Size.Height);

                ResumeLayout();

                // Returns the hosted COM object rather than the host, so the caller talks to the
                // DTM control itself.
                return _activeXHost.GetOcx();
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Overridden function handling close or close command of the dialog
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Only the first close attempt asks the DTM. If CloseRequest(false) throws, the user
            // is prompted; Yes forces CloseRequest(true), releases the ActiveX content, sets
            // DialogResult OK and notifies FdtIntegration.
            if (!_bCloseRequested) 
            {
                _bCloseRequested = true;
                if (_callback != null)
                {
                    try
                    {
                        _callback.CloseRequest(false);
                    }
                    catch
                    {
                        string stErrorMessage = string.Format(Strings.ErrorClosingDtmGui, _stDtmName);
                        FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), stErrorMessage);
                        if (APEnvironment.MessageService.Prompt(stErrorMessage, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.Yes, "Prompt_ErrorClosingDtmGui") == PromptResult.Yes)
                        {
                            _callback.CloseRequest(true);
                            DisposeActiveX();
                            DialogResult = System.Windows.Forms.DialogResult.OK;
                            FdtIntegration.Singleton.TriggerDtmEditorClosed(_objectGuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting DialogResult on the modal form closes it; because _bCloseRequested is already
        /// true, OnClosing then skips the callback.
        /// </summary>
        public void CloseWindow()
        {
            if (!_bCloseRequested)
            {
                _bCloseRequested = true;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                FdtIntegration.Singleton.TriggerDtmEditorClosed(_objectGuid);
            }
        }

        private void DisposeActiveX() 
        {
            try
            {
                if (_activeXControl != null)
                {
                    if (!_activeXControl.Disposing)
                    {
                        _activeXControl.Dispose();
                    }
                }
                else if (_activeXHost != null)
                {
                    // ActiveXHost cannot be disposed down here directly, 
                    // because we are within the Close event, 
                    // which crashes when ActiveXHost is disposed here.
                    // In this case we can check if the inner COM-object is null,
                    // dispose it and set the control to null.
                    // After this has been done in a Win-DTM, the _activeXHost
                    // is currently no longer considered Disposing == true 
                    // and gets disposed twice afterwards.
                    object theInnerCOMObject = _activeXHost.GetOcx();
                    // Only runs for the host path; the host is disposed and dropped just when the
                    // inner object's type is assignable to the type resolved from the
                    // "__ComObject" ProgID.
                    if (theInnerCOMObject != null)
                    {
                        // (only reasonable for COM proxies)
                        Type proxyType = System.Type.GetTypeFromProgID("__ComObject");
                        if (proxyType.IsAssignableFrom(theInnerCOMObject.GetType()) == true)
                        {
                            if (!_activeXHost.Disposing)
                            {
                                _activeXHost.Dispose();
                            }
                            _activeXHost = null;
                        }
                    }
                }
            }
            catch
            { }
        }

        #region Implementation of IEnvironmentDialog

        /// <summary>
        /// length is used as the height and width as the width; the call is ignored when the dialog
        /// is not sizable.
        /// </summary>
        public void Resize(int length, int width)
        {
            if (this._bSizable == true)
            {
                this.Size = new Size(width, length);
            }
        }

        /// <summary>
        /// Only stores the flag that gates Resize; the form's border style is not changed here.
        /// </summary>
        public bool Sizable
        {
            get
            {
                return _bSizable;
            }
            set
            {
                this._bSizable = value;
            }
        }

        #endregion

        #region implementation of IEnvironmentWindow

        /// <summary>
        /// The WPF element is wrapped in an ElementHost docked to fill the form.
        /// </summary>
        public void AddWPFControl(System.Windows.UIElement control)
        {
            System.Windows.Forms.Integration.ElementHost aux = new System.Windows.Forms.Integration.ElementHost();
            aux.Dock = DockStyle.Fill;
            aux.Child = control;
            this.Controls.Add(aux);
        }

        public void AddWinFormsControl(System.Windows.Forms.Control control)
        {
            this.Controls.Add(control);
        }

        #endregion

        /// <summary>
        /// Without a callback, OnClosing lets the form close without asking the DTM.
        /// </summary>
        internal void SetCallback(IEnvironmentWindowCallback callback)
        {
            _callback = callback;
        }
    }
}
