using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using CodeBase;
using CodeBase.Extensions;
using CodeBase.Guids;
using CodeBase.Helper;
using CodeObject;
using NetExtensions;

namespace Protocols.PreventModification
{
    /// <summary>
    /// Implementation for the system component <see cref="IPreventObjectModification"/> to prevent that an object can
    /// be modified, renamed or deleted.
    /// </summary>
    [TypeGuid("{a6dd166f-6670-4bb9-a244-273949a49629}")]
    [SystemInterface("Protocols.PreventModification.IPreventObjectModification")]
    public class PreventObjectModification : IPreventObjectModification, ISystemInstanceRequiresInitialization
    {
        #region fields

        /// <summary>
        /// Only the rename refactoring command is blocked for PreventRename; renames from other
        /// paths are stopped by the ObjectRenaming handler instead.
        /// </summary>
        private static readonly Guid[] RenameCommands =
        {
            //rename
            CommandGuids.RefactorRenameCommand,
        };

        /// <summary>
        /// Commands that add children under the selected node; they are blocked by any flag other
        /// than PreventRename and PreventRemove.
        /// </summary>
        private static readonly Guid[] ModifyCommands =
        {
            //modify
            CommandGuids.AddFolderCommand,
            CommandGuids.AddObjectCommand,
            CommandGuids.AddObjectListCommandGuid
        };

        /// <summary>
        /// Cut counts as a removal because it takes the object out of its current place.
        /// </summary>
        private static readonly Guid[] RemoveCommands =
        {
            //remove
            CommandGuids.EditCutCommandGuid,
            CommandGuids.DeleteCommandGuid
        };

        /// <summary>
        /// Created only in OnAllSystemInstancesAvailable, so the cache-backed members throw a null
        /// reference if called before that.
        /// </summary>
        private PreventModificationCache cache;

        /// <summary>
        /// When set, every object reports no protection, whatever the rules, values or properties
        /// say.
        /// </summary>
        private bool _isSuspendAll;

        /// <summary>
        /// Each rule is asked for every query and the results are ORed, so a rule can add flags but
        /// never take away flags set by another.
        /// </summary>
        private List<Func<IMetaObjectStub, ModificationOption>> _preventModifications;

        /// <summary>
        /// A list rather than a set; Suspend checks Contains first so a guid appears at most once
        /// and a single Resume clears it.
        /// </summary>
        private List<Guid> _suspendedGuidList;

        /// <summary>
        /// Stores the option as an invariant-culture integer string per object, optionally with
        /// tags for lookup.
        /// </summary>
        private ObjectValueManager objectValueMgr = new ObjectValueManager("PreventModificationMgr");

        #endregion

        /// <summary>
        /// Class to hold <see cref="ModificationOption"/> for the type <see cref="Type"/> 
        /// and a <see cref="Predicate{IMetaObjectStub}"/>
        /// </summary>
        private class PreventObject
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="type">Type of the corresponding <see cref="IMetaObjectStub"/></param>
            /// <param name="option">Specified option flags</param>
            /// <param name="predicate">predicate for filtering if needed</param>
            public PreventObject(Type type, ModificationOption option = ModificationOption.None, Predicate<IMetaObjectStub> predicate = null)
            {
                Type = type;
                Option = option;
                // A null predicate matches every stub of the type, so a plain type registration
                // protects all its instances.
                Predicate = predicate ?? (mos => true);
            }

            public Type Type { get; private set; }

            public ModificationOption Option { get; private set; }

            public Predicate<IMetaObjectStub> Predicate { get; private set; }

            /// <summary>
            /// Gets the option of this instance, if <see cref="Type"/>
            /// and <see cref="Predicate"/> matches, otherwise none is specified
            /// </summary>
            /// <param name="mos">Stub to match with</param>
            /// <returns><see cref="ModificationOption"/></returns>
            public ModificationOption GetModificationOption(
                IMetaObjectStub mos)
            {
                // IsAssignableFrom makes the rule apply to derived object types as well as the
                // exact type.
                if (Type.IsAssignableFrom(mos.ObjectType) && Predicate(mos))
                {
                    return Option;
                }

                return ModificationOption.All;
            }
        }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PreventObjectModification()
        {
            _preventModifications = new List<Func<IMetaObjectStub, ModificationOption>>();
            _suspendedGuidList = new List<Guid>();
        }

        #endregion

        #region IPreventObjectModification

