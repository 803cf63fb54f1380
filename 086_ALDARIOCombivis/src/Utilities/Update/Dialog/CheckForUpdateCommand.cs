/*
 * Exposes the manual update check as a standard command. It is enabled only while the update
 * manager is not collecting updates, and it is shown everywhere except in context menus. When
 * executed, it either reports that a check is already running or opens the update dialog through
 * UpdateDialog.Start(true). The keyword UPDATECHECK is returned both as the batch command and as
 * the batch arguments.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using System;
using ALDARIO.Combivis.Utilities.Properties;
using System.Drawing;
using ALDARIO.Combivis.Utilities.Update.GUI;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Utilities.Update.Dialog
{
  [TypeGuid("{4D85193B-DF59-4E00-9D20-B124CDB89BAB}")]
  public class CheckForUpdateCommand : IStandardCommand
  {
    private static readonly string[] BATCH_ARGS = {"UPDATECHECK"};

    public string[] CreateBatchArguments()
    {
      return BATCH_ARGS;
    }

    public void AddedToUI()
    {
    }

    public string[] BatchCommand
    {
      get { return BATCH_ARGS; }
    }

    public Guid Category
    {
      get { return ALDARIOCommonConstants.GUID_ALDARIOCommandCategory; }
    }

    public string Description
    {
      get { return Resources.rsUpdateCommandDescription; }
    }

    public bool Enabled
    {
      get { return !UpdateUtilities.UpdateManager.CollectingUpdates; }
    }

    public void ExecuteBatch(string[] arguments)
    {
      // Repeats the Enabled test, so a call that arrives during a running collection gets a
      // message instead of a second dialog.
      if (UpdateUtilities.UpdateManager.CollectingUpdates)
      {
        ALDARIOUtilities.MessageHandler.MessageBox(Resources.rsUpdateCheckAlreadyInProgress);
        return;
      }
      else
      {
        UpdateDialog.Start(true);
      }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Visible in normal menus and toolbars, hidden only when asked for a context menu.
      return !bContextMenu;
    }

    public Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    public string Name
    {
      get { return Resources.rsUpdateCommandName; }
    }

    public void RemovedFromUI()
    {
    }

    public Icon SmallIcon
    {
      get { return IconList.Update; }
    }

    public string ToolTipText
    {
      get { return Description; }
    }
  }
}
