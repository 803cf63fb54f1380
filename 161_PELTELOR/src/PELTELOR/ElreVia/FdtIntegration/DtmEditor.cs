/*
 * DtmEditor supplies a device object's editor pages: a main page plus one page for each DTM
 * function stored under the object's GUID, and optionally a default function page. The constructor
 * subscribes to the FdtIntegration singleton's AddingNewDtmFunction event, and Dispose removes
 * that subscription. Reload tries to lock the DTM instance, which decides read-only mode, then
 * builds the main page and calls RefreshPages to rebuild the page list. When a function is added
 * for this editor, OnAddingDtmFunction retries the lock if needed, stores the function, refreshes
 * the pages and adds or selects its tab. ConnectorEditorFrame must be set before Reload, because
 * both Reload and RefreshPages dereference it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using OEMFDTContainer;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Communication;

using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Communication;
using Fdt.Ftstore;

namespace PELTELOR.ElreVia.FdtIntegration
{
	#region DtmEditor
	/// <summary>
	/// Summary description for Dtm Editor.
	/// </summary>
	public class DtmEditor : IConnectorEditor, IBaseDeviceEditor, IDisposable, ICustomBaseDeviceEditor
	{
		#region Constructor

		/// <summary>
		/// Creates a new DTM editor.
		/// </summary>
		/// <param name="nBusType"></param>
		public DtmEditor(int nBusType)
		{
            // Each instance takes the current value of the shared static counter, so the first
            // editor gets 0, the next 1, and so on.
            _aInstanceNr = instanceCounter;
            instanceCounter++;

			_nBusType = nBusType;
			// The singleton holds this handler, so Dispose must run or the editor keeps receiving
			// events.
			FdtIntegration.Singleton.AddingNewDtmFunction += new AddingDtmFunctionEventHandler(OnAddingDtmFunction);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// A new delegate instance still removes the handler, because delegate equality
			// compares the target and the method.
			FdtIntegration.Singleton.AddingNewDtmFunction -= new AddingDtmFunctionEventHandler(OnAddingDtmFunction);
		}

		#endregion

		#region Implementation of IConnectorEditor

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _connectorEditorFrame; }
			set
			{
				// Null assignments are ignored, so a frame cannot be cleared once it is set.
				if (value == null)
					return;

				_connectorEditorFrame = value;
			}
		}

        public int ConnectorId
		{
			get {return _nConnectorId;}
			set { _nConnectorId = value; }
		}

		#endregion

		#region Implementation of IBaseDeviceEditor

        public HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

        public bool HideGenericEditor
		{
			get {return true;}
		}

        public IEditorPage[] Pages
		{
			// ToArray returns a snapshot, so arrays already handed out do not change on a later
			// RefreshPages.
			get {return _editorPages.ToArray();}
		}

        public void Reload()
		{
            // The editor is read-only whenever the lock for this object's GUID cannot be taken.
            _bReadOnly = !DtmInstanceController.LockDtmInstance(ConnectorEditorFrame.Editor.ObjectGuid, false, true, false, false, false);

            _dtmMainEditorPage = new DtmMainEditorPage(_bReadOnly);
			_dtmMainEditorPage.ConnectorEditorFrame = ConnectorEditorFrame;
			_dtmMainEditorPage.ConnectorId = ConnectorId;
			_dtmMainEditorPage.BusType = _nBusType;
			_dtmMainEditorPage.Reload();
			// This must follow the main page assignment, because RefreshPages puts that page
			// first.
			RefreshPages();
		}

        public void Save(bool bCommit)
		{
			// Only the main page is saved, and Reload must have run first, since the main page is
			// created there.
			_dtmMainEditorPage.Save(bCommit);
		}
		#endregion

		#region internal Functions and events

		internal void RefreshPages()
		{
			// The list is rebuilt from scratch on every refresh.
			_editorPages.Clear();
			DtmFunctionStorage functionStorage = FdtIntegration.Singleton.DtmFunctionStorage;
			List<UiFunction> lFunctionList = functionStorage.GetFunctionList(_connectorEditorFrame.Editor.ObjectGuid.ToString());
            if (_dtmMainEditorPage != null)
            {
                _editorPages.Add(_dtmMainEditorPage);
            }

            // A read-only editor shows only the main page.
            if (_bReadOnly)
                return;

            //prüfen ob noch genug HEAP vorhanden ist, um normal Funktionen ausführen zu können
            if (FdtOptionHelper.RestrictDtmInstanceCount && !DtmInstanceController.CheckMinimumFreeMemory()) 
            { 
                // When the memory check fails, only the main page remains and an error is logged.
                string message = String.Format(Strings.ErrorExecutingDtmFunction_NotEnoughMemory, Strings.CommandCheckDtmInstances_Name);
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), message);
                return; 
            }
            
            int nFunctionDefaultId = -1;
            // The default function is looked up at most once per editor, because the flag is set
            // on a match even if no page results.
            if (FdtIntegration.Singleton.OpenDefaultDtmFuncWithEditor && !_bOpenedDefaultDtmFuncWithEditor ) 
            {   
                List<FunctionItem> lFunctionItems = FdtIntegration.Singleton.GetDtmFunctionItems(_connectorEditorFrame.Editor.ProjectHandle, _connectorEditorFrame.Editor.ObjectGuid, out nFunctionDefaultId);
                if (lFunctionItems != null && lFunctionItems.Count > 0 && nFunctionDefaultId > -1)
                {
                    foreach (FunctionItem item in lFunctionItems)
                    {
                        if (item is UiFunction && ((ExecutableFunction)((UiFunction)item)).FunctionId == nFunctionDefaultId)
                        {
                            _bOpenedDefaultDtmFuncWithEditor = true;
                            // This may return a page already in the list with the same name
                            // instead of a new page.
                            DtmEditorPage editorPage = CreateDtmFunctionPageWithChecks(item as UiFunction);
                            if (editorPage != null)
                            {
                                _editorPages.Add(editorPage);
                                _defaultDtmFunctionPage = editorPage;
                                _nDefaultDtmFunctionId = nFunctionDefaultId;
                            }
                            break;
                        }
                    }
                }
            }
            else if (_defaultDtmFunctionPage != null && !_defaultDtmFunctionPage.DtmHostControl.CloseRequested)
            {
                // Later refreshes reuse the cached default page until its host control requests
                // closing, and its id is then skipped in the loop below.
                _editorPages.Add(_defaultDtmFunctionPage);
                nFunctionDefaultId = _nDefaultDtmFunctionId;
            }
            
		    // Pages for stored functions are added after the default page; the default id is
		    // skipped so it is not added twice. When the default was neither looked up nor
		    // shown again, the id stays at -1 and nothing is skipped.
		    if (lFunctionList != null)
			    for (int i = 0; i < lFunctionList.Count; i++)
				    if (((ExecutableFunction)lFunctionList[i]).FunctionId != nFunctionDefaultId)
				    {
					    DtmEditorPage editorPage = CreateDtmFunctionPageWithChecks(lFunctionList[i] as UiFunction);
					    if (editorPage != null)
					    {
						    _editorPages.Add(editorPage);
					    }
				    }
		}

		private void OnAddingDtmFunction(object sender, DtmFunctionEventArgs e)
		{
			// Only events for this editor's own device editor are handled.
			if (e.Editor.Equals(this.ConnectorEditorFrame.Editor))
            {
                if (_bReadOnly)
                {
                    // Retrying the lock lets a read-only editor become editable, and the main page
                    // then reloads with the new state.
                    _bReadOnly = !DtmInstanceController.LockDtmInstance(ConnectorEditorFrame.Editor.ObjectGuid, false, true, false, false, false);
                    _dtmMainEditorPage.ReadOnly = _bReadOnly;
                    _dtmMainEditorPage.Reload();
                }

				IEditorTabManager editorTabManager = e.Editor as IEditorTabManager;
				if (editorTabManager != null) //Shared DTM tabs and single DTM tabs
				{
					int nFunctionDefaultId = -1;
					// The default id returned here is not used; functions are matched against the
					// event's FunctionId instead.
					List<FunctionItem> lFunctionItems = FdtIntegration.Singleton.GetDtmFunctionItems(e.Editor.ProjectHandle, e.Editor.ObjectGuid, out nFunctionDefaultId);
					if (lFunctionItems != null && lFunctionItems.Count > 0)
					{
						foreach (FunctionItem item in lFunctionItems)
						{
							if (item is UiFunction && ((ExecutableFunction)((UiFunction)item)).FunctionId == e.FunctionId)
							{
								// When the storage call reports false, no page or tab is added,
								// but the function's tab is still selected.
								if(FdtIntegration.Singleton.DtmFunctionStorage.AddFunctionToStorage(item as UiFunction, e.Editor.ObjectGuid.ToString()))
								{
									RefreshPages();
									editorTabManager.AddEditorTab(this, e.FunctionName);
								}
								editorTabManager.SelectEditorTab(e.FunctionName);
								// Handling stops at the first function whose id matches.
								return;
							}
						}
					}
				}
			}

		}

		private DtmEditorPage CreateDtmFunctionPageWithoutChecks(UiFunction function)
		{
			if (function != null)
			{
				string sName = FdtHelper.GetNameForFdtFunction(function);
				return new DtmEditorPage(this, function, sName, false);
			}
			return null;
		}

		/// <summary>
		/// Reuse goes by page name: for a function named "Setup", an existing page named "Setup" is
		/// returned. An empty name never matches, so a new page is created.
		/// </summary>
		private DtmEditorPage CreateDtmFunctionPageWithChecks(UiFunction function)
		{
			if (_editorPages != null && function != null)
			{
				string sName = FdtHelper.GetNameForFdtFunction(function);
				foreach (IEditorPage page in _editorPages)
				{
					if (!String.IsNullOrEmpty(sName))
					{ 
						if (page.PageName == sName)
						{
							return page as DtmEditorPage;
						}
					}
				}
			}
			return CreateDtmFunctionPageWithoutChecks(function);
		}

		/// <summary>
		/// This adds a page without the name check, and the next RefreshPages drops it because that
		/// method clears the list.
		/// </summary>
		internal DtmEditorPage AddDtmFunctionPage(UiFunction function)
		{
			DtmEditorPage retValue = null;
			if (function != null)
			{
				string sName = FdtHelper.GetNameForFdtFunction(function);
				retValue = new DtmEditorPage(this, function, sName, true);
				_editorPages.Add(retValue);
			}
			return retValue;
		}

		#endregion

        /// <summary>
        /// Always true for this editor.
        /// </summary>
        public bool SkipReload
        {
            get { return true; }
        }

        #region members

		private IConnectorEditorFrame _connectorEditorFrame;
		private int _nConnectorId;
		/// <summary>
		/// Filled only by RefreshPages and AddDtmFunctionPage.
		/// </summary>
		private List<IEditorPage> _editorPages = new List<IEditorPage>();
		private DtmMainEditorPage _dtmMainEditorPage;
		private int _nBusType;
        private bool _bReadOnly;

        /// <summary>
        /// Shared by all instances and never reset.
        /// </summary>
        private static int instanceCounter;
        private int _aInstanceNr;
        private bool _bOpenedDefaultDtmFuncWithEditor;
        private DtmEditorPage _defaultDtmFunctionPage;
        /// <summary>
        /// Stays at -1 until a default function page has been created.
        /// </summary>
        private int _nDefaultDtmFunctionId = -1;


        #endregion
    }
	#endregion
}
