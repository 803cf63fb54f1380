/*
 * Warns when an EtherCAT task's cycle time differs from the distributed-clock (DC) cycle time of
 * the EtherCAT master in the same device tree. UiReadyPatcher, registered with EventId.UIReady,
 * calls ECATCycleTimeValidatorPatch.DoPatching, which adds two Harmony patches when the patch is
 * enabled. A postfix on the IECTimeInput constructor attaches CycleTimeValidator to the time text
 * box's Validating event, and a prefix on the task window's OnHandleDestroyed detaches it. On
 * validation, private editor fields are read through Traverse and passed to ValidateCycleTime,
 * which finds the master and compares the two times in microseconds. Every service lookup goes
 * through APEnvironment, whose DependencyBag is created and injected lazily on first use.
 */
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using HarmonyLib;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.HarmonyExtension.ECATCycleTimeValidatorPatch
{
    /// <summary>
    /// Static access point for services. Each property reads through the shared lazy bag, so the
    /// first property read anywhere triggers dependency injection.
    /// </summary>
    internal static class APEnvironment
    {
        #region Methods

        public static void Initialize()
        {
            // Empty implementation of Initialize method to expose deps. initialization outside as DLL is not exposed in manifest
        }

        #endregion

        #region Properties

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }

        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// Resolved from the utility allocator on every access rather than cached here, as is
        /// DeviceObjectHelper.
        /// </summary>
        public static IDataElementHelper DataElementHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDataElementHelper>();
            }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                return s_bag.Value.UtilityAllocator.Value;
            }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }

        public static IHarmonyPatchHelper HarmonyPatchHelper
        {
            get
            {
                return s_bag.Value.HarmonyPatchHelperProvider.Value;
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Lazy&lt;T&gt; with a factory defaults to ExecutionAndPublication mode. The bag is built
        /// at most once, even under concurrent first access, and an exception thrown while building
        /// it is cached and rethrown on later reads.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });

        #endregion
    }

    /// <summary>
    /// Holds the injected providers. The constructor hands itself and its runtime type to the
    /// component model's InjectDependencies, and the private setters mean the properties are not
    /// assigned anywhere else in this code.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region CTOR

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing runs after injection finishes; the providers are used as injected.
        /// </summary>
        public void InjectionComplete()
        {

        }

        #endregion

        #region Properties

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider
        {
            get;
            private set;
        }

        #endregion
    }

    public static class ECATCycleTimeValidatorPatchHelper
    {
        #region Constants
        /// <summary>
        /// Device identification ids compared in FindEtherCATMaster. Matching either one marks a
        /// node as the EtherCAT master.
        /// </summary>
        private const string ETHERCAT_MASTER = "16F7 0190";
        private const string ETHERCAT_MASTER_SOFTMOTION = "16F7 0290";
        private const string MILLI_SECOND_UNIT = "ms";

        /// <summary>
        /// Converts a millisecond task interval to microseconds, the unit used for the DC cycle
        /// time. For example, 4 ms becomes 4000.
        /// </summary>
        private const int MICRO_SECOND_1K = 1000;
        private const int CONNECTOR_ID = 2;// EtherCAT DC ConnectorId
        private const long PARAMETER_ID = 0x30005000; // OperationalConfig ParameterId
        #endregion

        #region Private Methods
        /// <summary>
        /// Climbs ParentObjectGuid links from objGuid until a parent is Guid.Empty, then searches
        /// breadth-first from that root over SubObjectGuids. The first device whose id matches
        /// either master id is returned, so the match nearest the root wins. Returns null if no
        /// node matches.
        /// </summary>
        private static IDeviceObject16 FindEtherCATMaster(int nProjectHandle, Guid objGuid)
        {
            // need to check from root level and find EtherCAT master node
            IMetaObject curObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
            while (!curObj.ParentObjectGuid.Equals(Guid.Empty))
            {
                curObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, curObj.ParentObjectGuid);
            }

            // The root's device object seeds the queue with its own guid, so the root itself is
            // tested first.
            var objDevInstance = APEnvironment.DeviceObjectHelper.GetDeviceObject(curObj.ObjectGuid);
            IDeviceObject16 objEtherCATMaster = null;
            var queue = new Queue<Guid>();
            queue.Enqueue(objDevInstance.MetaObject.ObjectGuid);
            while (queue.Count > 0)
            {
                var guid = queue.Dequeue();
                var devTyp = (IDeviceObject16)APEnvironment.DeviceObjectHelper.GetDeviceObject(guid);
                // A guid with no device object is dropped, and its sub-objects are never queued.
                if (devTyp != null)
                {
                    if (devTyp.DeviceIdentification.Id == ETHERCAT_MASTER_SOFTMOTION || devTyp.DeviceIdentification.Id == ETHERCAT_MASTER)
                    {
                        objEtherCATMaster = devTyp;
                        break;
                    }
                    foreach (Guid g in devTyp.MetaObject.SubObjectGuids)
                    {
                        queue.Enqueue(g);
                    }
                }
            }
            return objEtherCATMaster;
        }

        /// <summary>
        /// Reads the DC cycle time from connector 2, parameter 0x30005000, through the data element
        /// helper. Returns true only if the device is non-null and the read succeeds. On a null
        /// device, value stays string.Empty; on a failed read, value is whatever GetValue put in
        /// it.
        /// </summary>
        private static bool GetParameterValue(IDeviceObject devObj, out string value)
        {
            value = string.Empty;
            if (devObj == null)
            {
                return false;
            }
            // get DC cycle time of the EtherCAT master
            if (!APEnvironment.DataElementHelper.GetValue(devObj,
                                                          CONNECTOR_ID,
                                                          (PARAMETER_ID),
                                                          null,
                                                          out value))
            {
                return false;
            }

            return true;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the handle of the first project whose ActiveApplication equals appGuid, or -1 if
        /// none matches.
        /// </summary>
        public static int GetCurrentProjectHandle(Guid appGuid)
        {
            foreach (var proj in APEnvironment.Engine.Projects.Projects)
            {
                if (proj.ActiveApplication.Equals(appGuid))
                {
                    return proj.Handle;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns silently on null inputs, a missing master, an unreadable or non-integer DC
        /// value, or a non-integer task time. It searches the primary project, passing -1 if there
        /// is none, and uses appGuid as the starting object for the parent walk.
        /// </summary>
        public static void ValidateCycleTime(Guid appGuid, string stTime, string stUnit)
        {
            if (stTime == null || stUnit == null)
            {
                return;
            }
            var objEtherCATMaster = FindEtherCATMaster(APEnvironment.Engine.Projects.PrimaryProject == null ? -1 : APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
            if (objEtherCATMaster == null)
            {
                return;
            }
            var TaskIntervalMicroSecond = 0;
            int dcCycleTimeinMicroSecond;
            string dcCycleTimeInMicroSecond;
            if (GetParameterValue(objEtherCATMaster, out dcCycleTimeInMicroSecond) && Int32.TryParse(dcCycleTimeInMicroSecond, out dcCycleTimeinMicroSecond))
            {
                // The parse accepts integers only, so an entry such as "1.5" makes the check
                // return without any warning.
                if (!Int32.TryParse(stTime, out TaskIntervalMicroSecond))
                {
                    return;
                }
                // Task interval given in ms is converted to µs, the unit of the DC cycle time
                if (stUnit.Equals(MILLI_SECOND_UNIT, StringComparison.InvariantCultureIgnoreCase))
                {
                    TaskIntervalMicroSecond *= MICRO_SECOND_1K;
                }
                // If the DC time is 2000 and the task interval is 4000, a warning shows both
                // numbers. Equal values show nothing. The warning never cancels validation, so the
                // entered value is kept either way.
                if (!dcCycleTimeinMicroSecond.Equals(TaskIntervalMicroSecond))
                {
                    MessageBox.Show(string.Format(Resource.VALIDATOR_MSG_ECAT_TASK_INTERVAL_DIFF_DCCYCLETIME, TaskIntervalMicroSecond, dcCycleTimeinMicroSecond), Resource.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        #endregion
    }

    [DiaManualHarmonyPatch("{BE455EC7-EBCF-4D2C-8E34-7D66A2AE9CF5}")]
    public static class ECATCycleTimeValidatorPatch
    {
        #region Constants
        private const string FIELD_CYCLE_TIME_NAME = "_stTime"; // Name of Editbox which is holding object for CycleTime editbox.
        private const string FIELD_CYCLE_TIME_UNIT_NAME = "_stUnit"; // Name of Editbox which is holding object for CycleTime Unit editbox.
        private const string FIELD_CYCLE_TIME_TEXTBOX = "_tbTime";   // Instance variable name under Class will belongs to CycleTime text textbox object
        private const string FIELD_CYCLE_TIME_EDITOR = "_editor";
        private const string FIELD_CYCLE_TIME_INTERVAL = "_iecInterval";
        private const string ETHERCAT_TASK = "EtherCAT_Task"; // EtherCAT Task;
        private const string FIELD_PARENT = "parent";
        private const string FIELD_OBJECT_GUID = "ObjectGuid";
        private const string HARMONY_INSTANCE_ID = "ECATCycleTimePatcher"; // Harmony Instance Id.
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns without patching when the helper reports this patch disabled. Both targets are
        /// found by type name at run time, and both patches are registered under one Harmony id.
        /// </summary>
        public static void DoPatching()
        {
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(ECATCycleTimeValidatorPatch)))
            {
                return;
            }
            var harmonyPatcher = new Harmony(HARMONY_INSTANCE_ID);

            //// Hook the callback right after cycletime editbox gets initialized.
            var ieinputType = AccessTools.TypeByName("PELTELOR.ElreVia.TaskEditor.Configuration.IECTimeInput");
            // Runs after every IECTimeInput construction, once the text box field exists, so each
            // new input gets its own Validating subscription.
            harmonyPatcher.Patch(original: AccessTools.Constructor(ieinputType),
                                    prefix: null,
                                    postfix: new HarmonyMethod(typeof(ECATCycleTimeValidatorPatch), nameof(ECATCycleTimeValidatorPatch.IECTimeInputPosted)));

            // Unhook the callback while Task windows destry
            var twcWnd = AccessTools.TypeByName("PELTELOR.ElreVia.TaskEditor.Configuration.TaskConfigWindow");
            // The prefix runs before the window's own OnHandleDestroyed, while its _iecInterval
            // field can still be read.
            harmonyPatcher.Patch(AccessTools.Method(twcWnd, "OnHandleDestroyed"),
                                                    new HarmonyMethod(typeof(ECATCycleTimeValidatorPatch), "OnHandleDestroyedPrefix"));

        }

        /// <summary>
        /// Harmony fills __instance with the window being destroyed. From it, the code follows
        /// _iecInterval to the input object, then _tbTime to the text box.
        /// </summary>
        private static void OnHandleDestroyedPrefix(object __instance)
        {
            var iecImputObj = Traverse.Create(__instance).Field(FIELD_CYCLE_TIME_INTERVAL).GetValue();
            if (iecImputObj != null)
            {
                var txtCycleTimeObj = (TextBox)Traverse.Create(iecImputObj).Field(FIELD_CYCLE_TIME_TEXTBOX).GetValue();
                // Unhook callback in case Harmony will EventHandler to not fired, but this could be result in in-consitent situation
                // So, we explicit Unhook call back for validation before destory the window
                if (txtCycleTimeObj != null)
                {
                    txtCycleTimeObj.Validating -= ECATCycleTimeValidatorPatch.CycleTimeValidator;
                }
            }
        }
        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription, even if this runs
        /// more than once for the same text box. Removing a handler that is not attached does
        /// nothing.
        /// </summary>
        private static void IECTimeInputPosted(object __instance)
        {
            var txtCycleTimeObj = (TextBox)Traverse.Create(__instance).Field(FIELD_CYCLE_TIME_TEXTBOX).GetValue();
            if (txtCycleTimeObj != null)
            {
                // Unhook callback in case Harmony will EventHandler to not fired, but this could be result in in-consitent situation
                txtCycleTimeObj.Validating -= ECATCycleTimeValidatorPatch.CycleTimeValidator;
                // Hook CycleTime callback
                txtCycleTimeObj.Validating += ECATCycleTimeValidatorPatch.CycleTimeValidator;
            }
        }

        /// <summary>
        /// The sender is the text box, and its parent field gives the input object. The check runs
        /// only when the editor caption equals "EtherCAT_Task" exactly, case-sensitively. The time,
        /// unit and editor ObjectGuid are read by field or property name. The ObjectGuid is passed
        /// on as the application guid for the master search.
        /// </summary>
        private static void CycleTimeValidator(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var ieInputObj = Traverse.Create(sender).Field(FIELD_PARENT).GetValue();
            if (ieInputObj != null)
            {
                var ieEditfield = (PELTELOR.ElreVia.Core.Views.IView)Traverse.Create(ieInputObj).Field(FIELD_CYCLE_TIME_EDITOR).GetValue();
                if (ieEditfield != null && ieEditfield.Caption.Equals(ETHERCAT_TASK, StringComparison.InvariantCulture))
                {
                    var strCycleTimeValue = ((string)Traverse.Create(ieInputObj).Field(FIELD_CYCLE_TIME_NAME).GetValue());
                    var strCycleValueUnit = ((string)Traverse.Create(ieInputObj).Field(FIELD_CYCLE_TIME_UNIT_NAME).GetValue());
                    var palaObjGuid = (Guid)Traverse.Create(ieEditfield).Property(FIELD_OBJECT_GUID).GetValue();
                    if (strCycleTimeValue == null || strCycleValueUnit == null)
                    {
                        return;
                    }
                    ECATCycleTimeValidatorPatchHelper.ValidateCycleTime(palaObjGuid, strCycleTimeValue, strCycleValueUnit);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Exported through MEF as an IDIAPatcher and constructed with EventId.UIReady. Its DoPatching
    /// ignores targetObj and only installs the cycle time patches.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcherAttribute("{CC0100FE-2165-4B9C-A9D7-BFB81F686B78}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            ECATCycleTimeValidatorPatch.DoPatching();
        }
    }
}
