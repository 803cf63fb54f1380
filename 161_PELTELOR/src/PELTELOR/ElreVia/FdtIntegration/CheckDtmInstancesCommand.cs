/*
 * Provides a menu and batch command that opens a modal dialog listing the DTM instances held in
 * DtmInstanceController.LockedInstances. Enabled needs two things: the project load must be
 * finished, and the selected object must be either DTM-enabled or a device object with children.
 * ExecuteBatch builds a new DtmInstanceControlForm on each run, fills it from that collection and
 * shows it.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
  [TypeGuid("{A976797E-D088-4fe0-9709-D04EF7F68E3F}")]
  public class CheckDtmInstancesCommand : IStandardCommand
  {
    // --------------------------------------------------------------------------------------------

    private static readonly string[] BATCH_COMMAND = {"fdt", "checkdtminstances"};
    

    #region IStandardCommand Members

    /// <summary>
    /// No batch arguments are produced, so ExecuteBatch receives an empty array and does not read
    /// it.
    /// </summary>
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
      get { return CheckDtmInstancesCommand.BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return FdtConstants.GUID_FDTCOMMANDCATEGORY; }
    }

    public string Description
    {
      get { return Strings.CommandCheckDtmInstances_Name; }
    }

    private int _nProjectHandle;
    private Guid _objectGuid;
    
    public bool Enabled
    {
      get
      {
        // The following if is the body of this unbraced if, so an unfinished project load falls
        // straight through to return false. The || runs the device-object query only when the
        // DTM-enabled query returns false. Each query that runs overwrites _nProjectHandle and
        // _objectGuid through its out parameters.
        if (FdtIntegration.Singleton.CheckProjectLoadFinished())

         if (FdtIntegration.Singleton.IsSelectedObjectDtmEnabled(out _nProjectHandle, out _objectGuid) ||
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
      DtmInstanceControlForm form = new DtmInstanceControlForm();

      // The form is filled from the LockedInstances collection as it stands when the command runs.
      form.Initialize(DtmInstanceController.LockedInstances);

      // ShowDialog blocks until the user closes the dialog, with APEnvironment.FrameForm as its
      // owner window.
      form.ShowDialog(APEnvironment.FrameForm);    
    }


    // --------------------------------------------------------------------------------------------

    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }


    // --------------------------------------------------------------------------------------------

    public string Name
    {
       get { return Strings.CommandCheckDtmInstances_Name; }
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
