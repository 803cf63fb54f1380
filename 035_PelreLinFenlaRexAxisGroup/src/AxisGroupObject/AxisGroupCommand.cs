/*
 * Adds an axis group object from the UI. ExecuteBatch goes through the registered object factories
 * and calls Create on the first one whose namespace equals AxisGroupObject.NamespaceGuid. The
 * command is always enabled and visible and builds no batch arguments. It uses one resource icon
 * for both sizes, and its name also serves as the tooltip.
 */
using System;
using System.Windows;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
  [PELTELOR.ElreVia.Core.Components.TypeGuid(COMMAND_GUID)]
  class AxisGroupCommand : IStandardCommand
  {
    #region Implementation of ICommand

    /// <summary>
    /// The TypeGuid attribute on the class reads this constant, so the command's type identity is
    /// this value.
    /// </summary>
    public const string COMMAND_GUID = "{14C14E22-7DEB-4152-98CF-29BDED04D5B9}";

    public string[] BatchCommand
    {
      get { return System.Array.Empty<string>(); }
    }

    public Guid Category
    {
      get { return GUID_COMMANDCATEGORY; }
    }

    public string Description
    {
      get { return "Contoso Axis Group Object.."; }
    }

    public bool Enabled
    {
      get { return true; }
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    public string Name
    {
      get { return Resources.Resource.DELTA_AXIS_GROUP; }
    }

    public System.Drawing.Icon SmallIcon
    {
      get { return Resources.Resource.AxisGroupObject; }
    }

    public string ToolTipText
    {
      get { return Name; }
    }
    #endregion

    #region Implementation of IStandardCommand
    /// <summary><see cref="IStandardCommand.AddedToUI" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Commands.IStandardCommand.AddedToUI']/*"/></summary>
    public void AddedToUI()
    {
    }

    /// <summary><see cref="IStandardCommand.CreateBatchArguments" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Commands.IStandardCommand.CreateBatchArguments']/*"/></summary>
    public string[] CreateBatchArguments()
    {
      return null;
    }

    /// <summary><see cref="IStandardCommand.ExecuteBatch" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Commands.IStandardCommand.ExecuteBatch(System.String[])']/*"/></summary>
    public void ExecuteBatch(string[] arguments)
    {
      // Only the first factory with the axis group namespace is used. If no factory matches, the
      // loop ends and nothing is created, with no error.
      foreach (IObjectFactory factory in ObjectFactoryMgr.Factories)
      {
        if (factory.Namespace.Equals(AxisGroupObject.NamespaceGuid))
        {
          factory.Create();
          return;
        }
      }
    }

    /// <summary><see cref="IStandardCommand.IsVisible" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Commands.IStandardCommand.IsVisible(System.Boolean)']/*"/></summary>
    public bool IsVisible(bool bContextMenu)
    {
      return true;
    }

    /// <summary>
    /// Virtual, so a derived class can return a different factory manager than the one from
    /// APEnvironment.
    /// </summary>
    protected virtual IObjectFactoryManager ObjectFactoryMgr
    {
      get { return APEnvironment.ObjectMgr.ObjectFactoryManager; }
    }
    /// <summary><see cref="IStandardCommand.RemovedFromUI" path="/Overrides/member[@name='M:PELTELOR.ElreVia.Core.Commands.IStandardCommand.RemovedFromUI']/*"/></summary>
    public void RemovedFromUI()
    {
    }
    #endregion

    /// <summary>
    /// The Category property returns this value. It is internal so other types in the assembly can
    /// refer to the same category.
    /// </summary>
    internal static readonly Guid GUID_COMMANDCATEGORY = new Guid("{BADAC555-2418-4159-95FA-7F6AD377B6DF}");
  }
}
