using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using CodeBase;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeObject;
using NetExtensions;

namespace Protocols.PreventModification
{
    /// <summary>
    /// Caches a list which indicates <see cref="ModificationOption"/> to names
    /// and a dictionary which stores <see cref="ModificationOption"/> 
    /// based on their <see cref="ObjectRef"/>
    /// </summary>
    internal class PreventModificationCache
    {
        #region Consts

        /// <summary>
        /// Names use the stub default name comparison, so lookups, renames and duplicate checks
        /// follow the same case rules as object names.
        /// </summary>
        private class Names: Dictionary<string, ModificationOption>
        {
            public Names()
                : base(NameCmp)
            {

            }
            public Names(IDictionary<string, ModificationOption> dictionary)
                : base(dictionary, NameCmp)
            {
            }
        }

        /// <summary>
        /// Attribute on the controller device object holding the XML list of protected names and
        /// their options.
        /// </summary>
        private const string AttributeName = "mastertool:preventmodification";
        private static readonly StringComparer NameCmp = StringHelper.ToComparer(CodeObject.MetaObjectStubExtension.DefaultNameComparison);
        #endregion

        #region fields and properties

        /// <summary>
        /// Per-object results; cleared as a whole after any registration because a single name
        /// change can affect any object under the controller.
        /// </summary>
        private readonly Dictionary<ObjectRef, ModificationOption> optionsByObjectCache;
        /// <summary>
        /// Keyed by the controller device, holding the parsed names from its attribute.
        /// </summary>
        private readonly Dictionary<ObjectRef, Names> namesByPlcCache;

        #endregion

        #region Constructor

