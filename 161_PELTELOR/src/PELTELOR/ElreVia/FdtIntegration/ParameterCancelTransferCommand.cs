/*
 * Provides a command that cancels a running parameter transfer on the selected DTM. Enabled
 * records the project handle and object GUID, locks the instance and fetches a DTM proxy. It
 * returns true only when that proxy supports some online transfer and reports IsBusy. Once a proxy
 * is obtained, it is passed to DisposeDtmProxyAndInstance on every path. ExecuteBatch reuses the
 * stored handle and GUID without checking the selection again.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
  [TypeGuid("{7612370F-1D8B-4cdd-8634-AA6336984A51}")]
  public class ParameterCancelTransferCommand : IStandardCommand
  {
       // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = {"fdt", "parametercanceltransfer"};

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
      get { return ParameterCancelTransferCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandDtmParameterCancelTransfer_Name; }
    }

    /// <summary>
    /// Written by Enabled through out parameters and read by ExecuteBatch, so ExecuteBatch acts on
    /// the object seen at the last Enabled read.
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
             // A null proxy skips disposal and leaves the command disabled.
             if (dtmProxy != null)
             {
                // Only the combined uploadDownloadNotSupported value rules the command out;
                // support for upload alone or download alone still allows a cancel.
                if (dtmProxy.SupportedOnlineTransfer != Fdt.Dtm.SupportedTransfer.uploadDownloadNotSupported)
                {
                   if (dtmProxy.IsBusy == true)
                   {
                      // The proxy is disposed before returning true, so ExecuteBatch works only
                      // from the stored handle and GUID, not from this proxy.
                      DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
                      return true;
                   }
                }
                // This disposal is reached when the proxy is not busy or supports no online
                // transfer.
                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
             }
          }
          return false;
       }
    }

    public void ExecuteBatch(string[] arguments)
    {
       // Uses the handle and GUID from the most recent Enabled read.
       FdtIntegration.Singleton.ParameterCancelTransfer(_nProjectHandle, _objectGuid);
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }

    public string Name
    {
       get { return Strings.CommandDtmParameterCancelTransfer_Name; }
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
