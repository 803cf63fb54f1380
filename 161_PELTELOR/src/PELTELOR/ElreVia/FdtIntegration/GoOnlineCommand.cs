/*
 * Provides a command that brings the selected DTM online. Enabled requires a finished project
 * load, a DTM-enabled selection and a successful LockDtmInstanceForCommand call. It returns true
 * only when GetDtmState reports DTM_OFFLINE. ExecuteBatch queries the selection again instead of
 * using the values Enabled stored, and calls GoOnline only when that query succeeds.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
  [TypeGuid("{93426757-3488-4cb2-B0B7-8351451CDC6A}")]
  public class GoOnlineCommand : IStandardCommand
  {
    private static readonly string[] BATCH_COMMAND = { "fdt", "goonline" };
    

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
      get { return GoOnlineCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandDtmGoOnline_Name; }
    }

    private int _nProjectHandle;
    private Guid _objectGuid;
    
    public bool Enabled
    {
       get
       {
          // Short-circuit evaluation means the lock is attempted only after both earlier checks
          // pass.
          if (FdtIntegration.Singleton.CheckProjectLoadFinished() && 
              FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid) &&
              DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
          {
             // DTM_ONLINE, DTM_BACKGROUNDSCAN and every other state leave the command disabled.
             if (FdtIntegration.Singleton.GetDtmState(_nProjectHandle, _objectGuid) == OEMFDTContainer.Runtime.DTMStateEnum.DTM_OFFLINE)
             {
                return true;
             }
          }
          return false;
       }
    }

    public void ExecuteBatch(string[] arguments)
    {

       // The handle and GUID are refreshed here, so the call targets the current selection rather
       // than the one recorded by Enabled.
       if (FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid))
       {
          FdtIntegration.Singleton.GoOnline(_nProjectHandle, _objectGuid);
       }
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }

    public string Name
    {
       get { return Strings.CommandDtmGoOnline_Name; }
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
