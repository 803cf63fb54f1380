/*
 * Groups a list of strings into one named input assistant category, wrapping each string in a
 * StringItem at construction. GetItems ignores the project, object and view arguments and returns
 * the same items on every call. The structured view is always off.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  public class StringsCategory : IInputAssistantCategory
  {
    private readonly List<StringItem> _strs;
    private string _categoryName;

    public StringsCategory(IEnumerable<string> strs, string categoryName)
    {
      // The List constructor enumerates the mapped sequence once, so later changes to the source
      // strings do not reach this category.
      this._strs = new List<StringItem>((IEnumerable<StringItem>) Fun.Map<string, StringItem>((Fun1<string, StringItem>) (str => new StringItem(str)), strs));
      this._categoryName = categoryName;
    }

    public bool EnableStructuredView
    {
      get
      {
        return false;
      }
    }

    public string Name
    {
      get
      {
        return this._categoryName;
      }
      set
      {
        this._categoryName = value;
      }
    }

    public IInputAssistantItem[] GetItems(
      bool bStructuredView,
      int nProjectHandle,
      Guid objectGuid)
    {
      // Each call returns a new array, but it holds the same StringItem instances, so setting
      // Selectable on a returned item carries over to later calls.
      IInputAssistantItem[] array = this._strs.ToArray();
      return array;
    }
  }
}
