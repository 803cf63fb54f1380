/*
 * Provides a command that starts a DTM parameter upload for the selected object. Enabled records
 * the project handle and object GUID, locks the instance and obtains a DTM proxy. It requires
 * upload support, a proxy that is not busy, and a DTMState of online, offline or background scan.
 * Once a proxy is obtained, it goes to DisposeDtmProxyAndInstance on every path. ExecuteBatch
 * calls ParameterUpload with the stored handle and GUID without checking the selection again, so
 * its target is whatever Enabled last recorded.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
  [TypeGuid("{F5793D5B-11B2-46aa-9C01-97DFE0FE6FD0}")]
  public class ParameterUploadCommand : IStandardCommand
  {
    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = {"fdt", "parameterupload"};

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
      get { return ParameterUploadCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandDtmParameterUpload_Name; }
    }

    /// <summary>
    /// Enabled writes these through out parameters and ExecuteBatch reads them. They keep their
    /// earlier values only when the project load check fails first.
    /// </summary>
    private int _nProjectHandle;
    private Guid _objectGuid;
    
    public bool Enabled
    {
       get
       {
          if (FdtIntegration.Singleton.CheckProjectLoadFinished() && 
              FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid) &&
              DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
          {
             OEMFDTContainer.Runtime.IDTMProxy dtmProxy = FdtIntegration.Singleton.GetDtmProxy(_nProjectHandle, _objectGuid);
             if (dtmProxy != null)
             {
                // Both uploadNotSupported and the combined uploadDownloadNotSupported value
                // exclude the command; download-only restrictions do not.
                if ((dtmProxy.SupportedOnlineTransfer != Fdt.Dtm.SupportedTransfer.uploadNotSupported) &&
                    (dtmProxy.SupportedOnlineTransfer != Fdt.Dtm.SupportedTransfer.uploadDownloadNotSupported))
                {
                   // While the proxy is busy, the upload stays disabled.
                   if (dtmProxy.IsBusy == false)
                   {
                      OEMFDTContainer.Runtime.DTMStateEnum dtmStateValue;
                      dtmStateValue = dtmProxy.DTMState;
                      // Any other state disables the command and falls through to the disposal
                      // below.
                      if ((dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_ONLINE)
                        || (dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_OFFLINE)
                        || (dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_BACKGROUNDSCAN))
                      {
                         // The proxy is disposed before returning true, so ExecuteBatch relies
                         // only on the stored handle and GUID.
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
       // The third argument is always true, and the target is the object recorded by the most
       // recent Enabled read.
       FdtIntegration.Singleton.ParameterUpload(_nProjectHandle, _objectGuid, true);
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }


    public string Name
    {
       get { return Strings.CommandDtmParameterUpload_Name; }
    }

    public bool IsVisible(bool bContextMenu) { return true; }
    public void RemovedFromUI()
    {
    }

    public System.Drawing.Icon SmallIcon
    {
      get { return null; }
    }

    public string ToolTipText
    {
      get { return this.Name; }
    } 

    #endregion

  }
}
