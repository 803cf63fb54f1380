/*
 * Builds and maintains the parameter grid for the CoE parameter editor, filtered by the category
 * selected in a category tree. GetAllParameters and GetParametersCountByCategory walk every object
 * dictionary entry in _odManager and apply two tests to it: the device filter's ParameterIsShown,
 * then a recursive category match. An entry with sub-items is represented only by its sub-items,
 * never by itself. The three command properties drive adding the selected rows to category -2, and
 * importing or exporting offline values through XML files. The import and export dialogs share one
 * remembered folder.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.ControlLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Engines.ObjectHelperServices;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using PELTELOR.ElreVia.Core.Languages;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.CoEParameterEditor.OptionSetting;
using static PelreLin.FenlaRex.CoEParameterEditor.OptionSetting.OptionsHelper;
using Microsoft.Win32;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    class AllParametersViewModel : ODParametersViewModel
    {
        /// <summary>
        /// Both the import and export dialogs start here, and each confirmed dialog replaces it
        /// with that file's directory. It starts as the user's Personal folder.
        /// </summary>
        private string BrowserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal); 
        public AllParametersViewModel(IODManager odManager, IConnectorEditorFrame connectorEditorFrame, int connectorId) 
            : base(odManager, connectorEditorFrame, connectorId)
        {

        }

        /// <summary>
        /// Rebuilds the whole grid from scratch. It throws, like GetAllParameters, when the
        /// connector has no associated device object.
        /// </summary>
        public override void Refresh(CategoryTreeItem selectedItem)
        {
            this.Parameters = this.GetAllParameters(selectedItem);
        }

        /// <summary>
        /// Counts the sub-items of one entry that the filter shows and whose category list matches
        /// selectedItem or one of its descendants. The parent entry itself is not counted.
        /// </summary>
        public int GetSubItemParametersCountByCategory(KeyValuePair<uint, IODTreeItemObject> objItem, ICoEParametersModelFilter filter, IDeviceObject devObj, CategoryTreeItem selectedItem)
        {
            int count = 0;
            foreach (var subItem in objItem.Value.SubItemObjects)
            {
                bool show = filter.ParameterIsShown(devObj, subItem.Item);
                if (show && this.IsMatched(subItem.Item.CategoryIdList, selectedItem))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns 0 when there is no associated device object. Otherwise it counts an entry
        /// without sub-items as one parameter, and an entry with sub-items as its matching
        /// sub-items. Only category matches are counted; the root-level inclusion of unmatched
        /// items done by GetAllParameters does not apply here.
        /// </summary>
        public int GetParametersCountByCategory(CategoryTreeItem selectedItem)
        {
            IDeviceObject devObj = this._connectorEditorFrame.GetAssociatedDeviceObject(false);
            if (devObj == null)
            {
                return 0;
            }
            ICoEParametersModelFilter filter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObj);
            int count = 0;
            foreach (var objItem in this._odManager.ODItemObjects)
            {
                if (objItem.Value.SubItemObjects == null || objItem.Value.SubItemObjects.Count <= 0)
                {
                    bool show = filter.ParameterIsShown(devObj, objItem.Value.Item);
                    if (show && this.IsMatched(objItem.Value.Item.CategoryIdList, selectedItem))
                    {
                        count++;
                    }
                }
                else
                {
                    count += this.GetSubItemParametersCountByCategory(objItem, filter, devObj, selectedItem);
                }
            }
            return count;
        }

        /// <summary>
        /// Appends grid rows for the sub-items of one entry, in the order they are stored.
        /// </summary>
        private void GetAllParametersFromSubItem(ICoEParametersModelFilter filter, KeyValuePair<uint, IODTreeItemObject> objItem, IDeviceObject devObj, CategoryTreeItem selectedItem, ObservableCollection<ConfigGridItem> allParameters)
        {
            foreach (var subItem in objItem.Value.SubItemObjects)
            {
                bool show = filter.ParameterIsShown(devObj, subItem.Item);
                if (!show)
                {
                    continue;
                }

                // An unmatched sub-item is still added only when the selection is a root category
                // (Parent is null) and the parent entry's own category list contains no -1. The -1
                // check reads the parent's list, not the sub-item's.
                if (!this.IsMatched(subItem.Item.CategoryIdList, selectedItem))
                {
                    if (selectedItem.Parent != null)
                    {
                        continue;
                    }

                    if (objItem.Value.Item.CategoryIdList.Any(id => id == -1))
                    {
                        continue;
                    }
                }
                var item = new ConfigGridItem(subItem);
                // Links the row to its owning entry before it is added to the grid.
                item.ParentODItemObject = objItem.Value;
                item.CurrentValue = subItem.CurrentValue;
                item.OnItemChanged = this.ItemChangedHandler;
                allParameters.Add(item);
            }
        }

        /// <summary>
        /// Throws ArgumentException when there is no device object, whereas the count method
        /// returns 0 in that case. Rows keep the order of _odManager.ODItemObjects, with sub-item
        /// rows in place of their parent.
        /// </summary>
        public ObservableCollection<ConfigGridItem> GetAllParameters(CategoryTreeItem selectedItem)
        {
            IDeviceObject devObj = this._connectorEditorFrame.GetAssociatedDeviceObject(false);
            if (devObj == null)
            {
                throw new ArgumentException("devObj");
            }
            ICoEParametersModelFilter filter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObj);
          

            ObservableCollection<ConfigGridItem> allParameters = new ObservableCollection<ConfigGridItem>();
            foreach (var objItem in this._odManager.ODItemObjects)
            {
                if (objItem.Value.SubItemObjects == null || objItem.Value.SubItemObjects.Count <= 0)
                {
                    bool show = filter.ParameterIsShown(devObj, objItem.Value.Item);
                    if (!show)
                    {
                        continue;
                    }

                    // Same rule as for sub-items: with a root category selected, unmatched entries
                    // are kept unless their category list holds -1. For a child category, only
                    // matches are kept.
                    if (!this.IsMatched(objItem.Value.Item.CategoryIdList, selectedItem))
                    {
                        if (selectedItem.Parent != null)
                        {
                            continue;
                        }

                        if (objItem.Value.Item.CategoryIdList.Any(id => id == -1))
                        {
                            continue;
                        }
                       
                    }
                    var item = new ConfigGridItem(objItem.Value);
                    item.CurrentValue = objItem.Value.CurrentValue;
                    item.OnItemChanged = this.ItemChangedHandler;
                    allParameters.Add(item);
                }
                else
                {
                    this.GetAllParametersFromSubItem(filter, objItem, devObj, selectedItem, allParameters);
                }
            }

            return allParameters;         
        }
        
        /// <summary>
        /// True if any id in the list matches. An empty list never matches.
        /// </summary>
        private bool IsMatched(IList<int> categoryIdList, CategoryTreeItem selectedItem)
        {
            foreach (int id in categoryIdList)
            {
                if (this.IsMatched(id, selectedItem))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search of selectedItem and all of its descendants. For example, with
        /// category 1 having child 3, which has child 7, an id of 7 matches when 1 is selected but
        /// not when 7's sibling is selected.
        /// </summary>
        private bool IsMatched(int id, CategoryTreeItem selectedItem)
        {
            if (id == selectedItem.Id)
            {
                return true;
            }
            foreach(var subCategory in selectedItem.SubCategories)
            {
                if (this.IsMatched(id, subCategory))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A new RelayCommand is created on every read of the property.
        /// </summary>
        public RelayCommand AddParasToFavoritesCommand
        {
            get
            {
                return new RelayCommand(this.AddParasToFavoritesClick);
            }
        }

        /// <summary>
        /// Appends -2 to the category list of each selected row's OD item. It does this on every
        /// call, so repeating it adds -2 again. It then reports the change once through
        /// ItemChangedHandler with a null item.
        /// </summary>
        private void AddParasToFavoritesClick()
        {
            foreach (ConfigGridItem item in this.SelectedParamters)
            {            
                item.ODItem.CategoryIdList.Add(-2);
            }
            this.ItemChangedHandler(null);
        }

        public RelayCommand ImportOfflineValuesCommand
        {
            get
            {
                return new RelayCommand(this.ImportOfflineValues);
            }
        }

        private void ImportOfflineValues()
        {
            Microsoft.Win32.OpenFileDialog dlg = new OpenFileDialog()
            {
                Multiselect = false,
                ShowReadOnly = true,
                InitialDirectory = this.BrowserFolder,
                Filter=Resource.XML_FILE_FILTER + "|*.xml"
            };
            var dialogResult = dlg.ShowDialog();
            if (dialogResult == true)
            {
                // Remembered before importing, so the next dialog opens here even if the import
                // fails.
                this.BrowserFolder = System.IO.Path.GetDirectoryName(dlg.FileName);
                PelreLin.FenlaRex.CoEParameterEditor.Utility.ClearMessages();
                var result = new ValidationResult();
                // Messages are cleared first and displayed after, whether or not the import
                // succeeded, so the user sees only this import's validation output.
                var isSuccess = this._odManager.Import(this._connectorEditorFrame.GetAssociatedDeviceObject(false), dlg.FileName, result);
                if (isSuccess)
                {
                    // Only on success are the grid rows refreshed from their underlying OD item
                    // values.
                    foreach (var item in this.Parameters)
                    {
                        item.Value = item.ODItemObject.Value;
                    }
                }
                PelreLin.FenlaRex.CoEParameterEditor.Utility.DisplayMessage(result);
            }
            // Runs even when the dialog was cancelled.
            this.View?.Refresh();
        }

        public RelayCommand ExportOfflineValuesCommand
        {
            get
            {
                return new RelayCommand(this.ExportOfflineValues);
            }
        }

        private void ExportOfflineValues()
        {
            // The suggested file name is the device object's name followed by "_OfflineValues".
            SaveFileDialog dlg = new SaveFileDialog()
            {
                InitialDirectory = this.BrowserFolder,
                FileName = this._connectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.Name +"_OfflineValues",
                Filter = Resource.XML_FILE_FILTER + "|*.xml"
            };
            bool? dialogResult = dlg.ShowDialog();
            if (dialogResult == true)
            {
                this.BrowserFolder = System.IO.Path.GetDirectoryName(dlg.FileName);
                PelreLin.FenlaRex.CoEParameterEditor.Utility.ClearMessages();
                var result = new ValidationResult();
                var isSuccess = this._odManager.Export(this._connectorEditorFrame.GetAssociatedDeviceObject(false), dlg.FileName, result);
                // Unlike import, messages are shown only when the export fails.
                if (!isSuccess)
                {
                    PelreLin.FenlaRex.CoEParameterEditor.Utility.DisplayMessage(result);
                }
            }
        }
    }
}
