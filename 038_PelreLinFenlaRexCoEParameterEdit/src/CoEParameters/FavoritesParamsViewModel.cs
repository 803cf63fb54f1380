/*
 * Builds the grid rows for a selected category from every object that the manager holds, then lets
 * the user strip category id -2 from the selected rows. Refresh expands each object that has
 * sub-items into those sub-items and applies the same visibility and category test to each
 * candidate. It wraps every row it keeps in a ConfigGridItem that carries the current value and
 * the change handler, then replaces Parameters. Refresh stores the category it was given, and the
 * delete action later rebuilds the list with it, so Refresh must run before any delete.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
  internal class FavoritesParamsViewModel : ODParametersViewModel
  {

    private CategoryTreeItem _selectedItem;
    
    public FavoritesParamsViewModel(IODManager odManager, IConnectorEditorFrame connectorEditorFrame, int connectorId) : base(odManager, connectorEditorFrame, connectorId)
    {
    }

    private void RefreshSubItem(ICoEParametersModelFilter parameterModelFilter, KeyValuePair<uint, IODTreeItemObject> objItem, IDeviceObject devObj, CategoryTreeItem selectedItem, ObservableCollection<ConfigGridItem> allParameters)
    {
      foreach (var subItem in objItem.Value.SubItemObjects)
      {
        // && binds tighter than ||: a sub-item is skipped if the filter hides it, or if it lacks
        // the selected id while the node has a parent or the parent object lacks -2. At a root
        // node, a parent object tagged -2 therefore admits all of its visible sub-items.
        if (!parameterModelFilter.ParameterIsShown(devObj, subItem.Item)
              || !subItem.Item.CategoryIdList.Any(id => id == selectedItem.Id)
              && (selectedItem.Parent != null
              || !objItem.Value.Item.CategoryIdList.Any(id => id == -2)))
        {
          continue;
        }

        allParameters.Add(new ConfigGridItem(subItem)
        {
          ParentODItemObject = objItem.Value,
          CurrentValue = subItem.CurrentValue,
          OnItemChanged = ItemChangedHandler
        });
      }
    }

    public override void Refresh(CategoryTreeItem selectedItem)
    {
      IDeviceObject devObj = _connectorEditorFrame.GetAssociatedDeviceObject(false);

      if (devObj == null)
      {
        throw new ArgumentException(nameof(devObj));
      }

      ICoEParametersModelFilter parameterModelFilter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObj);

      // Kept so that DeleteFavoritesParaClick can rebuild the same view.
      _selectedItem = selectedItem;
      ObservableCollection<ConfigGridItem> allParameters = new ObservableCollection<ConfigGridItem>();

      foreach (var objItem in _odManager.ODItemObjects)
      {
        // An object with sub-items contributes only its sub-items and is never a row itself.
        if (objItem.Value.SubItemObjects != null && objItem.Value.SubItemObjects.Count > 0)
        {
          RefreshSubItem(parameterModelFilter, objItem, devObj, selectedItem, allParameters);
          continue;
        }

        if (!parameterModelFilter.ParameterIsShown(devObj, objItem.Value.Item)
            || !objItem.Value.Item.CategoryIdList.Any(id => id == selectedItem.Id)
            && (selectedItem.Parent != null
            || !objItem.Value.Item.CategoryIdList.Any(id => id == -2)))
        {
          continue;
        }

        allParameters.Add(new ConfigGridItem(objItem.Value)
        {
          CurrentValue = objItem.Value.CurrentValue,
          OnItemChanged = ItemChangedHandler
        });
      }

      // A new collection replaces Parameters on each refresh instead of being modified in place.
      Parameters = allParameters;
    }

    public void DeleteFavoritesParaClick()
    {
      // If any selected row has no object, the whole action stops before prompting, because ODItem
      // is dereferenced below.
      if (SelectedParamters.Any(p => p.ODItemObject == null))
      {
        return;
      }

      if (SystemInstances.MessageService.Prompt(Resource.DELETE_FAVORITES_PARAMETER, PromptChoice.YesNo,
          PromptResult.Yes, Resource.BRIBELOR_AX, null) == PromptResult.Yes)
      {
        foreach (var item in SelectedParamters)
        {
          item.ODItem.CategoryIdList.Remove(-2);
        }

        // Called with null rather than with a specific item.
        ItemChangedHandler(null);

        // Rebuilds with the stored category so that rows no longer matching the test disappear.
        Refresh(_selectedItem);
      }
    }
  }
}
