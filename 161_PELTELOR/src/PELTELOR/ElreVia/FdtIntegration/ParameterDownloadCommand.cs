/*
 * Provides a command that starts a DTM parameter download for the selected object. Enabled records
 * the project handle and object GUID, locks the instance and obtains a DTM proxy. It then checks
 * the proxy in stages: download must be supported, the proxy must not be busy, and its DTMState
 * must be online, offline or background scan. The proxy is passed to DisposeDtmProxyAndInstance
 * whether the checks pass or fail. ExecuteBatch does not query the selection again. It calls
 * ParameterDownload with the stored values, so Enabled must have been read for the current
 * selection beforehand.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
  [TypeGuid("{B151F132-57E4-4813-A227-BCB1C76F97EE}")]
  public class ParameterDownloadCommand :IStandardCommand
  {
    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND ={"fdt", "parameterdownload"};
    

    #region IStandardCommand Members

    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    public void AddedToUI()
    {
    }

    #endregion

    #region ICommand Members

    public string[] BatchCommand
    {
      get { return ParameterDownloadCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandDtmParameterDownload_Name; }
    }

    /// <summary>
    /// Enabled writes these through out parameters and ExecuteBatch reads them. They are
    /// overwritten whenever the selection query runs, even when it returns false.
    /// </summary>
    private int _nProjectHandle;
    private Guid _objectGuid;
    
    public bool Enabled
    {
       get
       {
          // The && stops at the first failed check, so no proxy is requested unless the project is
          // loaded, the selection is DTM-enabled and the lock succeeds.
          if (FdtIntegration.Singleton.CheckProjectLoadFinished() && 
              FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid) &&
              DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
          {
             OEMFDTContainer.Runtime.IDTMProxy dtmProxy = FdtIntegration.Singleton.GetDtmProxy(_nProjectHandle, _objectGuid);
             if (dtmProxy != null)
             {
                // Both downloadNotSupported and the combined uploadDownloadNotSupported value
                // exclude the command; any other SupportedTransfer value passes.
                if ((dtmProxy.SupportedOnlineTransfer != Fdt.Dtm.SupportedTransfer.downloadNotSupported) &&
                    (dtmProxy.SupportedOnlineTransfer != Fdt.Dtm.SupportedTransfer.uploadDownloadNotSupported))
                {
                   // A busy proxy disables the download; the cancel-transfer command enables on a
                   // busy proxy instead.
                   if (dtmProxy.IsBusy == false)
                   {
                      OEMFDTContainer.Runtime.DTMStateEnum dtmStateValue;
                      dtmStateValue = dtmProxy.DTMState;
                      // Any other state leaves the command disabled and falls through to the
                      // disposal below.
                      if ((dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_ONLINE)
                        || (dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_OFFLINE)
                        || (dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_BACKGROUNDSCAN))
                      {
                         // The proxy is disposed before returning true, so ExecuteBatch does not
                         // use it.
                         DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
                         return true;
                      }
                   }
                }
                // Shared disposal for every failed check once a non-null proxy exists.
                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
             }
          }
          return false;
       }
    }

    public void ExecuteBatch(string[] arguments)
    {

       // The handle and GUID come from the last Enabled read, and the third argument is always
       // true here.
       FdtIntegration.Singleton.ParameterDownload(_nProjectHandle, _objectGuid, true);
    }


    // --------------------------------------------------------------------------------------------

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }


    // --------------------------------------------------------------------------------------------

    public string Name
    {
       get { return Strings.CommandDtmParameterDownload_Name; }
    }

    // --------------------------------------------------------------------------------------------

    public bool IsVisible(bool bContextMenu) { return true; }
    public void RemovedFromUI()
    {
    }

    // --------------------------------------------------------------------------------------------

    public System.Drawing.Icon SmallIcon
    {
      get { return null; }
    }

    // --------------------------------------------------------------------------------------------

    public string ToolTipText
    {
      get { return this.Name; }
    } 

    #endregion

  }
}
