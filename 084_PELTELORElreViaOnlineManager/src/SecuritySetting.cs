/*
 * Holds one security setting's component, key, chosen value and editable item, plus a list of
 * selectable items filled only from within its own assembly.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectsWin;

namespace PELTELOR.ElreVia.OnlineManager
{
  public class SecuritySetting : SecurityItemBase, ISecuritySetting
  {
    public string Component { get; set; }
    public string Key { get; set; }
    /// <summary>
    /// Always returns the same list instance, so items added through AddSelectableItem show up
    /// here.
    /// </summary>
    public IList<ISecurityItem> SelectableItems
    {
      get { return _selectableSettings; }
    }
    public string SelectableItemValue { get; set; }

    public ISecurityItemEditable EditableItem { get; set; }

    public bool IsChangedInIDE { get; set; }

    /// <summary>
    /// Appends as given, with no duplicate or null check.
    /// </summary>
    internal void AddSelectableItem(ISecurityItem setting)
    {
      _selectableSettings.Add(setting);
    }

    /// <summary>
    /// Created with each instance, so SelectableItems is never null.
    /// </summary>
    IList<ISecurityItem> _selectableSettings = new LList<ISecurityItem>();
  }
}
