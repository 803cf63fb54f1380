/*
 * Hosts the user interface of a DTM function inside an editor view. The DTM supplies one of four
 * things, which this control docks to fill itself: a managed control, an ActiveX control wrapped
 * in an ActiveXHost, a WPF element or a WinForms control. Initialize and SetCallback must run
 * before the window handle exists, because OnHandleCreated uses the editor and function to lock
 * the DTM instance and execute the function, unless delayed init is set. Closing can start from
 * the frame's ViewClosing event, from the DTM calling CloseWindow, or from handle destruction or
 * disposal through CloseDtmAndDispose. All three paths share _bCloseRequested: once it is set,
 * OnViewClosing and CloseDtmAndDispose skip their work, and CloseWindow at most repeats its
 * storage cleanup.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.ActiveX;
using PELTELOR.ElreVia.Core;
using System.Windows;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.Core.Views;
using Fdt.Dtm.Functions;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public class DtmHostControl : UserControl, IEnvironmentWindow
	{
		/// <summary>
		/// Set by Initialize; FunctionId, OnHandleCreated and CloseWindow dereference both fields,
		/// so Initialize must come first.
		/// </summary>
		private DtmEditor _dtmEditor;
		private UiFunction _function;

		/// <summary>
		/// AddActiveXControl sets one of these two fields: the host for an ActiveX type, or the
		/// control for a type deriving from Control. Disposal and handle destruction only talk to
		/// the DTM while one of them is set.
		/// </summary>
		private ActiveXHost _activeXHost;
		private Control _activeXControl;

		private IEnvironmentWindowCallback _callback;
		/// <summary>
		/// Set once a close has been sent or started. OnViewClosing resets it when the close is
		/// vetoed, so a later close can try again.
		/// </summary>
		private bool _bCloseRequested;
		/// <summary>
		/// When true, OnHandleCreated does nothing, and AddActiveXControl adds a managed control
		/// itself.
		/// </summary>
		private bool _bDelayedInit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// Used to host a control that requires hwnd (e.g. DataGrid)
		/// </summary>
		private ElementHost _wpfHost;

		#region Public Methods

		public DtmHostControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		    // Subscribed only when the frame supports IFrame4. The handler is removed in
		    // OnViewClosing after a successful or forced close, and in Dispose.
		    if (APEnvironment.Engine.Frame is IFrame4)
		        ((IFrame4)APEnvironment.Engine.Frame).ViewClosing +=  new ViewCancelEventHandler(OnViewClosing);
		}


		/// <summary>
		/// Sends a forced CloseRequest(true) to the DTM and disposes whichever control it supplied.
		/// The flag is set first, so this runs at most once. If the request throws, the method
		/// returns without disposing and the flag stays set. The host is disposed only when its OCX
		/// is a runtime COM wrapper (type name __ComObject). Without a callback, only the flag is
		/// set.
		/// </summary>
		void CloseDtmAndDispose()
		{
            if (!_bCloseRequested)
            {
                _bCloseRequested = true;
                // Release callback for DTM to close dialog.
                if (_callback != null)
                {
                    try
                    {
                        _callback.CloseRequest(true);
                    }
                    catch
                    {
                        return;
                    }

                    if (_activeXHost != null)
                    {
                        try
                        {
                            object obj = _activeXHost.GetOcx();
                            if (obj != null)
                            {
                                Type theType = obj.GetType();
                                if (theType != null && theType.Name == "__ComObject")
                                {
                                    try
                                    {
                                        if (!_activeXHost.Disposing)
                                            _activeXHost.Dispose();
                                    }
                                    catch
                                    {
                                        ;
                                    }
                                    finally
                                    {
                                        // Cleared even when Dispose throws, so no later path
                                        // touches the old host.
                                        _activeXHost = null;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            ;
                        }
                    }
                    else if (_activeXControl != null)
                    {
                        if (!_activeXControl.Disposing)
                            _activeXControl.Dispose();
                    }
                }

            }// if (!_bCloseRequested)
        }

		internal void Initialize(DtmEditor dtmEditor, UiFunction function, bool bDelayedInit)
		{
			_dtmEditor = dtmEditor;
			_function = function;
			_bDelayedInit = bDelayedInit;
        }

	    /// <summary>
	    /// Receives ViewClosing for every view, but acts only when sender is this control or one of
	    /// its ancestors, found by walking Parent upwards. Each break leaves the loop and lets
	    /// closing continue, or stay cancelled, without disposing anything.
	    /// </summary>
	    void OnViewClosing(object sender, ViewCancelEventArgs e)
	    {  
            if (_bCloseRequested)
                return;
	        for (Control c = this; c != null; c = c.Parent)
	        {
	            if (c == sender)
	            {

	                var ev = e.View as IEditorView;
	       
	                if (ev == null)
	                    break;

	                // Acts only when a callback exists and the closing view edits the same object
	                // (matched by ObjectGuid) as this DTM editor.
	                if (_callback == null || _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid != ev.Editor.ObjectGuid)
	                    break;

	                try
	                {
	                    // A non-forced request is tried first. If the DTM throws, the catch block
	                    // decides between cancelling and forcing.
	                    _bCloseRequested = true;
	                    // Release callback for DTM to close dialog.
	                    _callback.CloseRequest(false);

	                    if (APEnvironment.Engine.Frame is IFrame4)
	                        ((IFrame4)(APEnvironment.Engine.Frame)).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
	                }
	                catch
	                {
                        #region try closing the editor at 2nd time

                        // A device whose dtmDontForceOperations attribute is exactly "TRUE" is
                        // never forced. The user is informed, the view close is cancelled and the
                        // flag is reset.
                        bool bIsSuperDevice = false;
                        string strDeviceName = string.Empty;
                        if (APEnvironment.ObjectMgr.ExistsObject(_dtmEditor.ConnectorEditorFrame.Editor.ProjectHandle, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid))
                        {
                            var deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_dtmEditor.ConnectorEditorFrame.Editor.ProjectHandle, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid).Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
                            if (deviceObject != null && deviceObject.Attributes["dtmDontForceOperations"] == "TRUE")
                            {
                                strDeviceName = deviceObject.MetaObject.Name;
                                bIsSuperDevice = true;
                            }
                        }
                        if (bIsSuperDevice)
                        {
                            APEnvironment.MessageService.Information(string.Format(Strings.ErrorDtmDoesNotCloseUI, strDeviceName), "Error_DtmRefusesClosingOfUI");
                            e.Cancel = true;
                            _bCloseRequested = false;
                            break;
                        }

                        // For other devices the error is logged and the user chooses. Yes forces
                        // CloseRequest(true) and lets the view close; No cancels the close and
                        // resets the flag.
                        string strMessage = string.Format(Strings.ErrorClosingDtmGui, ((IView)_dtmEditor.ConnectorEditorFrame).Caption);
                        FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.ERROR, ToString(), strMessage, null);
                        if (APEnvironment.MessageService.Prompt(strMessage, PromptChoice.YesNo, PromptResult.Yes, "Prompt_ErrorClosingDtmGui") == PromptResult.Yes)
                        {
                            try
                            {
                                _callback.CloseRequest(true);
                            }
                            catch
                            {
                                ;
                            }

                            if (APEnvironment.Engine.Frame is IFrame4)
                                ((IFrame4)(APEnvironment.Engine.Frame)).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
                        }
                        else
                        {
                            e.Cancel = true;
                            _bCloseRequested = false;
                            break;
                        }

                        #endregion
                    }

                    // Reached after a successful or forced close. An ActiveX host is disposed only
                    // if its OCX is a COM wrapper, and is cleared either way; a managed control is
                    // disposed unless already disposing. Both branches return.
                    if (_activeXHost != null)
	                {
	                    try
	                    {
	                        object obj = _activeXHost.GetOcx();
	                        if (obj != null)
	                        {
	                            Type theType = obj.GetType();
	                            if (theType != null && theType.Name == "__ComObject")
	                            {
	                                try
	                                {
	                                    if (!_activeXHost.Disposing)
	                                        _activeXHost.Dispose();
	                                }
	                                catch
	                                {
	                                    ;
	                                }
	                            }
	                        }
	                    }
	                    catch
	                    {
	                        ;
	                    }
	                    _activeXHost = null;
	                    return;
	                }
	                else if (_activeXControl != null)
	                {
	                    if (_activeXControl.Disposing)
	                        return;

	                    _activeXControl.Dispose();
	                    return;
	                }

	            }

            }
	    }

	    /// <summary>
	    /// True once the DTM was asked to close this window, e.g. after the DTM closed it itself.
	    /// </summary>
	    internal bool CloseRequested
	    {
	        get { return _bCloseRequested; }
	    }

	    internal int FunctionId
		{
			get
			{
				return _function.FunctionId;
			}
		} 

		/// <summary>
		/// Without a callback, OnViewClosing lets views close without asking the DTM, and
		/// CloseDtmAndDispose only sets the flag.
		/// </summary>
		internal void SetCallback(IEnvironmentWindowCallback callback)
		{
			_callback = callback;
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// Unless delayed init is set, this locks the DTM instance, gets a proxy for the edited
		/// object and executes the UI function. If a managed control is set afterwards, it is added
		/// here, and ResumeLayout balances the SuspendLayout from AddActiveXControl. Proxy and
		/// instance are released even when execution fails; the failure is only logged.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);

			if(_bDelayedInit)
				return;

			DtmInstanceController.LockDtmInstance(_dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid, false, true, false, true, false);

			
			OEMFDTContainer.Runtime.IDTMProxy dtmProxy = FdtIntegration.Singleton.GetDtmProxy(_dtmEditor.ConnectorEditorFrame.Editor.ProjectHandle, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid);
			if (dtmProxy != null)
			{
				try
				{
					dtmProxy.ExecuteFunction(_function);
					if(_activeXControl!=null)
					{
						Controls.Add(_activeXControl);
						ResumeLayout();
					}
				}
				catch
				{
					FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.ERROR, ToString(), Strings.ErrorExecutingDtmFunction);
				}

				DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid);
			}

		}

	 	/// <summary>
	 	/// Closes the DTM UI before the base handle teardown, but only while a hosted ActiveX or
	 	/// managed control exists.
	 	/// </summary>
	 	protected override void OnHandleDestroyed(EventArgs e)
		{
			if(_activeXHost!=null || _activeXControl!=null)
				CloseDtmAndDispose();

			
			base.OnHandleDestroyed (e);
		}

		#endregion Protected Methods

		#region IDtmWindow Members

		/// <summary>
		/// Creates the DTM UI from a ProgID. A type deriving from Control is created directly; if
		/// its InProcServer32 registry key names a RuntimeVersion such as "v4.0.30319", the first
		/// character is dropped to give 4.0.30319, and creation throws when the running CLR is
		/// older. Any other type is hosted by CLSID in an ActiveXHost, and the underlying OCX
		/// object is returned. The method returns null when the managed type yields no Control.
		/// </summary>
		public object AddActiveXControl(string progID)
		{
			SuspendLayout();

			Type theType = Type.GetTypeFromProgID(progID);
			theType.GUID.ToString();

			if(theType.IsSubclassOf(typeof(Control)))
			{
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
					string.Format("CLSID\\{0}\\InProcServer32", theType.GUID.ToString("B")));

				if(key != null)
					using(key)
					{
						string requiredVersion = (string)key.GetValue("RuntimeVersion");
						if(requiredVersion != null)
						{
							Version version = new System.Version(requiredVersion.Substring(1));
							if(Environment.Version < version)
								throw new InvalidOperationException(Strings.ErrorWrongDotNetVersion);
						}
					}
                _activeXControl = Activator.CreateInstance(theType) as Control;
				if(_activeXControl != null)
				{
					_activeXControl.TabIndex = 0;
					_activeXControl.Dock = DockStyle.Fill;
					// Sizes this control to the created control's size, so the view starts at the
					// DTM's own dimensions.
					ClientSize = new System.Drawing.Size(_activeXControl.Size.Width, _activeXControl.Size.Height);

					// With delayed init, OnHandleCreated skips adding the control, so it is added
					// here; otherwise OnHandleCreated adds it.
					if(_bDelayedInit && _activeXControl!=null)
					{
						Controls.Add(_activeXControl);
						ResumeLayout();
                    }

					return (object) _activeXControl;
				}
			}
			else
			{
				_activeXHost = new ActiveXHost(theType.GUID.ToString());
				if(_activeXHost != null)
				{
					_activeXHost.BeginInit();

					((Control)_activeXHost).TabIndex = 0;
			
					Controls.Add(_activeXHost);

					_activeXHost.EndInit();

					_activeXHost.Dock = DockStyle.Fill;
					ClientSize = new System.Drawing.Size(_activeXHost.Size.Width, _activeXHost.Size.Height);

					ResumeLayout();

					return (object) _activeXHost.GetOcx();
				}
			}
			return null;
		}

		/// <summary>
		/// Called when the DTM closes its window. The first time, it sets the flag, raises
		/// editor-closed, removes the function from storage and refreshes pages. It then removes
		/// the function's tab from each editor view of the object, also closing those views when
		/// CloseDtmFunctionsWithEditor is set; both steps are skipped when the function has no page
		/// name. If a close was already requested, only the event, storage removal and refresh are
		/// repeated, and only under that same setting.
		/// </summary>
		public void CloseWindow()
		{
            if (!_bCloseRequested)
            {
                _bCloseRequested = true;

                FdtIntegration.Singleton.TriggerDtmEditorClosed(_dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid);


                //remove function from storage
                FdtIntegration.Singleton.DtmFunctionStorage.RemoveFunctionFromStorage(_function, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid.ToString());

                _dtmEditor.RefreshPages();

                IEditorView[] views = APEnvironment.Engine.Frame.GetEditorViews(_dtmEditor.ConnectorEditorFrame.Editor.ProjectHandle, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid);
                string sPageName = FdtHelper.GetNameForFdtFunction(_function);
                if (!string.IsNullOrEmpty(sPageName))
                {
                    foreach (IEditorView view in views)
                    {
                        PELTELOR.ElreVia.DeviceEditor.IEditorTabManager tabManager = view.Editor as PELTELOR.ElreVia.DeviceEditor.IEditorTabManager;
                        if (tabManager != null)
                            tabManager.RemoveEditorTab(_dtmEditor, sPageName);

                        if (FdtIntegration.Singleton.CloseDtmFunctionsWithEditor)
                            APEnvironment.Engine.Frame.CloseView(view);
                    }
                }
            }
            else
            {
                if (FdtIntegration.Singleton.CloseDtmFunctionsWithEditor)
                {
                    FdtIntegration.Singleton.TriggerDtmEditorClosed(_dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid);


                    //remove function from storage
                    FdtIntegration.Singleton.DtmFunctionStorage.RemoveFunctionFromStorage(_function, _dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid.ToString());

                    _dtmEditor.RefreshPages();
                }
            }
        }

	    public void Resize(int length, int width)
		{
		} 
		
		/// <summary>
		/// Always reports resizable; the setter ignores its value.
		/// </summary>
		public bool Sizable
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		/// <summary>
		/// Each call creates a new fill-docked ElementHost. Earlier hosts stay in Controls; only
		/// the field is replaced.
		/// </summary>
		public void AddWPFControl(System.Windows.UIElement wpfControl)
		{
			_wpfHost = new ElementHost();
			_wpfHost.Dock = DockStyle.Fill;
			_wpfHost.Child = wpfControl;
			this.Controls.Add(_wpfHost);
		}

		public void AddWinFormsControl(System.Windows.Forms.Control control)
		{
			this.Controls.Add(control);
		}
		
		public void RequestFocus()
		{
		} 
		
		#endregion IDtmWindow Members

		#region Control Members

		/// <summary>
		/// Unsubscribes from ViewClosing only when disposing is true, but closes the DTM UI on both
		/// disposal paths whenever a hosted control exists.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				if (APEnvironment.Engine.Frame is IFrame4)
					((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
			}
			
			if(_activeXHost!=null || _activeXControl!=null)
				CloseDtmAndDispose();

			base.Dispose( disposing );
		}
		#endregion Control Members

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DtmHostControl));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightGray;
            this.Name = "DtmHostControl";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
