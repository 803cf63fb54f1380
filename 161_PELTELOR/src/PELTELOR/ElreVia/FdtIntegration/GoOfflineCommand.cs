/*
 * Provides a command that takes the selected DTM offline. Enabled requires a finished project
 * load, a DTM-enabled selection and a successful LockDtmInstanceForCommand call. It then returns
 * true only when GetDtmState reports DTM_ONLINE or DTM_BACKGROUNDSCAN. ExecuteBatch does not rely
 * on the values Enabled stored. It queries the selection again and calls GoOffline with the fresh
 * handle and GUID, or does nothing when the selection is not DTM-enabled.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
  [TypeGuid("{C2B8FB4C-11EC-43a5-8CCB-6639190BCBD2}")]
  public class GoOfflineCommand : IStandardCommand
  {
    
    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = { "fdt", "gooffline" };
    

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
      get { return GoOfflineCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandDtmGoOffline_Name; }
    }

    /// <summary>
    /// Rewritten through out parameters by both Enabled and ExecuteBatch each time the selection
    /// query runs.
    /// </summary>
    private int _nProjectHandle;
    private Guid _objectGuid;
    
    public bool Enabled
    {
       get
       {
          // The conditions are evaluated left to right and stop at the first false one. The lock
          // is therefore attempted only for a DTM-enabled selection in a fully loaded project.
          if (FdtIntegration.Singleton.CheckProjectLoadFinished() && 
              FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid) &&
              DtmInstanceController.LockDtmInstanceForCommand(_objectGuid))
          {
             OEMFDTContainer.Runtime.DTMStateEnum dtmStateValue = FdtIntegration.Singleton.GetDtmState(_nProjectHandle, _objectGuid);
             // Any other state, including DTM_OFFLINE, leaves the command disabled.
             if ((dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_ONLINE) || (dtmStateValue == OEMFDTContainer.Runtime.DTMStateEnum.DTM_BACKGROUNDSCAN))
             {
                return true;
             }
          }
          return false;
       }
    }

    public void ExecuteBatch(string[] arguments)
    {

       // The selection is read again here, so the command acts on the current selection even if it
       // changed after Enabled was last evaluated.
       if (FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid))
       {
          FdtIntegration.Singleton.GoOffline(_nProjectHandle, _objectGuid, false);
       }
    }

    // --------------------------------------------------------------------------------------------

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }

    // --------------------------------------------------------------------------------------------

    public string Name
    {
       get { return Strings.CommandDtmGoOffline_Name; }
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
      // The tool tip reuses Name, so Name, Description and ToolTipText all show the same resource
      // string.
      get { return this.Name; }
    }

    #endregion

  }
}