        /// <summary>
        /// <see cref="ISystemInstanceRequiresInitialization.OnAllSystemInstancesAvailable"/> 
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // The sequence in which we register these handlers is significant
            // If an object is protected, the Editing Object must not be opened. 
            // So these handlers must be called if the CDS object manager has refused to do anything and should
            // be called after any other potential registrations are being called.
            ((IObjectManager21)SystemInstances.ObjectMgr).ObjectModificationRequested += OnObjectModificationRequested;
            // Registered after the modification handler; the comment above explains why this order
            // matters.
            SystemInstances.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            SystemInstances.ObjectMgr.ObjectRenaming += OnObjectRenaming;
            AP.CommandMgr.QueryCommandEnabled += OnQueryCommandEnabled;

            // The cache subscribes to project and object events in its constructor, so it starts
            // listening only once all system instances exist.
            cache = new PreventModificationCache();
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.Add(Type,ModificationOption,Predicate{IMetaObjectStub})"/>
        /// </summary>
        public void Add(Type type,
            ModificationOption modificationOption = ModificationOption.None,
            Predicate<IMetaObjectStub> predicate = null)
        {
            // Only the bound GetModificationOption delegate is kept, so the PreventObject itself
            // cannot be reached or removed later except by ResetAllProtections.
            var preventObject = new PreventObject(type, modificationOption, predicate).GetModificationOption;

            _preventModifications.Add(preventObject);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.Add(Func{IMetaObjectStub,ModificationOption})"/>
        /// </summary>
        public void Add(Func<IMetaObjectStub, ModificationOption> preventModification)
        {
            _preventModifications.Add(preventModification);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.Add(int,Guid,ModificationOption,string[])"/>
        /// </summary>
        public void Add(int projectHandle,
            Guid objectGuid,
            ModificationOption modificationOption = ModificationOption.None,
            params string[] tags)
        {
            // Stored as the numeric value so combined flags survive; GetAttributeOption parses it
            // back with int.TryParse.
            var optionStr = ((int)modificationOption).ToString(CultureInfo.InvariantCulture);
            objectValueMgr.AddObject(projectHandle, objectGuid, optionStr, tags);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.GetObjectRefs(int,string)"/>
        /// </summary>
        public IEnumerable<ObjectRef> GetObjectRefs(int projectHandle, string tag)
        {
            return this.objectValueMgr.GetObjectRefs(projectHandle, tag);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.GetStubs(int,string)"/>
        /// </summary>
        public IEnumerable<IMetaObjectStub> GetStubs(int projectHandle, string tag)
        {
            IEnumerable<ObjectRef> objectRefs = GetObjectRefs(projectHandle, tag);
            return objectRefs.ToStubs();
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.GetStubsFromPlc"/>
        /// </summary>
        public IEnumerable<IMetaObjectStub> GetStubsFromPlc(IMetaObjectStub referenceStub, string tag)
        {
            var stubs = GetStubs(referenceStub.ProjectHandle, tag).WhereAreDescendantsFromPlc(referenceStub);
            return stubs;
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.RegisterCodeObject"/>
        /// </summary>
        public void RegisterCodeObject(IMetaObjectStub stub, ModificationOption modificationOption = ModificationOption.None)
        {
            cache.RegisterCodeObject(stub, modificationOption);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.RenameObject"/>
        /// </summary>
        public void RenameObject(IMetaObjectStub stub, string newName)
        {
            cache.RenameObject(stub, newName);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.RemoveObject"/>
        /// </summary>
        public void RemoveObject(IMetaObjectStub stub)
        {
            cache.RemoveObject(stub);
        }

        /// <summary>
        /// Suspend for all objects
        /// </summary>
        public void SuspendAll()
        {
            // Individual suspensions stay in the list while this is set.
            _isSuspendAll = true;
        }

        /// <summary>
        /// Resume suspending for all objects
        /// </summary>
        public void ResumeAll()
        {
            _isSuspendAll = false;

            // also clear individual suspends
            _suspendedGuidList.Clear();
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.Suspend"/>
        /// </summary>
        public void Suspend(Guid objectGuid)
        {
            // Keeps one entry per guid so that Resume, which removes one occurrence, fully lifts
            // the suspension.
            if (!_suspendedGuidList.Contains(objectGuid))
            {
                _suspendedGuidList.Add(objectGuid);
            }
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.Resume"/>
        /// </summary>
        public void Resume(Guid objectGuid)
        {
            _suspendedGuidList.Remove(objectGuid);
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.ResetAllProtections"/>
        /// </summary>
        public void ResetAllProtections()
        {
            // Clears rule delegates and individual suspensions only; the suspend-all flag,
            // per-object values and names stored on the controller are kept.
            _preventModifications.Clear();
            _suspendedGuidList.Clear();
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.IsObjectSuspended"/>
        /// </summary>
        public bool IsObjectSuspended(Guid objectGuid)
        {
            if (_isSuspendAll)
            {
                return true;
            }

            bool isSuspend = _suspendedGuidList.Contains(objectGuid);
            return isSuspend;
        }

        /// <summary>
        /// <see cref="IPreventObjectModification.GetModificationOption"/>
        /// </summary>
        public ModificationOption GetModificationOption(int projectHandle, Guid objectGuid)
        {
            // Missing objects and suspended objects short-circuit to None before the stub is
            // fetched, so no source below is queried for them.
            if (!SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid) ||
                _isSuspendAll || _suspendedGuidList.Contains(objectGuid))
            {
                return ModificationOption.All;
            }

            var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            // All sources are ORed, e.g. cache PreventRename plus property PreventRemove gives
            // both flags.
            ModificationOption modificationOption =
                cache.GetModificationOption(projectHandle, objectGuid) & GetPropertyOption() & GetAttributeOption();

            // getting all prevent modifications
            foreach (var preventModification in this._preventModifications)
            {
                modificationOption &= preventModification(mos);
            }

            // The override runs last and sees the combined value, so it is the only step that can
            // clear flags.
            modificationOption = OverridePreventModification(mos, modificationOption);
            return modificationOption;

            // Local function

            ModificationOption GetAttributeOption()
            {
                // A missing or non-numeric stored value counts as no protection instead of
                // throwing.
                if (objectValueMgr.TryGetValue(projectHandle, objectGuid, out string attribValue) &&
                    int.TryParse(attribValue, out int attribOption))
                {
                    return (ModificationOption)attribOption;
                }

                return ModificationOption.All;
            }

            ModificationOption GetPropertyOption()
            {
                IPreventModificationProperty property = mos.GetProperty<IPreventModificationProperty>();

                if (property == null)
                {
                    return ModificationOption.All;
                }

                // Every matching property override is applied in sequence, each receiving the
                // previous result.
                var overridePreventModificationProperty =
                    AP.OverridePreventModificationProperty
                      .Where(o => o.IsMatch(mos));

                ModificationOption modificationOption = property.ModificationOption;
                foreach (IOverridePreventModificationProperty preventModificationProperty in
                    overridePreventModificationProperty)
                {
                    modificationOption = preventModificationProperty.Override(modificationOption);
                }

                return modificationOption;
            }
        }

        /// <summary>
        /// Modifies and saves an object
        /// if the object is marked with modification options.
        /// The object will be suspended and re-set after modifying the object
        /// <see cref="IPreventObjectModification.TryModifyAndSaveObject(IMetaObjectStub, Func{IEditor,bool})" />
        /// </summary>
        public bool TryModifyAndSaveObject(IMetaObjectStub stub, Func<IEditor, bool> modifyObject)
        {
            Contracts.RequireArgNotNull(stub, nameof(stub));
            Contracts.RequireArgNotNull(modifyObject, nameof(modifyObject));


            var guid = stub.ObjectGuid;
            // Suspending the object lets the save pass the modification, remove and rename
            // handlers it would otherwise trip.
            try
            {
                Suspend(guid);
                return stub.ToGenericEditor().TryModifyAndSaveObject(modifyObject);
            }
            finally //-V3106
            {
                // Resume runs even if the edit throws; it also lifts a suspension the caller had
                // set before this call.
                Resume(guid);
            }
        }

        /// <summary>
        /// Modifies and saves an object
        /// if the object is marked with modification options.
        /// The object will be suspended and re-set after modifying the object
        /// <see cref="IPreventObjectModification.TryModifyAndSaveObject(IMetaObjectStub, Func{IEditor,bool})" />
        /// </summary>
        public void TryModifyAndSaveObject(IMetaObjectStub stub, Action<IEditor> modifyObject)
        {
            // Wraps the action so it always reports success to the Func overload.
            TryModifyAndSaveObject(stub, editor =>
            {
                modifyObject(editor);
                return true;
            });
        }

        /// <summary>
        /// Creates an <see cref="IPreventModificationProperty"/> with the passed value of
        /// <see cref="ModificationOption"/>.
        /// <para /> The property can be set as property to each MetaObject. If the property
        /// should be inherited to child-MetaObjects, the <see cref="ModificationOption"/> should
        /// be modified to specify the inheritance.
        /// </summary>
        /// <param name="options"><see cref="ModificationOption"/></param>
        /// <returns>A new instance of <see cref="PreventModificationProperty"/> </returns>
        public IPreventModificationProperty CreateModificationProperty(ModificationOption options)
        {
            return new PreventModificationProperty(options);
        }
        public IObjectService CreateObjectService(
            Guid legacyObjectGuid,
            string objectTag,
            string objectName,
            string folderName,
            ModificationOption modificationOption,
            ObjectType objectType)
        {
            return new ObjectService(legacyObjectGuid, objectTag, objectName, folderName, modificationOption,
                objectType);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Checks if the original option of the specified stub should be overriden
        /// </summary>
        /// <param name="stub"> Object to check for </param>
        /// <param name="original">Original modification option of the object</param>
        /// <returns>Overriden original</returns>
        private static ModificationOption OverridePreventModification(IMetaObjectStub stub, ModificationOption original)
        {
            // Only the first matching override is applied, so registration order decides which one
            // wins when several match.
            IOverridePreventModification overridePreventModification = AP.OverridePreventModifications
                                                                          .Where(o => o.IsMatch(stub))
                                                                          .FirstOrDefault();
            if (overridePreventModification != null)
            {
                return overridePreventModification.Override(original);
            }

            return original;
        }

        /// <summary>
        /// Cancels the modification of an object which is protected against modifications
        /// </summary>
        private void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
        {
            ModificationOption modificationOption = GetModificationOption(e.ProjectHandle, e.ObjectGuid);
            // Any overlap with PreventModifications cancels the edit, not only when all its bits
            // are set.
            if ((modificationOption & ModificationOption.EditOrModify) != ModificationOption.EditOrModify)
            {
                // The object is read only to put its name into the message.
                var metaObject = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                e.Cancel(new PreventObjectModificationException(
                    string.Format(CultureInfo.InvariantCulture, Strings.PreventModification_CannotBeModified, metaObject.Name)));
            }
        }

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            ModificationOption modificationOption = GetModificationOption(e.ProjectHandle, e.ObjectGuid);
            if ((modificationOption & ModificationOption.Remove) == 0)
            {
                e.Cancel(new PreventObjectModificationException(Strings.PreventModification_CannotBeDeleted));
            }
        }

        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            ModificationOption modificationOption = GetModificationOption(e.ProjectHandle, e.ObjectGuid);
            if ((modificationOption & ModificationOption.Rename) == 0)
            {
                e.Cancel(new PreventObjectModificationException(Strings.PreventModification_CannotBeRenamed));
            }
        }

        private void OnQueryCommandEnabled(object sender, QueryCommandEnabledEventArgs e)
        {
            // Command states are changed only while the navigator is the active view.
            if (!(AP.Engine.Frame.ActiveView is INavigatorControl))
            {
                return;
            }

            // Computed before the command is checked, so it runs for every queried command while
            // the navigator is active.
            ModificationOption option = GetModificationOptionFromSelectedSVNodes();

            var commandGuid = e.CommandGuid;
            if(ShouldDisableCommand())
            {
                e.SetWillBeDisabled();
            }

            // local function


            bool ShouldDisableCommand()
            {
                if (option == ModificationOption.All)
                {
                    return false;
                }
                
                // PreventAll without the rename and remove bits, so a rename-only or remove-only
                // object still allows adding children.
                if (HasOptionFlag(ModificationOption.EditOrModify, ModifyCommands))
                {
                    return true;
                }

                if (HasOptionFlag(ModificationOption.Remove, RemoveCommands))
                {
                    return true;
                }

                if (HasOptionFlag(ModificationOption.Rename, RenameCommands))
                {
                    return true;
                }

                return false;
            }

            bool HasOptionFlag(ModificationOption flag, Guid[] commandGuids)
            {
                return (option & flag) == 0 && commandGuids.Contains(commandGuid);
            }

            ModificationOption GetModificationOptionFromSelectedSVNodes()
            {
                var svNodes = AP.PrimaryProject?.SelectedSVNodes ?? Enumerable.Empty<ISVNode>();
                // Suspended nodes are skipped so a suspended object never disables commands for
                // the selection.
                var nodesNotSuspended = svNodes.Where(node => !IsObjectSuspended(node.ObjectGuid));
                ModificationOption result = ModificationOption.All;
                foreach (var svNode in nodesNotSuspended)
                {
                    // Flags of all selected nodes are ORed, so one protected node disables the
                    // command for the whole selection.
                    result &= GetModificationOption(svNode.ProjectHandle, svNode.ObjectGuid);
                    // add early termination if all options are enabled already.
                    if (result == ModificationOption.None)
                    {
                        break;
                    }
                }
                return result;
            }
        }


        #endregion
    }
}
