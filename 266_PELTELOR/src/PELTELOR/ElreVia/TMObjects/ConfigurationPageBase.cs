/*
 * Base for the configuration pages of a test action: it holds the action, supplies default page
 * behaviour, and creates missing configuration entries on demand so derived pages can write
 * settings by name.
 */
using System;

using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TMObjects
{
  class ConfigurationPageBase : UserControl, ITestCaseConfiguratorPage
  {
    private ITestAction _action;

    #region LIFETIME

    protected ConfigurationPageBase()
    {
    }

    protected ConfigurationPageBase(ITestAction action)
    {
      // Only this constructor stores an action; the parameterless one leaves Action null.
      if (action == null)
        throw new ArgumentNullException("action");
      _action = action;
    }

    #endregion

    #region ITestCaseConfiguratorPage Members

    public virtual string PageName
    {
      get { return Strings.Configuration; }
    }

    public virtual Control Control
    {
      // Throws in the base, so derived pages provide their control and reload logic by overriding
      // this and Reload.
      get { throw new NotImplementedException(); }
    }

    public virtual void Reload()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The default accepts every state, with no message and no failed control.
    /// </summary>
    public virtual bool SaveAndValidate(out string stMessage, out Control failedControl)
    {
      stMessage = null;
      failedControl = null;
      return true;
    }

    public virtual bool CanExecuteStandardCommand(Guid commandGuid)
    {
      return false;
    }

    public virtual void ExecuteStandardCommand(Guid commandGuid)
    {
    }

    #endregion

    protected ITestAction Action
    {
      get { return _action; }
    }

    protected ITestActionConfigurationEntry GetConfigEntry(string stName)
    {
      if (stName == null)
        throw new ArgumentNullException("stName");
      // A missing entry is added to the action's configuration, so merely asking for an entry can
      // change what is stored.
      ITestActionConfigurationEntry entry = _action.Configuration[stName];
      if (entry == null)
        entry = _action.Configuration.Add(stName);
      return entry;
    }
  }
}
