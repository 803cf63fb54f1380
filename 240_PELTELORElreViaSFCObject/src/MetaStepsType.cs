/*
 * Supplies the language model with struct types that describe SFC step metadata for one owning
 * object. An instance is filled from an SFCStepMetaDataResult, then bound to its meta object and
 * POU guid by Initialize. GetLanguageModel then emits XML declaring a per-owner struct, whose
 * pointer-to-array members are sized by the stored maximum counts. It also emits two shared
 * element types with fixed guids, but only while the language model manager has no signature for
 * them. A static dictionary, shared by all instances, maps each generated type name to its POU
 * guid: regenerating first removes the previously registered model, and CleanUpDict removes the
 * types again on deactivation.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.SFCObject
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{105B6885-ECCA-4F7D-8D9C-8EB2D9A8B480}")]
    [StorageVersion("4.3.0.0")]
    public class MetaStepsType : GenericObject2, ILanguageModelProvider, IHiddenObject, ITransientObject
    {
        #region fields
        /// <summary>
        /// Set by Initialize or by the MetaObject setter. GetLanguageModel throws
        /// InvalidOperationException while it is null.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Prefix of every generated type name. The per-owner struct is this prefix plus the meta
        /// object's name, and the two shared element types are this prefix plus
        /// METASTEP_STEPTYPENAME or METASTEP_TRANSITIONNAME.
        /// </summary>
        internal const string TYPE_NAME_PREFIX = "STEPMETADATA_FOR_";

        [DefaultSerialization("GuidPOU"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private Guid _guidPOU;

        [DefaultSerialization("GuidParentObject"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private Guid _guidParentObject;

        /// <summary>
        /// Together with the next two counts, this sets the upper bound of one array in the
        /// generated struct as count minus one.
        /// </summary>
        [DefaultSerialization("MetaStepsType_MaxCountSteps"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private int _maxCountSteps;

        [DefaultSerialization("MetaStepsType_MaxCountPrevTrans"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private int _maxCountPrevTrans;

        [DefaultSerialization("MetaStepsType_MaxCountFollowingTrans"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private int _maxCountFollowingTrans;

        /// <summary>
        /// Inserted verbatim as the pointer target of the shared step type, and likewise _transType
        /// for the transition type. Neither is validated here.
        /// </summary>
        [DefaultSerialization("MetaStepsType_StepType"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stepType;

        [DefaultSerialization("MetaStepsType_TransType"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private string _transType;

        /// <summary>
        /// Copied from the parse result. While it is false, GetLanguageModel contributes nothing.
        /// </summary>
        [DefaultSerialization("MetaStepsType_IsValid"),
         StorageVersion("4.3.0.0"), StorageIgnorable,
         DefaultDuplication(DuplicationMethod.Shallow)]
        private bool _isValid;

        // this should be synchronized with the names in Visualization.lib
        internal const string METASTEP_STEPTYPENAME = "BASIC_TYPE_WITH_DETAILS";
        internal const string METASTEP_TRANSITIONNAME = "BASIC_TRANSITION_WITH_DETAILS";

        #endregion

        #region constructors
        public MetaStepsType() { }

        /// <summary>
        /// Copies only the parse result. The guids and the meta object stay unset until Initialize
        /// runs.
        /// </summary>
        internal MetaStepsType(SFCStepMetaDataResult resultData)
        {
            _maxCountSteps = resultData.MaxCountSteps;
            _maxCountPrevTrans = resultData.MaxCountPrevTrans;
            _maxCountFollowingTrans = resultData.MaxCountFollowingTrans;
            _stepType = resultData.StepType;
            _transType = resultData.TransType;
            _isValid = resultData.IsValid;
        }

        /// <summary>
        /// Must run before GetLanguageModel. Guids restored from storage are kept only while the
        /// stored parent guid equals mo.ObjectGuid and the POU guid is not empty. Otherwise both
        /// are replaced by guidPOU and mo.ObjectGuid.
        /// </summary>
        public void Initialize(Guid guidPOU, IMetaObject mo)
        {
            if (mo == null)
            {
                throw new ArgumentNullException("mo");
            }
            _metaObject = mo;
            // look, have we already found POUGuid in storage?
            if (_guidPOU == Guid.Empty || _guidParentObject != _metaObject.ObjectGuid)
            {
                // else set it, this only works as long as a metaobject has only one steptype
                _guidPOU = guidPOU;
                _guidParentObject = _metaObject.ObjectGuid;
            }
        }

        #endregion

        #region IGenericObject implementation
        /// <summary>
        /// Gets or sets the meta object.
        /// </summary>
        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
            }
        }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public bool CanRename
        {
            get
            {
                return false;  // Always false. By its lifetime already named!
            }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return Array.Empty<IEmbeddedObject>();
            }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return true;
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return -1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return String.Empty;
        }

        #endregion

        #region ILanguageModelProvider Members and lm
        /// <summary>
        /// Builds the XML in a fixed order: the per-owner type first, then the shared step and
        /// transition types. Each is written as a data-type element with its ST declaration in an
        /// interface child. The result is registered in the static dictionary only after the writer
        /// is closed, so an exception during writing leaves the earlier registration in place.
        /// </summary>
        public string GetLanguageModel()
        {
            if (!_isValid)
            {
                // this means this instance is not yet initialised (when the project is opened)
                // or there was a parse error
                return null;
            }
            if (MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            Guid deviceGuid, applicationGuid;
            GetParentGuids(out deviceGuid, out applicationGuid);
            StringWriter strWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(strWriter);
            xmlWriter.WriteStartElement("language-model");
            // The parent ids are optional attributes. An object with no application or device
            // ancestor gets neither.
            if (applicationGuid != Guid.Empty)
                xmlWriter.WriteAttributeString("application-id", applicationGuid.ToString());
            if (deviceGuid != Guid.Empty)
                xmlWriter.WriteAttributeString("plclogic-id", deviceGuid.ToString());

            var prj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            // Library projects also tag the model with their project id.
            if (prj.Library)
                xmlWriter.WriteAttributeString("library-id", prj.Id);
            string ownType = GetPrefixedName(_metaObject.Name);

            WriteLMDynamicMetaStepType(xmlWriter, ownType);
            WriteLMMetaStepType(xmlWriter);
            WriteLMMetaStepTransitionType(xmlWriter);

            xmlWriter.WriteEndElement();
            xmlWriter.Close();

            //we need to register it in tools.dll too, so that the causalities can be attached later. hence the static dict
            UpdateDict(ownType);

            return strWriter.ToString();
        }

        /// <summary>
        /// Example: with _maxCountSteps 5, _maxCountPrevTrans 2 and _maxCountFollowingTrans 3, the
        /// members become POINTER TO ARRAY[0..4], ARRAY[0..1] and ARRAY[0..2]. The element types
        /// name the shared structs. Both the type id and the object id come from the POU guid, so
        /// each POU yields one such type.
        /// </summary>
        private void WriteLMDynamicMetaStepType(XmlTextWriter xmlWriter, string ownName)
        {
            xmlWriter.WriteStartElement("data-type");
            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_guidPOU));
            xmlWriter.WriteAttributeString("name", ownName);
            xmlWriter.WriteAttributeString("object-id", _guidPOU.ToString());
            string ldStr =
            @"TYPE " + ownName + @" :
            STRUCT
                OwnStep: " + PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_STEPTYPENAME + @";
                FollowerSteps: POINTER TO ARRAY[0.." + (_maxCountSteps - 1).ToString() + @"] OF " + PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_STEPTYPENAME + @";
                PreTransitions: POINTER TO ARRAY[0.." + (_maxCountPrevTrans - 1).ToString() + @"] OF " + PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_TRANSITIONNAME + @";
                FollowerTransitions: POINTER TO ARRAY[0.." + (_maxCountFollowingTrans - 1).ToString() + @"] OF " + PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_TRANSITIONNAME + @";
            END_STRUCT
            END_TYPE
            ";
            xmlWriter.WriteElementString("interface", ldStr);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Skipped when the language model manager already finds a signature for the shared guid.
        /// In that case the pointer target declared earlier stays in effect, and this instance's
        /// _stepType is not used.
        /// </summary>
        private void WriteLMMetaStepType(XmlTextWriter xmlWriter)
        {
            IPreCompileContext foundCompileContext;
            if (APEnvironment.LanguageModelMgr.FindSignature(s_metaStepTypeGuid, out foundCompileContext) != null)
            {
                return;
            }

            xmlWriter.WriteStartElement("data-type");
            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(s_metaStepTypeGuid));
            xmlWriter.WriteAttributeString("name", PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_STEPTYPENAME);
            xmlWriter.WriteAttributeString("object-id", s_metaStepTypeGuid.ToString());
            string ldStr =
            @"TYPE " + PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_STEPTYPENAME + @":
            STRUCT
                pValue : POINTER TO " + _stepType + @";
                Name : String;
            END_STRUCT
            END_TYPE
            ";
            xmlWriter.WriteElementString("interface", ldStr);
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Follows the same scheme as the step type, using the transition guid and _transType.
        /// </summary>
        private void WriteLMMetaStepTransitionType(XmlTextWriter xmlWriter)
        {
            IPreCompileContext foundCompileContext;
            if (APEnvironment.LanguageModelMgr.FindSignature(s_metaStepTransitionGuid, out foundCompileContext) != null)
            {
                return;
            }
            xmlWriter.WriteStartElement("data-type");
            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(s_metaStepTransitionGuid));
            xmlWriter.WriteAttributeString("name", PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_TRANSITIONNAME);
            xmlWriter.WriteAttributeString("object-id", s_metaStepTransitionGuid.ToString());
            string ldStr =
            @"TYPE " + PELTELOR.ElreVia.SFCObject.MetaStepsType.TYPE_NAME_PREFIX + PELTELOR.ElreVia.SFCObject.MetaStepsType.METASTEP_TRANSITIONNAME + @":
            STRUCT
                pValue : POINTER TO " + _transType + @";
                Name : String;
            END_STRUCT
            END_TYPE
            ";
            xmlWriter.WriteElementString("interface", ldStr);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Calling CleanUpDict with deactivated false only removes the model of the POU guid
        /// previously stored under this name; the current guid is then recorded.
        /// </summary>
        private void UpdateDict(string ownName)
        {
            // if we are updating existing data, we must remove old data before adding
            CleanUpDict(_metaObject.ProjectHandle, ownName, false);

            StepMetaDataInUse[ownName] = _guidPOU;
        }

        /// <summary>
        /// remove prj specific info to gc the structure.
        /// The static object might be used in several projects,
        /// so it don't suffice to say: if !active -> remove.
        /// </summary>
        internal static void CleanUpDict(int handle, string ownName, bool deactivated)
        {
            Guid POUGuid;
            // Removes the model registered under the name, if any. When deactivated is true, it
            // also drops every signature with this OrgName in all precompile contexts, which
            // forces a rebuild. If no SFC object in the project still uses meta steps, it removes
            // the two shared types as well.
            if (StepMetaDataInUse.TryGetValue(ownName, out POUGuid))
            {
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, POUGuid);
                StepMetaDataInUse.Remove(ownName);
            }
            if (deactivated)
            {
                // the object is dead or not active any more. we want to invalidate the signature so that a build is properly triggered!
                foreach (var cc in APEnvironment.LanguageModelMgr.PrecompileContexts.Select(x => x.AllSignatures))
                {
                    foreach (var sig in cc)
                    {
                        if (sig.OrgName == ownName)
                        {
                            // this will trigger a recompile
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, sig.ObjectGuid);
                        }
                    }
                }
                // The shared types stay while any SFC object of the project still has the meta
                // steps flag in use, because its struct refers to them.
                if (!ProjectHasUsedMetaSteps(handle))
                {
                    // now we can clean up the static type meta types
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, s_metaStepTransitionGuid);
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, s_metaStepTypeGuid);
                }
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Example: a meta object named Step1 gives STEPMETADATA_FOR_Step1.
        /// </summary>
        internal static string GetPrefixedName(string parentName)
        {
            return TYPE_NAME_PREFIX + parentName;
        }

        /// <summary>
        /// Walks from this object up to the root, stopping at an empty parent guid. Because each
        /// guid is taken only while it is still empty, the nearest application ancestor and the
        /// nearest device ancestor win. An ancestor matching both interfaces is recorded as the
        /// application unless one was already found.
        /// </summary>
        private void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
        {
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;

            // get the application/device GUID as this is necessary for the language model linkage
            // project and device GUID will be used when compiling visualizations
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(this.MetaObject.ProjectHandle, this.MetaObject.ObjectGuid);
            while (mo.ParentObjectGuid != Guid.Empty)
            {
                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(this.MetaObject.ProjectHandle, mo.ParentObjectGuid);

                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mo.ObjectType) && (applicationGuid == Guid.Empty))
                {
                    applicationGuid = mo.ObjectGuid;
                }
                else if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(mo.ObjectType) && (deviceGuid == Guid.Empty))
                {
                    deviceGuid = mo.ObjectGuid;
                }
            }
        }

        /// <summary>
        /// Scans every object of the project, skipping any without an embedded
        /// ISFCImplementationObject type before its SFCProperty is read. The first object whose
        /// SFCMetaSteps flag is in use ends the search with true. Any exception during the scan
        /// gives false, and CleanUpDict then removes the shared types.
        /// </summary>
        private static bool ProjectHasUsedMetaSteps(int handle)
        {
            // we wouldn't need this is every metaobject had a POUGuid, but errors mess everything up
            Guid[] arrGuids = APEnvironment.ObjectMgr.GetAllObjects(handle);
            try
            {
                foreach (Guid g in arrGuids)
                {
                    IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, g);
                    if (mo.EmbeddedObjectTypes.FirstOrDefault(p => typeof(ISFCImplementationObject).IsAssignableFrom(p)) == null)
                    {
                        // faster
                        continue;
                    }
                    SFCProperty prop = mo.GetProperty(SFCProperty.Guid) as SFCProperty;
                    if (prop != null && prop.GetFlagData(Flags.SFCMetaSteps).Use)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        #endregion

        #region public access

        /// <summary>
        /// Maps a generated type name to the POU guid whose model was last registered for it. It is
        /// static, so it is shared by every instance.
        /// </summary>
        private static Dictionary<string, Guid> StepMetaDataInUse = new Dictionary<string, Guid>();
        /// <summary>
        /// Fixed ids of the two shared element types. They serve as the data-type ids and as keys
        /// for lookup and removal in the language model manager.
        /// </summary>
        private static Guid s_metaStepTypeGuid = new Guid("{2CE8213D-1318-405A-9664-A8E026F1874B}");
        private static Guid s_metaStepTransitionGuid = new Guid("{7092E86C-133E-458F-9E7D-3D118861C5D8}");

        /// <summary>
        /// Setting this changes the registered dictionary entry only when GetLanguageModel runs
        /// again.
        /// </summary>
        public Guid POUGuid
        {
            get
            {

                return _guidPOU;
            }
            set
            {
                _guidPOU = value;
            }
        }

        public string GetPositionText(long nPosition)
        {
            return String.Empty;
        }

        public void HandleRenamed() { }

        #endregion
    }
}