        /// <summary>
        /// new <see cref="PreventModificationCache"/>
        /// </summary>
        public PreventModificationCache()
        {
            // the cache for <the referenced names, registered under each plc project by the ApplicationPlugin> 
            namesByPlcCache = new Dictionary<ObjectRef, Names>();

            // the cache for <the Modification-Option, registered for a code-object (declaration or implementation)>
            optionsByObjectCache = new Dictionary<ObjectRef, ModificationOption>();

            // clear the caches if primary project is switched
            AP.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;

            // remove from the caches if a code object is removed
            AP.ObjectMgr.ObjectRemoved += OnObjectRemoved;

            // remove and add to the caches if a code object is renamed
            AP.ObjectMgr.ObjectRenamed += OnObjectRenamed;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Called by interface <see cref="IPreventObjectModification.RegisterCodeObject" />
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stub" /> cannot be null
        /// </exception>
        public void RegisterCodeObject(IMetaObjectStub stub, ModificationOption modificationOption = ModificationOption.None)
        {
            ValidateStubForRegister(stub);

            // Saves only when the option actually changes, avoiding a needless write to the
            // controller device.
            if (GetModificationOption(stub, out Names names, out var plcStub) != modificationOption)
            {
                // update and save
                names[stub.Name] = modificationOption;
                // Names is the cached instance, so the cache is already updated before it is
                // written back.
                Save(plcStub, names);

                // clear options
                optionsByObjectCache.Clear();
            }
        }


        /// <summary>
        /// Called by the public method <see cref="IPreventObjectModification.RenameObject" />
        /// </summary>
        public void RenameObject(IMetaObjectStub stub, string newName)
        {
            Contracts.RequireArgNotNull(stub, nameof(stub));

            // Goes through the suspending wrapper so the rename is not blocked by this object's
            // own protection.
            AP.PreventObjectModification.TryModifyAndSaveObject(stub, (editor) =>
            {
                int projectHandle = editor.ProjectHandle;
                var guid = editor.ObjectGuid;
                AP.ObjectMgr.RenameObject(projectHandle, guid, newName);
            });
        }


        /// <summary>
        /// Called by the public method <see cref="IPreventObjectModification.RemoveObject" />
        /// </summary>
        public void RemoveObject(IMetaObjectStub stub)
        {
            Contracts.RequireArgNotNull(stub, nameof(stub));

            int projectHandle = stub.ProjectHandle;
            var guid = stub.ObjectGuid;
            string name = stub.Name;
            try
            {
                AP.PreventObjectModification.Suspend(guid);
                // The object is removed before its name is dropped, so if the removal throws the
                // stored name stays.
                AP.ObjectMgr.RemoveObject(projectHandle, guid);
                RemoveFromCaches(stub);

                // The stub is used after the object is removed; if no controller is found, no name
                // is dropped.
                if (TryGetNamesFrom(stub, out var names, out var plcStub)) //-V3080
                {
                    names.Remove(name);
                    Save(plcStub, names);

                }
            }
            finally //-V3106
            {
                AP.PreventObjectModification.Resume(guid);
            }
        }

        /// <summary>
        /// Called by the public method <see cref="IPreventObjectModification.GetModificationOption"/>
        /// </summary>
        public ModificationOption GetModificationOption(int projectHandle, Guid objectGuid)
        {
            var objRef = new ObjectRef(projectHandle, objectGuid);
            var modificationOption = GetModificationOption(objRef);
            return modificationOption;
        }
        #endregion

        #region private methods

        private static void ValidateStubForRegister(IMetaObjectStub stub)
        {
            Contracts.RequireArgNotNull(stub, nameof(stub));

            if (!IsCodeObject(stub))
            {
                throw new ArgumentException(
                    "The argument doesn`t implements any one of the valid types.", nameof(stub));
            }
        }

        private static bool IsCodeObject(IMetaObjectStub stub)
        {
            return stub.IsAnyTypes<IPOUObject, IGVLObject, IDUTObject>();
        }

        /// <summary>
        /// Creates a names with the specified objRef
        /// </summary>
        private static Names CreateNamesToPlc(ObjectRef plcRef)
        {
            // Throws if the reference is not a device object; callers pass only the result of
            // GetPlcDeviceFrom.
            var plc = plcRef.To<IDeviceObject>();
            string attribValue = plc.Attributes[AttributeName];

            if (attribValue != null)
            {
                return ParseNames(attribValue);
            }

            return new Names();
        }

        /// <summary>
        /// Called by <see cref="RegisterCodeObject"/>, <see cref="OnObjectRenamed"/>, <see cref="RemoveObject"/>
        /// </summary>
        private static void Save(IMetaObjectStub plcStub, Names names)
        {
            // Writes through the suspending wrapper so a protected controller device can still
            // store the list.
            AP.PreventObjectModification.TryModifyAndSaveObject(plcStub, editor =>
            {
                var objects = names
                    .Select(p =>
                    {
                        var attribs = new[]
                        {
                            new XAttribute("Name", p.Key),
                            new XAttribute("Option", (int)p.Value)
                        };
                        return attribs;
                    })
                    .Select(attribs => new XElement("Object", attribs));

                var rootElement = new XElement("PreventModification",
                    new XElement("Objects", objects));

                var doc = new XDocument(rootElement);
                // The whole list is rewritten each time, e.g. two names give one Objects element
                // with two Object children.
                string attributeValue = doc.ToString();

                editor
                    .GetObject<IDeviceObject>(true)
                    .Attributes[AttributeName] = attributeValue;
            });

        }

        /// <summary>
        /// Parses the names from attribute value
        /// </summary>
        private static Names ParseNames(string text)
        {
            // Throws on malformed XML, a missing element or attribute, a non-integer option, or
            // two names that compare equal.
            var dictionary = XDocument
                .Parse(text)
                .Element("PreventModification")
                .Element("Objects")
                .Elements("Object")
                .ToDictionary(e => ToName(e),
                              e => ToOption(e));
            return new Names(dictionary);

            // linq
            static string ToName(XElement element)
            {
                string name = element.Attribute("Name").Value;
                return name;
            }

            static ModificationOption ToOption(XElement element)
            {
                string option = element.Attribute("Option").Value;
                var modificationOption = (ModificationOption)int.Parse(option, CultureInfo.InvariantCulture);
                return modificationOption;
            }
        }

        /// <summary>
        /// Removes the removed-objects which are registered in the cache
        /// </summary>
        private void OnObjectRemoved(
            object sender,
            ObjectRemovedEventArgs e)
        {
            var objectRef = new ObjectRef(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
            optionsByObjectCache.Remove(objectRef);
            // The removed object may itself be a controller device, so both caches are tried with
            // the same key.
            namesByPlcCache.Remove(objectRef);
        }

        /// <summary>
        /// A renamed-object will be removed and added with the new name to the cache
        /// </summary>
        private void OnObjectRenamed(
            object sender,
            ObjectRenamedEventArgs e)
        {
            var objectRef = new ObjectRef(e.ProjectHandle, e.ObjectGuid);
            var oldName = e.OldName;
            var newName = e.NewName;

            // clear caches
            RemoveFromCaches(objectRef);

            // get options
            var referenceStub = objectRef.ToStub();
            if (TryGetModificationOptionFrom(referenceStub, oldName, out Names names, out var plcStub, out var modificationOption))
            {
                // rename names and save
                if (names.ContainsKey(newName))
                {
                    // Thrown from a rename event handler; by this point the object is already
                    // renamed and the stored list is left unchanged.
                    throw new InvalidOperationException($"The prevent modification already contains the name \"{newName}\".");
                }

                names.Remove(oldName);
                // Keeps the old option under the new name, e.g. Motor with 7 becomes Pump with 7.
                names.Add(newName, modificationOption);

                Save(plcStub, names);
            }
        }

        /// <summary>
        /// Clears all the caches if another primary project has switched
        /// </summary>
        private void OnPrimaryProjectSwitched(
            IProject oldProject,
            IProject newProject)
        {
            // Clears only when a project was open before; with no previous project the caches are
            // assumed empty.
            if (oldProject != null)
            {
                optionsByObjectCache.Clear();
                namesByPlcCache.Clear();
            }
        }

        private void RemoveFromCaches(IMetaObjectStub stub)
        {
            RemoveFromCaches(ObjectRef.ToObjectRef(stub));
        }

        private void RemoveFromCaches(ObjectRef objRef)
        {
            optionsByObjectCache.Remove(objRef);
            namesByPlcCache.Remove(objRef);
        }

        public ModificationOption GetModificationOption(ObjectRef objRef)
        {
            if (!objRef.Exists())
            {
                return ModificationOption.All;
            }
            // options from declaration, implementation and all extended-implementations must be collected here
            ModificationOption modificationOption = this.optionsByObjectCache
                .GetValueOrCreate(objRef, LoadModificationOption);
            return modificationOption;
        }
        /// <summary>
        /// Called by the cache
        /// </summary>
        private ModificationOption LoadModificationOption(ObjectRef objectRef)
        {
            var stub = objectRef.ToStub();
            ModificationOption modificationOption = LoadModificationOption(stub);
            return modificationOption;
        }

        private ModificationOption LoadModificationOption(IMetaObjectStub stub)
        {
            // Only POU, GVL and DUT objects are looked up by name; all other objects get None from
            // this cache.
            if (!IsCodeObject(stub))
            {
                return ModificationOption.All;
            }

            var modificationOption = GetModificationOption(stub, out var _, out var _);
            return modificationOption;
        }

        /// <summary>
        /// Gets the extracted names from the registered attributes under the plcstub
        /// </summary>
        private bool TryGetNamesFrom(IMetaObjectStub referenceStub, out Names names, out IMetaObjectStub plcStub)
        {
            plcStub = referenceStub.GetPlcDeviceFrom();
            if (plcStub == null)
            {
                names = null;
                plcStub = null;
                return false;
            }

            var objRef = ObjectRef.ToObjectRef(plcStub);
            names = namesByPlcCache.GetValueOrCreate(objRef, CreateNamesToPlc);
            return true;
        }

        /// <summary>
        /// Gets the ModificationOption from the registered attribute under the plcstub
        /// </summary>
        private bool TryGetModificationOptionFrom(IMetaObjectStub referenceStub, string name, out Names names, out IMetaObjectStub plcStub, out ModificationOption modificationOption)
        {
            if (!TryGetNamesFrom(referenceStub, out names, out plcStub))
            {
                modificationOption = ModificationOption.All;
                return false;
            }

            // check the registered names if there are some registered for this plc
            if (!names.TryGetValue(name, out modificationOption))
            {
                return false;
            }

            return true;
        }

        private bool TryGetModificationOption(IMetaObjectStub stub, out Names names, out IMetaObjectStub plcStub, out ModificationOption modificationOption)
        {
            // A null stub uses an empty name.
            var name = stub?.Name ?? string.Empty;
            return TryGetModificationOptionFrom(stub, name, out names, out plcStub, out modificationOption);
        }

        /// <summary>
        /// Gets the ModificationOption
        /// </summary>
        private ModificationOption GetModificationOption(IMetaObjectStub stub, out Names names, out IMetaObjectStub plcStub)
        {
            if (TryGetModificationOption(stub, out names, out plcStub, out var modificationOption))
            {
                return modificationOption;
            }

            return ModificationOption.All;
        }

        #endregion

    }
}
