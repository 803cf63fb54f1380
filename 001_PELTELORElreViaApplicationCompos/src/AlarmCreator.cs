/*
 * Builds or refreshes the alarm configuration of one application from the alarms collected in the
 * Alarms list, which must be filled before BuildAlarmConfiguration runs. That method finds or
 * creates, in a fixed order, the configuration object, an optional alarm storage cloned from a
 * template, every alarm class the alarms name, and one alarm group. It then rebuilds the group's
 * alarms and text list from the collected alarms and attaches a call-notifier action to each known
 * alarm class. The configuration guid set in the first step is the parent of everything created
 * later. The class map and group guid in the generator data carry over between runs, so existing
 * objects are reused rather than duplicated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.ApplicationComposerAlarmGenerator;
using PELTELOR.ElreVia.Composer;
using System.Globalization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    public class AlarmCreator
    {
        /// <summary>
        /// Source of the project handle used by every object-manager call in this class.
        /// </summary>
        private readonly IGeneratorArgs m_Args;
        /// <summary>
        /// Application object under which the alarm configuration is searched or created; also
        /// passed to the library checks behind the two lazily cached flags.
        /// </summary>
        private readonly Guid m_gdApp;
        private VisuCreator m_VisuCreator;
        private STCreator m_STCreator;
        private List<ISetAlarm> m_Alarms;
        private List<IEmbeddedAlarmVisu> m_AlarmVisus;
        /// <summary>
        /// Built from the project handle, the top-level guid and the application guid; it is only
        /// handed out through the AlarmCleanup property.
        /// </summary>
        private AlarmCleanup m_Cleanup;
        /// <summary>
        /// Filled by CreateAlarms only while CreateSortedModuleAlarms is true, keyed by the
        /// resolved module instance of each alarm.
        /// </summary>
        private Dictionary<IModuleInstance, AlarmInfoList> m_sortedModuleAlarms;
        /// <summary>
        /// Guid.Empty until FindOrCreateAlarmConfig runs; afterwards it is the parent for the
        /// storage, the classes and the group.
        /// </summary>
        private Guid m_gdConfig;
        /// <summary>
        /// Stays Guid.Empty when no storage exists or can be made from a template; the group is
        /// then left without a storage link.
        /// </summary>
        private Guid m_gdStorage;
        /// <summary>
        /// Generator data that outlives this instance: AlarmClasses maps upper-cased class strings
        /// to class guids, and AlarmGroup holds the group guid reused on the next run.
        /// </summary>
        private AlarmCreatorGenData m_ACGD;
        private AlarmGeneratorSettings m_settings;
        private Guid m_gdFolder;
        /// <summary>
        /// Null until first read; then caches the computed flag so the library check runs at most
        /// once per instance.
        /// </summary>
        private bool? m_xCreateSortedModuleAlarms;
        private bool? bCreateEventAlarms;

        public static readonly Guid GUID_OBS_EVENT = new Guid("{747C23BA-4267-4407-BBE0-2E3D0C150C3C}");
        public static readonly Guid GUID_NOTIFY_GRAPHACK = new Guid("{5EAED812-117F-4787-B681-2E3609946C27}");

        /// <summary>
        /// Name given to a newly created alarm group; an existing group keeps its current name.
        /// </summary>
        public static readonly String STR_ACGROUP = "AC_AlarmGroup";

        public AlarmCreator(Guid gdToplevel, IGeneratorArgs args, AlarmCreatorGenData acgd, Guid gdApp, AlarmGeneratorSettings settings)
        {
            this.m_Args = args;
            this.m_gdApp = gdApp;
            m_Cleanup = new AlarmCleanup(args.ProjectHandle, gdToplevel, gdApp);
            m_Alarms = new List<ISetAlarm>();
            m_AlarmVisus = new List<IEmbeddedAlarmVisu>();
            m_ACGD = acgd;
            m_VisuCreator = new VisuCreator(this, acgd.VisuCreatorData);
            m_STCreator = new STCreator(this);
            m_settings = settings;
            m_sortedModuleAlarms = new Dictionary<IModuleInstance, AlarmInfoList>();
        }

        public VisuCreator VisuCreator
        {
            get { return m_VisuCreator; }
        }

        public STCreator STCreator
        {
            get { return m_STCreator; }
        }

        public List<ISetAlarm> Alarms
        {
            get { return m_Alarms; }
        }

        public int ProjectHandle
        {
            get { return m_Args.ProjectHandle; }
        }

        public System.Guid AppGuid
        {
            get { return this.m_gdApp; }
        }

        public Guid AlarmConfigGuid
        {
            get { return this.m_gdConfig; }
        }

        public AlarmCleanup AlarmCleanup
        {
            get { return this.m_Cleanup; }
        }

        public Guid AlarmGroupGuid
        {
            get { return m_ACGD.AlarmGroup; }
        }

        public Guid FolderGuid
        {
            get { return this.m_gdFolder; }
            set { this.m_gdFolder = value; }
        }

        public List<IEmbeddedAlarmVisu> EmbeddedAlarmVisus
        {
            get { return this.m_AlarmVisus; }
        }

        public IDictionary<IModuleInstance, AlarmInfoList> SortedModuleAlarms
        {
            get { return m_sortedModuleAlarms; }
        }

        /// <summary>
        /// True only when the settings ask for it and the library check also returns true; when the
        /// setting is off, the library is never queried.
        /// </summary>
        public bool CreateSortedModuleAlarms
        {
            get
            {
                if (!m_xCreateSortedModuleAlarms.HasValue)
                {
                    if (m_settings.CreateSortedModuleAlarms)
                    {
                        m_xCreateSortedModuleAlarms = LibH.AlarmingLibContainsIACAlarmExtender3(m_gdApp);
                    }
                    else
                    {
                        m_xCreateSortedModuleAlarms = false;
                    }
                }
                return m_xCreateSortedModuleAlarms.Value;
            }
        }

        /// <summary>
        /// Same lazy pattern as above, but it depends only on the library check and ignores the
        /// settings.
        /// </summary>
        public bool CreateEventAlarms
        {
            get
            {
                if (!bCreateEventAlarms.HasValue)
                {
                    bCreateEventAlarms = LibH.AlarmingLibContainsIACAlarmExtender2(m_gdApp);
                }
                return bCreateEventAlarms.Value;
            }
        }

        /// <summary>
        /// Step order matters: storage, classes and group are created under m_gdConfig, the group
        /// links the storage found earlier, and CreateAlarms looks up each alarm's class in
        /// m_ACGD.AlarmClasses, which FindOrCreateAlarmClasses must fill first. The first failing
        /// step stops the run and sets stError to its message; steps already done are not undone.
        /// The settings argument is used only to locate the storage template, while m_settings
        /// drives the sorted-module flag.
        /// </summary>
        public bool BuildAlarmConfiguration(AlarmGeneratorSettings settings, out String stError)
        {
            stError = "";
            if (!FindOrCreateAlarmConfig())
            {
                stError = Strings.Err_UnableToCreateALC;
                return false;
            }
            if (!FindOrCreateAlarmStorage(settings))
            {
                stError = Strings.Err_UnableCreateStorage;
                return false;
            }
            if (!FindOrCreateAlarmClasses())
            {
                stError = Strings.Err_UnableCreateClasses;
                return false;
            }
            if (!FindOrCreateAlarmGroup())
            {
                stError = Strings.Err_UnableCreateGroup;
                return false;
            }
            if (!CreateAlarms())
            {
                stError = Strings.Err_UnableToCreateSetAlarms;
                return false;
            }
            if (!CreateAlarmClassNotifiers())
            {
                stError = Strings.Err_UnableToAddNotifiables;
                return false;
            }
            return true;
        }

        public AlarmGeneratorSettings AlarmGenSettings
        {
            get { return this.m_settings; }
        }

        /// <summary>
        /// An existing storage under the configuration is always reused. Otherwise one is created
        /// only when there is at least one alarm and a template path is set. The method returns
        /// true in every case, because the storage is optional.
        /// </summary>
        private bool FindOrCreateAlarmStorage(AlarmGeneratorSettings settings)
        {
            m_gdStorage = GH.FindSubObjectGuidOfType<IAlarmStorageObject>(ProjectHandle, m_gdConfig);
            if (m_gdStorage != Guid.Empty)
                return true;
            if (m_Alarms.Count > 0 && settings.AlarmStorageTempPath != null)
            {
                //Find the correct alarm-storage-template. this is configured in the settings.
                DPath dp = new DPath(settings.AlarmStorageTempPath);
                // The last path component names the template. Any components before it are
                // resolved as a library namespace path. For example, a three-component path
                // searches the project found for its first two components, while a
                // single-component path searches the primary project.
                string stDatabaseFileAlarmStorageTemplate = dp.Components[dp.NumComponents - 1];
                dp = DPath.SubPath(dp, 0, dp.NumComponents - 1);
                IProject ipProject;
                if (dp.NumComponents > 0)
                {
                    ipProject = ACH.PCU.GetProjectByLibNamespacePath(GH.PrimaryProject, dp.ToString());
                }
                else
                {
                    ipProject = APEnvironment.Engine.Projects.PrimaryProject;
                }

                if (ipProject != null)
                {
                    // Root objects of the storage-template type are matched by name, ignoring
                    // case; if none matches, or the namespace path names no project, no storage is
                    // created.
                    IDatabaseFileAlarmStorageTemplateObject dastempl = Fun.Find(ast => GH.StrEqIC(ast.MetaObject.Name, stDatabaseFileAlarmStorageTemplate),
                        GH.FindAllRootsOfType<IDatabaseFileAlarmStorageTemplateObject>(ipProject.Handle));

                    if (dastempl != null)
                    {
                        IAlarmStorageObject astorage = dastempl.CreateAlarmStorage();

                        // A fresh guid is offered to AddObject, and the guid it returns is the one
                        // kept. The new storage is named after the template, made unique among the
                        // configuration's children.
                        m_gdStorage = Guid.NewGuid();
                        m_gdStorage = APEnvironment.ObjectMgr.AddObject(ProjectHandle, m_gdConfig, m_gdStorage, astorage, GH.MakeNameUnique(ProjectHandle, m_gdConfig, dastempl.MetaObject.Name), -1);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A cached class guid is reused only if that object still exists and still resolves to an
        /// alarm class; otherwise the class is found or created again and the cache entry is
        /// overwritten. Keys are upper-cased, so class strings differing only in case share one
        /// entry. A single class that cannot be provided fails the whole build.
        /// </summary>
        private bool FindOrCreateAlarmClasses()
        {
            foreach (ISetAlarm alarm in m_Alarms)
            {
                Guid id;
                if (!m_ACGD.AlarmClasses.TryGetValue(alarm.Class.ToUpperInvariant(), out id) || !APEnvironment.ObjectMgr.ExistsObject(this.ProjectHandle, id) || GH.Resolve<IAlarmClassObject>(this.ProjectHandle, id) == null)
                {
                    id = FindOrCreateAlarmClass(alarm.Class);
                    if (id == Guid.Empty)
                    {
                        return false;
                    }
                    m_ACGD.AlarmClasses[alarm.Class.ToUpperInvariant()] = id;
                }
            }
            return true;
        }

        /// <summary>
        /// An existing class under the configuration whose name matches the last path component,
        /// ignoring case, wins before any template is considered, whatever library path the string
        /// carries. Otherwise a root class template is searched in the project resolved from the
        /// path's leading components, relative to the first alarm's module project. It is
        /// instantiated under the configuration. Guid.Empty means nothing was found.
        /// </summary>
        private Guid FindOrCreateAlarmClass(string stClass)
        {
            // first split off the class name from path:
            DPath dp = new DPath(stClass);
            String stClassName = dp.Components[dp.NumComponents - 1];
            dp = DPath.SubPath(dp, 0, dp.NumComponents - 1);

            Guid gdRetVal;
            // first search an existing alarm-class with that name:
            foreach (IAlarmClassObject aco in GH.FindSubObjectsOfType<IAlarmClassObject>(this.ProjectHandle, m_gdConfig))
            {
                if (GH.StrEqIC(aco.MetaObject.Name, stClassName))
                {
                    return aco.MetaObject.ObjectGuid;
                }
            }
            gdRetVal = Guid.Empty;
            int? iProjectHandle;
            if (dp.NumComponents > 0)
            {
                // Only called from inside the loop over m_Alarms, so the list is not empty here.
                // If the namespace path resolves to no project, the null-conditional yields no
                // handle, and the method returns Guid.Empty.
                iProjectHandle = ACH.PCU.GetProjectByLibNamespacePath(m_Alarms[0].ModuleProjectHandle, dp.ToString())?.Handle;
            }
            else
            {
                iProjectHandle = m_Alarms[0].ModuleProjectHandle;
            }
            if (m_Alarms.Count > 0 && iProjectHandle.HasValue)
            {
                //Find the correct alarm-class-template.
                foreach (Guid gdChild in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle.Value, new string[] { stClassName }))
                {
                    //get the objects metaobject.
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle.Value, gdChild);
                    // Only objects without a parent that are assignable to the class-template type
                    // qualify; the first such candidate is used, and the search stops.
                    if (mos.ParentObjectGuid == Guid.Empty && typeof(IAlarmClassTemplateObject).IsAssignableFrom(mos.ObjectType))
                    {
                        IAlarmClassTemplateObject actemp = GH.Resolve<IAlarmClassTemplateObject>(iProjectHandle.Value, gdChild);
                        IAlarmClassObject aco = actemp.CreateAlarmClass();

                        Guid gdNew = Guid.NewGuid();
                        gdRetVal = APEnvironment.ObjectMgr.AddObject(ProjectHandle, m_gdConfig, gdNew, aco, GH.MakeNameUnique(ProjectHandle, m_gdConfig, actemp.MetaObject.Name), -1);
                        break;
                    }
                }
            }
            return gdRetVal;
        }

        private bool FindOrCreateAlarmGroup()
        {
            Guid gdAlarmGroup;
            if (m_ACGD.AlarmGroup != Guid.Empty && (APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, m_ACGD.AlarmGroup)))
            {
                using (ModifyObjectWrapper<IAlarmGroupObject> mow = new ModifyObjectWrapper<IAlarmGroupObject>(GH.Resolve<IAlarmGroupObject>(m_Args.ProjectHandle, m_ACGD.AlarmGroup)))
                {
                    // The count is taken once before the loop, and index 0 is always removed,
                    // because each removal shrinks the Alarms array.
                    int nC = mow.Obj.Alarms.Length;
                    for (int i = 0; i < nC; i++)
                        mow.Obj.RemoveAlarm(mow.Obj.Alarms[0]);
                }
                using (ModifyObjectWrapper<ITextListObject> tlW = new ModifyObjectWrapper<ITextListObject>(GH.Resolve<IAlarmGroupObject>(m_Args.ProjectHandle, m_ACGD.AlarmGroup).TextList))
                {
                    // Rows are removed from the front for the same reason. Leaving one empty row
                    // means the rows CreateAlarm appends start after it.
                    int nC = tlW.Obj.Count;
                    for (int i = 0; i < nC; i++)
                    {
                        tlW.Obj.RemoveRow(0);
                    }
                    tlW.Obj.AddEmptyRow();
                }
                if (m_gdStorage != Guid.Empty)
                {

                    using (ModifyObjectWrapper<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject> mow = new ModifyObjectWrapper<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject>(GH.Resolve<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject>(m_Args.ProjectHandle, m_ACGD.AlarmGroup)))
                    {
                        IAlarmStorageObject asto = GH.Resolve<IAlarmStorageObject>(ProjectHandle, m_gdStorage);
                        mow.Obj.SetAlarmStorage(asto);
                    }
                }

                return true;
            }

            if (!CreateAlarmObjectOfType<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject>(new Func<IObjectFactory>(APEnvironment.CreateAlarmGroupObjectFactory), m_gdConfig, STR_ACGROUP, out gdAlarmGroup))
                return false;
            GH.AddAutoGenProperty(ProjectHandle, gdAlarmGroup);

            #region AlarmGroupTextList

            {
                IAlarmGroupObject ao = GH.Resolve<IAlarmGroupObject>(ProjectHandle, gdAlarmGroup);
                GH.AddAutoGenProperty(ProjectHandle, ao.TextList.MetaObject.ObjectGuid); // Deliberately not setting the TextListID
                #endregion

                #region AlarmStorage

                if (m_gdStorage != Guid.Empty)
                {
                    ao = GH.Resolve<IAlarmGroupObject>(ProjectHandle, gdAlarmGroup);
                    using (ModifyObjectWrapper<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject> mow = new ModifyObjectWrapper<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject>(ao))
                    {
                        IAlarmStorageObject asto = GH.Resolve<IAlarmStorageObject>(ProjectHandle, m_gdStorage);
                        mow.Obj.SetAlarmStorage(asto);
                    }
                }
                #endregion
                m_ACGD.AlarmGroup = gdAlarmGroup;
                return true;
            }
        }

        private bool FindOrCreateAlarmConfig()
        {
            // The first configuration found below the application is reused; a new one is created
            // without a name only when none exists.
            m_gdConfig = GH.FindSubObjectGuidOfType<IAlarmConfigurationObject>(ProjectHandle, AppGuid);
            if (m_gdConfig != Guid.Empty)
                return true;

            if (CreateAlarmObjectOfType<IAlarmConfigurationObject>(new Func<IObjectFactory>(APEnvironment.CreateAlarmConfigurationObjectFactory), AppGuid, null, out m_gdConfig))
            {
                return true;
            }
            return false;
        }

        private bool CreateAlarmObjectOfType<T>(Func<IObjectFactory> creatorFunc, Guid gdParent, String stName, out Guid gdAObj)
              where T : class, IObject
        {
            // The object is created through the given factory under gdParent, and its guid is
            // returned through gdAObj.
            gdAObj = GH.CreateFactoryAndAddObjectOfType<T>(ProjectHandle, gdParent, stName, creatorFunc);
            if (m_gdConfig == Guid.Empty)
                return false;
            return true;
        }

        /// <summary>
        /// The group's alarms are cleared again, and every alarm with the extended interface is
        /// padded to one common set of latch-variable and message keys. Then one alarm with its
        /// observation is added per collected alarm, and sorted module alarm info is recorded when
        /// enabled. The method always returns true.
        /// </summary>
        private bool CreateAlarms()
        {
            IAlarmGroupObject iago = GH.Resolve<IAlarmGroupObject>(ProjectHandle, m_ACGD.AlarmGroup);
            // The floors make every extended alarm carry at least latch keys 1 and 2 and message
            // key 1.
            int maxLatch = 2;
            int maxMessage = 1;
            using (ModifyObjectWrapper<IAlarmGroupObject> maagrp = new ModifyObjectWrapper<IAlarmGroupObject>(iago))
            {
                // first remove all Alarms:
                for (int i = maagrp.Obj.Alarms.Length - 1; i >= 0; i--)
                {
                    IAlarm a = maagrp.Obj.Alarms[i];
                    maagrp.Obj.RemoveAlarm((a));
                }


                foreach (ISetAlarm2 setAlarm in m_Alarms.OfType<ISetAlarm2>())
                {
                    // Last() after OrderBy gives the highest key; it throws on an empty
                    // dictionary, so each extended alarm needs at least one latch entry and one
                    // message. Example: latch keys {1, 3} and {2} give maxLatch 3.
                    maxLatch = Math.Max(maxLatch, setAlarm.LatchVars.OrderBy(i => i.Key).Last().Key);
                    maxMessage = Math.Max(maxMessage, setAlarm.Messages.OrderBy(i => i.Key).Last().Key);
                }

                // fill in all binders with empty strings:
                foreach (ISetAlarm2 setAlarm in m_Alarms.OfType<ISetAlarm2>())
                {
                    // Continuing that example, the alarm with key 2 gains keys 1 and 3 as empty
                    // strings, and the first alarm gains key 2. Missing message keys are filled
                    // with null instead.
                    for (int i = 1; i <= maxLatch; i++)
                    {
                        string stTmp;
                        if (!setAlarm.LatchVars.TryGetValue(i, out stTmp))
                        {
                            setAlarm.LatchVars[i] = String.Empty;
                        }
                    }


                    for (int i = 1; i <= maxMessage; i++)
                    {
                        ITextRef stTmp;
                        if (!setAlarm.Messages.TryGetValue(i, out stTmp))
                        {
                            setAlarm.Messages[i] = null;
                        }
                    }
                }

                // now create the alarms:
                foreach (ISetAlarm setAlarm in m_Alarms)
                {
                    IAlarm alarm = CreateAlarm(setAlarm);
                    IObservationType obs = CreateOBS(setAlarm);
                    alarm.ObservationType = obs;
                    maagrp.Obj.AddAlarm(alarm);
                    if (CreateSortedModuleAlarms)
                    {
                        IModuleInstance mi = GH.Resolve<IModuleInstance>(ProjectHandle, setAlarm.ModuleInstanceGuid);
                        if (!m_sortedModuleAlarms.ContainsKey(mi))
                        {
                            m_sortedModuleAlarms[mi] = new AlarmInfoList();
                        }
                        // The alarm ID must be integer text; Int32.Parse throws a FormatException
                        // otherwise. Each entry pairs that number with the group's internal ID.
                        m_sortedModuleAlarms[mi].AlarmInfos.Add(new AlarmInfo(Int32.Parse(alarm.ID), maagrp.Obj.InternalID));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the alarm kind to an observation. Greater and GreaterOrEqual give an upper-limit
        /// observation, Less and LessOrEqual a lower-limit one, and Equal and NotEqual a digital
        /// one without hysteresis. Inside and outside ranges give forbidden-area and out-of-area
        /// observations, a change alarm gives a change observation, and an event alarm gives an
        /// event observation. Compare is checked first, so it wins when an object implements
        /// several interfaces. An unmatched comparer or kind yields null.
        /// </summary>
        private IObservationType CreateOBS(ISetAlarm setAlarm)
        {
            IObservationType io = null;
            ISetAlarmCompare sac = setAlarm as ISetAlarmCompare;
            ISetAlarmRange sar = setAlarm as ISetAlarmRange;
            ISetAlarmChange sach = setAlarm as ISetAlarmChange;
            ISetAlarmEvent sev = setAlarm as ISetAlarmEvent;
            if (sac != null)
            {
                if (sac.Comparer == Core.LanguageModel.Operator.Greater || sac.Comparer == Core.LanguageModel.Operator.GreaterOrEqual)
                {
                    IUpperLimitObservation uo = APEnvironment.CreateUpperLimitObservation();
                    uo.Expression = sac.Expression;
                    uo.ExpressionToCompare = sac.CompareExpression;
                    uo.Comparison = sac.Comparer;
                    // The invariant culture keeps the hysteresis text independent of the current
                    // locale's number format.
                    uo.Hysteresis = sac.Hysteresis.ToString(CultureInfo.InvariantCulture);
                    io = uo;
                }
                else if (sac.Comparer == Core.LanguageModel.Operator.LessOrEqual || sac.Comparer == Core.LanguageModel.Operator.Less)
                {
                    ILowerLimitObservation lo = APEnvironment.CreateLowerLimitObservation();
                    lo.Expression = sac.Expression;
                    lo.ExpressionToCompare = sac.CompareExpression;
                    lo.Comparison = sac.Comparer;
                    lo.Hysteresis = sac.Hysteresis.ToString(CultureInfo.InvariantCulture);
                    io = lo;
                }
                else if (sac.Comparer == Core.LanguageModel.Operator.Equal || sac.Comparer == Core.LanguageModel.Operator.NotEqual)
                {
                    IDigitalObservation dobs = APEnvironment.CreateDigitalObservation();
                    dobs.Expression = sac.Expression;
                    dobs.ExpressionToCompare = sac.CompareExpression;
                    dobs.Comparison = sac.Comparer;
                    io = dobs;
                }

            }
            else if (sar != null)
            {
                if (sar.InsideRange)
                {
                    IForbiddenAreaObservation foa = APEnvironment.CreateForbiddenAreaObservation();
                    foa.Expression = sar.Expression;
                    foa.UpperBound = sar.AreaHigh;
                    // An included border maps to LessOrEqual and an excluded one to Less, for both
                    // bounds of the range.
                    foa.ComparisonUpperBound = sar.HighIncludeBorder ? Core.LanguageModel.Operator.LessOrEqual : Core.LanguageModel.Operator.Less;
                    foa.LowerBound = sar.AreaLow;
                    foa.ComparisonLowerBound = sar.LowIncludeBorder ? Core.LanguageModel.Operator.LessOrEqual : Core.LanguageModel.Operator.Less;
                    foa.Hysteresis = sar.Hysteresis.ToString(CultureInfo.InvariantCulture);
                    io = foa;
                }
                else
                {
                    IOutOfAreaObservation obs = APEnvironment.CreateOutOfAreaObservation();
                    obs.Expression = sar.Expression;
                    obs.UpperBound = sar.AreaHigh;
                    obs.ComparisonUpperBound = sar.HighIncludeBorder ? Core.LanguageModel.Operator.LessOrEqual : Core.LanguageModel.Operator.Less;
                    obs.LowerBound = sar.AreaLow;
                    obs.ComparisonLowerBound = sar.LowIncludeBorder ? Core.LanguageModel.Operator.LessOrEqual : Core.LanguageModel.Operator.Less;
                    obs.Hysteresis = sar.Hysteresis.ToString(CultureInfo.InvariantCulture);
                    io = obs;
                }
            }
            else if (sach != null)
            {
                IChangeObservation co = APEnvironment.CreateChangeObservation();
                co.Expression = sach.Expression;
                io = co;
            }
            else if (sev != null)
            {
                io = APEnvironment.CreateEventObservation();
            }
            return io;
        }

        /// <summary>
        /// Builds one alarm. It sets the ID, writes its message rows into the group's text list,
        /// links the class cached under the upper-cased class string, and copies the latch
        /// variables, deactivation, minimum pending time and higher-priority alarm ID. Message and
        /// latch handling depend on whether the created alarm also implements IAlarm3.
        /// </summary>
        private IAlarm CreateAlarm(ISetAlarm setAlarm)
        {
            IAlarmGroupObject iago = GH.Resolve<IAlarmGroupObject>(ProjectHandle, m_ACGD.AlarmGroup);
            IAlarm alarm = APEnvironment.CreateAlarm();
            if (alarm == null)
                return null;
            IAlarm3 alarm3 = alarm as IAlarm3; // version 3 interface. we need it for coder messages and latch vars.
            alarm.ID = setAlarm.AlarmID;
            using (ModifyObjectWrapper<ITextListObject2> mow = new ModifyObjectWrapper<ITextListObject2>((ITextListObject2)iago.TextList))
            {
                SetAlarmMessages(mow.Obj, setAlarm, alarm3);
            }

            // The lookup key matches the one written by FindOrCreateAlarmClasses, which is why
            // that step must run before CreateAlarms.
            IAlarmClassObject aco = GH.Resolve<IAlarmClassObject>(ProjectHandle, m_ACGD.AlarmClasses[setAlarm.Class.ToUpperInvariant()]);

            alarm.SetAlarmClass(aco);

            SetLatchVariables(setAlarm, alarm3);
            alarm.Deactivation = setAlarm.Deactivation;
            alarm.MinPendingTime = setAlarm.PendingTime;
            alarm.HigherPrioAlarm = setAlarm.HigherPrioAlarmID;
            return alarm;
        }

        /// <summary>
        /// For an extended alarm with IAlarm3, latch slots are added until the count reaches each
        /// key, then filled. Blank or whitespace values, including the padding from CreateAlarms,
        /// are stored as null. Example: keys 1 to 3 grow the alarm to three slots. Any other alarm
        /// uses only the two classic latch variables.
        /// </summary>
        private void SetLatchVariables(ISetAlarm setAlarm, IAlarm3 alarm)
        {
            ISetAlarm2 ssa = setAlarm as ISetAlarm2;
            if (ssa != null && alarm != null)
            {
                foreach (KeyValuePair<int, string> latchVar in ssa.LatchVars)
                {
                    while (alarm.CountLatchVariables < latchVar.Key)
                    {
                        alarm.AddLatchVariable();
                    }
                    alarm.SetLatchVariable(latchVar.Key, string.IsNullOrWhiteSpace(latchVar.Value) ? null : latchVar.Value);
                }
            }
            else
            {
                alarm.LatchVariable1 = setAlarm.LatchVar1;
                alarm.LatchVariable2 = setAlarm.LatchVar2;
            }
        }

        /// <summary>
        /// Each message appends a row to the group's text list. Key 1 uses the alarm ID as its row
        /// ID, and higher keys use IDs of the form "##" + AlarmID + "##_" + n. Texts are copied
        /// from the row the message refers to in the module's text list. Languages that the group
        /// list lacks are added first, and languageMap translates each source language index to the
        /// index of the same language in the group list.
        /// </summary>
        private void SetAlarmMessages(ITextListObject2 tlo, ISetAlarm setAlarm, IAlarm3 alarm)
        {
            IDictionary<int, ITextRef> Messages = new Dictionary<int, ITextRef>();
            ISetAlarm2 ssa = setAlarm as ISetAlarm2;
            if (ssa != null && alarm != null)
            {
                Messages = ssa.Messages;
            }
            else
            {
                Messages.Add(1, setAlarm.Message);
            }
            foreach (var message in Messages)
            {
                ITextListObject tloMessage = null;
                ITextListRow alarmTextRow = null;
                if (message.Value != null)
                {
                    alarmTextRow = GH.GetTextListRow(setAlarm.ModuleProjectHandle, message.Value, out tloMessage);
                }
                IDictionary<int, int> languageMap = new Dictionary<int, int>();
                if (tloMessage != null)
                {
                    for (int i = 0; i < tloMessage.Languages.Count; i++)
                    {
                        string language = (string)tloMessage.Languages[i];
                        if (!tlo.Languages.Contains(language))
                        {
                            tlo.AddLanguage(language);
                        }
                        languageMap[i] = tlo.Languages.IndexOf(language);
                    }
                }
                tlo.AddEmptyRow();
                ITextListRow tlr = tlo.GetTextListRowAt(tlo.Count - 1);
                if (message.Key == 1)
                {
                    tlr.ID = string.Copy(setAlarm.AlarmID);
                }
                else
                {
                    // Message slots, each with its own row and ID, are added until the alarm has
                    // at least message.Key messages. If it already has that many, nothing is
                    // added, and the row appended above is the one that receives the key's ID.
                    while (alarm.CountMessages < message.Key)
                    {
                        alarm.AddMessage();
                        tlo.AddEmptyRow();
                        tlr = tlo.GetTextListRowAt(tlo.Count - 1);
                        string coderMessageAlarmID = "##" + string.Copy(setAlarm.AlarmID) + "##_" + alarm.CountMessages;
                        tlr.ID = coderMessageAlarmID;
                        alarm.SetMessageID(alarm.CountMessages, coderMessageAlarmID);
                    }
                    // Null messages, such as padding entries, get no ID assignment here, and no
                    // text is copied for them because no source row is looked up.
                    if (message.Value != null)
                    {
                        tlr = tlo.GetTextListRowAt(tlo.Count - 1);
                        string coderMessageAlarmID = "##" + string.Copy(setAlarm.AlarmID) + "##_" + message.Key;
                        alarm.SetMessageID(message.Key, coderMessageAlarmID);
                        tlr.ID = coderMessageAlarmID;
                    }
                }
                if (alarmTextRow != null)
                {
                    // Texts always go into the most recently appended row; each language text is
                    // inserted at the index languageMap gives for it.
                    tlr.Default = string.Copy(alarmTextRow.Default);
                    foreach (int i in languageMap.Keys)
                    {
                        tlr.LanguageTexts.Insert(languageMap[i], alarmTextRow.LanguageTexts[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Every class in the generator map, including those cached by earlier runs, gets one
        /// notification action that calls the global alarm notifier instance, unless an action
        /// calling it, compared ignoring case, already exists. Classes that no longer resolve are
        /// skipped. The method always returns true.
        /// </summary>
        private bool CreateAlarmClassNotifiers()
        {
            foreach (string stClassName in m_ACGD.AlarmClasses.Keys)
            {
                Guid gdAlarmClass = m_ACGD.AlarmClasses[stClassName];
                IAlarmClassObject actemp = GH.Resolve<IAlarmClassObject>(ProjectHandle, gdAlarmClass);
                if (actemp == null)
                    continue;
                // Stays true only when no existing action calls the notifier instance, so true
                // means the action still has to be added.
                bool bFound = true;
                String stAlarmFB = STCreator.STR_GVL + "." + STCreator.STR_GLOBAL_ALARMNOTIFIER;
                foreach (IAlarmNotificationAction ana in actemp.NotificationActions)
                {
                    if (ana.Executable is ICallNotifiable && GH.StrEqIC((ana.Executable as ICallNotifiable).FunctionblockInstance, stAlarmFB))
                    {
                        bFound = false;
                        break;
                    }
                }
                if (bFound == true)
                {
                    // The first delegate adds the action, and the second undoes it by removing the
                    // first action that calls the notifier; Redo() applies the change at once.
                    new UndoObjAction<IAlarmClassObject>(ProjectHandle, gdAlarmClass, aco =>
                        {
                            ICallNotifiable cnObj = APEnvironment.CreateCallNotifiable();
                            cnObj.FunctionblockInstance = stAlarmFB;
                            cnObj.AdditionalParameterStructure = null;
                            IAlarmNotificationAction aaObj = APEnvironment.CreateAlarmNotificationActionFactory().CreateInstance(aco.AcknowledgeMethod);
                            // ToActive is always relevant. The acknowledge method adds further
                            // transitions: ToInactive adds ToInactive, ToIdle adds ToIdle and
                            // ToPending, ToPending adds ToInactive and ToPending, and both
                            // combined methods add all three. Any other method keeps only
                            // ToActive.
                            aaObj.AddRelevantTransition(AlarmStateTransition.ToActive);
                            switch (aco.AcknowledgeMethod)
                            {
                                case AcknowledgeMethod.ToInactive:
                                    {
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToInactive);
                                        break;
                                    }
                                case AcknowledgeMethod.ToIdle:
                                    {
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToIdle);
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToPending);
                                        break;
                                    }
                                case AcknowledgeMethod.ToPending:
                                    {
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToInactive);
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToPending);
                                        break;
                                    }
                                case AcknowledgeMethod.ToIdleAndPending:
                                case AcknowledgeMethod.ToIdleOrPending:
                                    {
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToInactive);
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToPending);
                                        aaObj.AddRelevantTransition(AlarmStateTransition.ToIdle);
                                        break;
                                    }
                            }
                            aaObj.Executable = cnObj;
                            aaObj.Deactivation = null;
                            aco.AddNotificationAction(aaObj);
                        },
                        aco =>
                        {
                            for (int i = 0; i < aco.NotificationActions.Length; i++)
                            {
                                IAlarmNotificationAction ana = aco.NotificationActions[i];
                                if (ana.Executable is ICallNotifiable && GH.StrEqIC((ana.Executable as ICallNotifiable).FunctionblockInstance, stAlarmFB))
                                {
                                    aco.RemoveNotificationActionAt(i);
                                    break;
                                }
                            }
                        },
                    "Remove/Add Alarm-Notifications.").Redo();
                }
            }
            return true;

        }

    }
}
