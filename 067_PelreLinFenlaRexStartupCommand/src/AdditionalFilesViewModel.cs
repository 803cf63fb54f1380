/*
 * Backs the dialog where the user picks which project archive categories go into the source
 * download content. The constructor first serializes the common option storage into a byte
 * snapshot. It then builds a list of categories sorted by name, with those already in
 * ProjectOptionsHelper.SourceDownloadContent pre-selected. OK writes the selected GUIDs back,
 * serializes the options again and compares them with the snapshot. If they differ, it raises
 * AdditionalFilesOptionChanged and stores the new bytes on the workspace object, or reloads the
 * snapshot when no modifiable workspace object can be obtained.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using System.Collections.Generic;
using System;
using System.IO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace PelreLin.FenlaRex.StartupCommand
{
    /// <summary>
    /// AdditionalFilesDialog view model
    /// </summary>
    class AdditionalFilesViewModel : ViewModelBase
    {
        /// <summary>
        /// The OK and Cancel handlers end the dialog by setting its DialogResult.
        /// </summary>
        private readonly AdditionalFilesDialog _dialog;
        /// <summary>
        /// Options as they were at construction, kept both to detect a change on OK and to restore
        /// the storage when the change cannot be stored on the workspace object.
        /// </summary>
        private readonly byte[] _optionData;
        /// <summary>
        /// Raised by SaveArchiveCategories only when the options differ from the snapshot, and
        /// before the workspace object is updated or the snapshot is reloaded.
        /// </summary>
        public EventHandler AdditionalFilesOptionChanged;
        /// <summary>
        ///  AdditionalFilesDialog view model constructor. 
        /// </summary>
        /// <param name="dialog"></param>
        public AdditionalFilesViewModel(AdditionalFilesDialog dialog)
        {
            _dialog = dialog;
            // The snapshot is taken before Initialize and before any edit to
            // SourceDownloadContent, so it holds the options exactly as they were when the dialog
            // opened.
            MemoryStream memorystream = new MemoryStream();
            APEnvironment.OptionStorage.Save(OptionRoot.Common, memorystream);
            memorystream.Close();
            _optionData = memorystream.GetBuffer();

            // Initialize reads Handle, so a primary project must be open when the dialog is built.
            Initialize();
        }
        /// <summary>
        /// get or set ArchiveCategories
        /// </summary>
        public ObservableCollection<ArchiveCategoryItem> ArchiveCategories { get; set; }
        /// <summary>
        ///  get Handle， call APEnvironment.Engine.Projects.PrimaryProject.Handle.
        /// </summary>
        public int Handle
        {
            // Looked up again on every read, so it always refers to whichever project is primary
            // at that moment.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }
        /// <summary>
        /// GUID_PAC_OPTIONS
        /// </summary>
        private static readonly Guid GUID_PAC_OPTIONS = new Guid("{9A035D59-E636-4a81-AF5D-B193334740A9}");
        /// <summary>
        ///  GUID_COMPILE_INFO_ARCHIVE
        /// </summary>
        private static readonly Guid GUID_COMPILE_INFO_ARCHIVE = new Guid("{B0B53F83-AF78-49aa-8133-0063F476BD7C}");

        #region helper methods
        /// <summary>
        /// preparation .  
        /// </summary>
        private void Initialize()
        {
            List<ArchiveCategoryItem> source = new List<ArchiveCategoryItem>();
            {
                foreach (IProjectArchiveCategory category in APEnvironment.ProjectArchiveCategories)
                {
                    // The category is identified by the GUID in the TypeGuidAttribute on its type;
                    // the options category is never listed.
                    Guid guidFromObject = TypeGuidAttribute.FromObject(category).Guid;
                    if (guidFromObject != GUID_PAC_OPTIONS)
                    {
                        // The compile-info category is always listed; any other category is
                        // skipped when it has no archive item ids for the current project, e.g. a
                        // category returning an empty sequence hits continue and never appears.
                        if (!(guidFromObject == GUID_COMPILE_INFO_ARCHIVE))
                        {
                            if (!category.GetArchiveItemIds(this.Handle).Any<string>())
                            {
                                continue;
                            }
                        }
                        ArchiveCategoryItem item = new ArchiveCategoryItem(category)
                        {
                            ArchiveCategoryGuid = guidFromObject
                        };
                        // FirstOrDefault yields Guid.Empty when there is no match, so any
                        // non-empty result means the category is already in the saved content and
                        // starts ticked.
                        if (ProjectOptionsHelper.SourceDownloadContent.FirstOrDefault(s => s == guidFromObject)
                            != Guid.Empty)
                        {
                            item.IsSelected = true;
                        }
                        source.Add(item);
                    }
                }
            }
            {
                // Sorting by display name happens before the collection is built, so the dialog
                // lists categories alphabetically, and the ObservableCollection is created once
                // here.
                source = source.OrderBy(c => c.Name).ToList();
                ArchiveCategories = new ObservableCollection<ArchiveCategoryItem>(source);
            }
        }

        public RelayCommand OkBtnClickCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand around the same handler.
                return new RelayCommand(OnOkBtnClick);
            }
        }

        public RelayCommand CancelBtnClickCommand
        {
            get
            {
                return new RelayCommand(OnCancelBtnClick);
            }
        }

        private void OnOkBtnClick()
        {
            // Saving runs before DialogResult is set, because setting it ends the dialog.
            SaveArchiveCategories();
            _dialog.DialogResult = true;
        }
        private void OnCancelBtnClick()
        {
            _dialog.DialogResult = false;
        }

        /// <summary>
        /// save ArchiveCategories .  
        /// </summary>
        private void SaveArchiveCategories()
        {
            try
            {
                // Replaces the whole stored list with the GUIDs of the ticked items, in the
                // dialog's alphabetical order; unticked categories are dropped from it.
                ProjectOptionsHelper.SourceDownloadContent =
                    (from c in ArchiveCategories
                     where c.IsSelected
                     select c.ArchiveCategoryGuid).ToArray<Guid>();

                // The options are serialized again after the assignment above, so the bytes
                // compared next reflect the new selection.
                MemoryStream memorystream = new MemoryStream();
                APEnvironment.OptionStorage.Save(OptionRoot.Common, memorystream);
                memorystream.Close();
                var newOptionData = memorystream.GetBuffer();

                // When the bytes match the snapshot, nothing is raised or written.
                if (!ArrayHelper.Equals(_optionData, newOptionData))
                {
                    AdditionalFilesOptionChanged?.Invoke(this, new EventArgs());
                    IMetaObject metaObjectToModify = GetObjectToModify();
                    if (metaObjectToModify == null)
                    {
                        // With no modifiable workspace object, the snapshot is loaded back so the
                        // option storage returns to its state at dialog open, although the change
                        // event has already fired.
                        memorystream = new MemoryStream(_optionData);
                        APEnvironment.OptionStorage.Load(OptionRoot.Common, memorystream);
                        memorystream.Close();
                    }
                    else
                    {
                        ((IWorkspaceObject)metaObjectToModify.Object).OptionData = memorystream.ToArray();
                        // Commits the modified workspace object that now carries the new option
                        // bytes.
                        APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true, this);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the steps above is shown to the user as its message text;
                // steps that ran before it are not undone here.
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
        }
        /// <summary>
        /// get metaObject which to be modified .  
        /// </summary>
        /// <returns></returns>
        private IMetaObject GetObjectToModify()
        {
            // Finds the workspace object of the current project by its type GUID, then reads it.
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(Handle, GUID_WORKSPACEOBJECT);
            IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(Handle, metaObjectStub.ObjectGuid);
            if (obj == null)
            {
                return null;
            }
            try
            {
                // An object already open for modification is returned as is; otherwise the object
                // manager is asked for a modifiable instance.
                if (APEnvironment.ObjectMgr.IsObjectToModify(obj))
                {
                    return obj;
                }
                else
                    return APEnvironment.ObjectMgr.GetObjectToModify(Handle, obj.ObjectGuid);
            }
            catch
            {
                // Any failure while getting a modifiable object yields null, which makes
                // SaveArchiveCategories reload the snapshot.
                return null;
            }
        }
        private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
        #endregion
    }
}
