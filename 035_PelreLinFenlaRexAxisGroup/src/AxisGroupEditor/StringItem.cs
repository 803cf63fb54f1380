/*
 * Wraps a plain string as an input assistant entry. Its name and qualified name are both the
 * string, its type, comment and documentation are empty, and it has no icon and no child items. It
 * is selectable until Selectable is set to false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  public class StringItem : IInputAssistantItem2, IInputAssistantItem
  {
    private readonly string _name;
    private bool _canSelectable;

    public StringItem(string name)
    {
      this._name = name;
      this._canSelectable = true;
    }

    public string Comment
    {
      get
      {
        return string.Empty;
      }
    }

    public string HtmlDocumentation
    {
      get
      {
        return string.Empty;
      }
    }

    public Icon Icon
    {
      get
      {
        return (Icon) null;
      }
    }

    public string Name
    {
      get
      {
        return this._name;
      }
    }

    public string QualifiedName
    {
      get
      {
        return this._name;
      }
    }

    public bool Selectable
    {
      get
      {
        return this._canSelectable;
      }
      set
      {
        this._canSelectable = value;
      }
    }

    public string Type
    {
      get
      {
        return string.Empty;
      }
    }

    public void AddIntelliSenseItems(
      string stAccessPath,
      Dictionary<string, IInputAssistantItem> items)
    {
      // Registers itself under its name and ignores stAccessPath. A null dictionary is skipped,
      // while Dictionary.Add throws ArgumentException when the name is already a key.
      items?.Add(this.Name, (IInputAssistantItem) this);
    }

    public IInputAssistantItem[] GetItems()
    {
      return Array.Empty<IInputAssistantItem>();
    }
  }
}
