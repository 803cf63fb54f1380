/*
 * Provides a command that starts a DTM parameter download for the selected object. Enabled is the
 * only member that records the target. When the project load is finished and the selection is a
 * device object with children, its out parameters write the project handle and object GUID into
 * the instance fields. ExecuteBatch does not query the selection again and passes those stored
 * values to TriggerDtmParameterDownload. It therefore depends on Enabled having been read for the
 * current selection before the command runs.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
  [TypeGuid("{979785EF-8CE9-4d27-9EE2-335C68D2EAB7}")]
  public class ChildParameterDownloadCommand : IStandardCommand
  {
    
    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = {"fdt", "childparameterdownload"};
    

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
      get { return ChildParameterDownloadCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandChildParameterDownload_Name; }
    }

    /// <summary>
    /// Enabled writes these fields and ExecuteBatch reads them. They are overwritten whenever the
    /// selection query runs, even when it returns false.
    /// </summary>
    private int _nProjectHandle;
    private Guid _objectGuid;
    
    public bool Enabled
    {
       get
       {
          // The && stops at an unfinished project load before the selection query runs, so the
          // stored handle and GUID keep their earlier values in that case.
          if (FdtIntegration.Singleton.CheckProjectLoadFinished() &&
              FdtIntegration.Singleton.SelectedObjectHasChildsAndIsDeviceObject(out _nProjectHandle, out _objectGuid)
            )
          {
             return true;
          }
          return false;
       }
    }

    public void ExecuteBatch(string[] arguments)
    {
       // The handle and GUID are whatever the most recent Enabled read stored, and the third
       // argument is always true here.
       FdtIntegration.Singleton.TriggerDtmParameterDownload(_nProjectHandle, _objectGuid, true);
    }


    // --------------------------------------------------------------------------------------------

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }


    // --------------------------------------------------------------------------------------------

    public string Name
    {
       get { return Strings.CommandChildParameterDownload_Name; }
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
