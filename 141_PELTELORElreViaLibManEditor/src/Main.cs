/*
 * Defines a browser context-menu handler that empties every menu model it is given, plus a
 * library-management feature group and three boolean user feature settings. Each setting links
 * itself to the group by returning the GUID read from the group's TypeGuid attribute, so no
 * instance of the group class is needed. The settings' hooks pass values through unchanged; each
 * setting differs only in its Id, localized text and default value.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ELREVIA.WebBrowserIntegration;

namespace PELTELOR.ElreVia.LibManEditor
{
  public class MyCustomMenuHandler : IWBIContextMenuHandler
  {
    /// <summary>
    /// Removes every entry the host placed in the model, leaving nothing to show when the menu is
    /// built.
    /// </summary>
    public void OnBeforeContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model)
    {
      //clear existing menu
      model.Clear();
    }

    // Other methods
    public bool OnContextMenuCommand(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, WBICefMenuCommand commandId, WBICefEventFlags eventFlags)
    {
      // Returns false for every command id; no command is handled here.
      return false;
    }

    /// <summary>
    /// No cleanup is needed on dismissal, since the handler keeps no state.
    /// </summary>
    public void OnContextMenuDismissed(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame)
    {
    }

    public bool RunContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model, IWBIRunContextMenuCallback callback)
    {
      // Returns false and never uses the callback.
      return false;
    }
  }

  /////////////////////////////////////////////////////////////////////////////////////////////////
  #region Library Management options
  /////////////////////////////////////////////////////////////////////////////////////////////////

  /// <summary>
  /// Group provider for feature options to enable or disable library related features.
  /// </summary>
  [TypeGuid("{F73F7CC2-7DA4-408f-8590-909EF6039810}")]
  public class FeatureGroupProvider : IFeatureGroupProvider
  {
    #region IFeatureGroupProvider Members

    /// <summary>
    /// Constant key for the group; changing it changes how the group is identified.
    /// </summary>
    public string Id
    {
      get { return "library-management"; }
    }

    public string Name
    {
      get { return Strings.FeatureGroupProvider_Name; }
    }

    public string Description
    {
      get { return Strings.FeatureGroupProvider_Description; }
    }

    #endregion

    /// <summary>
    /// The settings call this for their GroupProvider value, tying them to this group through its
    /// attribute GUID.
    /// </summary>
    internal static Guid TypeGuid
    {
      get
      {
        // Reflection runs on each read. Index 0 throws if the attribute is removed, and an edited
        // GUID re-links all three settings at once.
        return ((TypeGuidAttribute)typeof(FeatureGroupProvider).GetCustomAttributes(
          typeof(TypeGuidAttribute), false)[0]).Guid;
      }
    }
  }

  /// <summary>
  /// Feature option provider for item 'Enable simplified library handling'.
  /// </summary>
  [TypeGuid("{37014AEC-A437-4a7c-A710-BB95B230506D}")]
  public class EnableSimplifiedLibraryHandlingFeatureSettingProvider : IFeatureSettingProvider
  {
    #region IFeatureSettingProvider Members

    /// <summary>
    /// Stable string key for the setting, separate from the GUID in the attribute.
    /// </summary>
    public string Id
    {
      get { return "enable-simplified-library-handling"; }
    }

    /// <summary>
    /// Shared with the other two settings, so all three belong to one group.
    /// </summary>
    public Guid GroupProvider
    {
      get { return FeatureGroupProvider.TypeGuid; }
    }

    public string Name
    {
      get { return Strings.EnableSimplifiedLibraryHandlingFeatureSettingProvider_Name; }
    }

    public string Description
    {
      get { return Strings.EnableSimplifiedLibraryHandlingFeatureSettingProvider_Description; }
    }

    /// <summary>
    /// Enabled unless the user turns it off.
    /// </summary>
    public bool DefaultValue
    {
      get { return true; }
    }

    public FeatureSettingAccess Access
    {
      get { return FeatureSettingAccess.User; }
    }

    /// <summary>
    /// The before-set and get hooks return their input unchanged, and the after-set hook does
    /// nothing, so values are stored and read as given.
    /// </summary>
    public bool HookBeforeSet(bool bValue) { return bValue; }
    public void HookAfterSet(bool bValue) { }
    public bool HookGet(bool bValue) { return bValue; }

    #endregion
  }

  /// <summary>
  /// Feature option provider for item 'Hide system libraries'.
  /// </summary>
  [TypeGuid("{ACF4E0B9-98CC-43ef-864F-5C8241E38669}")]
  public class HideSystemLibrariesFeatureSettingsProvider : IFeatureSettingProvider
  {
    #region IFeatureSettingProvider Members

    /// <summary>
    /// Key for the setting that hides system libraries.
    /// </summary>
    public string Id
    {
      get { return "hide-system-libraries"; }
    }

    public Guid GroupProvider
    {
      get { return FeatureGroupProvider.TypeGuid; }
    }

    public string Name
    {
      get { return Strings.HideSystemLibrariesFeatureSettingsProvider_Name; }
    }

    public string Description
    {
      get { return Strings.HideSystemLibrariesFeatureSettingsProvider_Description; }
    }

    /// <summary>
    /// Hiding system libraries starts on by default.
    /// </summary>
    public bool DefaultValue
    {
      get { return true; }
    }

    public FeatureSettingAccess Access
    {
      get { return FeatureSettingAccess.User; }
    }

    public bool HookBeforeSet(bool bValue) { return bValue; }
    public void HookAfterSet(bool bValue) { }
    public bool HookGet(bool bValue) { return bValue; }

    #endregion
  }

  /// <summary>
  /// Feature option provider for item 'Enable repository management dialog'.
  /// </summary>
  [TypeGuid("{938D4A79-81EC-4a83-8363-AB558A1A1594}")]
  public class EnableRepositoryDialogFeatureSettingsProvider : IFeatureSettingProvider
  {
    #region IFeatureSettingProvider Members

    /// <summary>
    /// Key for the repository-dialog setting.
    /// </summary>
    public string Id
    {
      get { return "enable-repository-dialog"; }
    }

    public Guid GroupProvider
    {
      get { return FeatureGroupProvider.TypeGuid; }
    }

    public string Name
    {
      get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Name; }
    }

    public string Description
    {
      get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Description; }
    }

    /// <summary>
    /// The only one of the three settings that starts off.
    /// </summary>
    public bool DefaultValue
    {
      get { return false; }
    }

    public FeatureSettingAccess Access
    {
      get { return FeatureSettingAccess.User; }
    }

    public bool HookBeforeSet(bool bValue) { return bValue; }
    public void HookAfterSet(bool bValue) { }
    public bool HookGet(bool bValue) { return bValue; }

    #endregion
  }

  #endregion
}
