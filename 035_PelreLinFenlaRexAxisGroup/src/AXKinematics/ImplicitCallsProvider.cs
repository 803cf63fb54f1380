using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    /// <summary>
    /// IDiaAxisGroupImplicitCallsProvider implementation.
    /// </summary>
    [Export(typeof(Itf.IDiaAxisGroupImplicitCallsProvider))]
    internal class ImplicitCallsProvider : Itf.IDiaAxisGroupImplicitCallsProvider
    {
        #region GUIDs

        private static readonly Guid GUID_BASE
            = new Guid("{C0D7B939-5107-4072-9F49-5D39FED740A5}");

        #endregion

        /// <summary>
        /// The handle of the current project.
        /// </summary>
        public int ProjectHandle { get; set; }

        /// <summary>
        /// The GUID of the application containing axis-group.
        /// </summary>
        public Guid AppGuid { get; set; }

        /// <summary>
        /// The GUID of the hidden application used in online config mode.
        /// </summary>
        public Guid HiddenAppGuid { get; set; }

        #region Public methods

        /// <summary>
        /// Match.
        /// </summary>
        public bool Match(int projectHandle, Guid objectGuid)
        {
            // Returns false for an empty GUID, unlike the other Match methods, which throw.
            if (objectGuid.Equals(Guid.Empty))
            {
                return false;
            }

            var rootGuid = APEnvironment.PSHelper.GetRootControllerGuid(objectGuid, projectHandle); // controller root guid
            var controllerDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(rootGuid, projectHandle); // device object of controller

            return Constants.SUPPORT_CONTROLLER_ID_LIST.Any(id => APEnvironment.DeviceTypeHelper.IsSameDevice(controllerDeviceObj, id));
        }

        /// <summary>
        /// Gets the language model of this provider as raw text.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GetLanguageModel()
        {
            return null;
        }

        /// <summary>
        /// Gets the language model of this provider as structured language-model.
        /// </summary>
        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            ILanguageModel lm = null;
            Guid appGuid;

            // In online config mode the hidden application's GUID is used for the task lookup, the
            // library GUIDs and the model. The axis groups are still read from AppGuid.
            if (Utility.IsInOnlineConfigMode(APEnvironment.PSHelper.GetRootControllerGuid(AppGuid))) // hidden module in online config mode
            {
                appGuid = HiddenAppGuid;
            }
            else
            {
                appGuid = AppGuid;
            }

            // libGuid holds the first task's after-read-inputs POU and the library. That task's
            // before-write-outputs POU gets the GUID produced by Increase.
            var libGuid = GuidsHelper.Xor(GUID_BASE, appGuid);
            var afterReadInputsLibGuid = GuidsHelper.Increase(libGuid);

            // Remove language model of current FB
            LanguageModelMgr.RemoveLanguageModelOfObject(ProjectHandle, libGuid);

            ILMPOU lmAfterReadInputs = null;
            ILMPOU lmBeforeWriteOutputs = null;
            var afterReadInputsPous = new Dictionary<Guid, ILMPOU>();
            var beforeWriteOutputsPous = new Dictionary<Guid, ILMPOU>();

            var axisGroupObjects = APEnvironment.ObjectHelper.SubObjects<Itf.IDiaAxisGroupObject>(ProjectHandle, AppGuid);
            foreach (var axisGroupObject in axisGroupObjects)
            {
                // Groups with no task, or whose bus task is not in the application, get no calls.
                var busTaskGuid = GetTaskGuid(axisGroupObject, appGuid);
                if (busTaskGuid.Equals(Guid.Empty))
                {
                    continue;
                }

                afterReadInputsPous.TryGetValue(busTaskGuid, out lmAfterReadInputs);
                beforeWriteOutputsPous.TryGetValue(busTaskGuid, out lmBeforeWriteOutputs);
                var isFirstTask = afterReadInputsPous.Count == 0;
                var taskPouGuid = isFirstTask ? libGuid : GuidsHelper.Xor(libGuid, busTaskGuid);

                // Create LM for AfterReadInputs
                if (lmAfterReadInputs == null)
                {
                    // The FB name and task binding come from the first group in each bus task.
                    // Later groups of that task only append their call line to the same FB.
                    var tmpFBName = TASK_FB_AFTER_READ_INPUTS_PREFIX_NAME + axisGroupObject.Task.BusTaskName;
                    lmAfterReadInputs = lmbuilder.CreatePou(tmpFBName, taskPouGuid); // create FB
                    afterReadInputsPous[busTaskGuid] = lmAfterReadInputs;
                    // "{{" and "}}" become literal braces. {0} fills both the function name and
                    // its BOOL output, e.g. "FUNCTION _DeltaAxisGroupImpl_mAfterReadInputs_tX"
                    // with output "_DeltaAxisGroupImpl_mAfterReadInputs_tX : BOOL".
                    var fbIntferfaceTemplate = string.Format(CultureInfo.InvariantCulture, TASK_INTERFACE_TEMPLATE_FB, tmpFBName);
                    // The builder must implement ILanguageModelBuilder3, or this cast yields null.
                    lmAfterReadInputs.Interface = (lmbuilder as ILanguageModelBuilder3).ParseInterfaceSnippet(fbIntferfaceTemplate); // declaration
                    var fbBody = string.Format(CultureInfo.InvariantCulture, TASK_FB_AFTER_READ_INPUTS_BODY, axisGroupObject.FBInstanceName);
                    // The existing body and the new call are joined by a newline, so each group
                    // adds one line, e.g. "ag1.AfterReadInputs() ;". A null body formats as an
                    // empty string.
                    lmAfterReadInputs.Body = lmbuilder.ParseSTSnippet(string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", lmAfterReadInputs.Body, fbBody)); // implementation
                    lmAfterReadInputs.Slot = TASK_SLOT_AFTER_READ_INPUTS; // evaluate slot
                    lmAfterReadInputs.TaskReference = busTaskGuid; // bind task
                }
                else
                {
                    var fbBody = string.Format(CultureInfo.InvariantCulture, TASK_FB_AFTER_READ_INPUTS_BODY, axisGroupObject.FBInstanceName);
                    lmAfterReadInputs.Body = lmbuilder.ParseSTSnippet(string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", lmAfterReadInputs.Body, fbBody)); // implementation
                }

                // Create LM for BeforeWriteOutputs
                if (lmBeforeWriteOutputs == null)
                {
                    var tmpFBName = TASK_FB_BEFORE_WRITE_OUTPUTS_PREFIX_NAME + axisGroupObject.Task.BusTaskName;
                    lmBeforeWriteOutputs = lmbuilder.CreatePou(tmpFBName, isFirstTask ? afterReadInputsLibGuid : GuidsHelper.Increase(taskPouGuid)); // create FB
                    beforeWriteOutputsPous[busTaskGuid] = lmBeforeWriteOutputs;
                    var fbIntferfaceTemplate = string.Format(CultureInfo.InvariantCulture, TASK_INTERFACE_TEMPLATE_FB, tmpFBName);
                    lmBeforeWriteOutputs.Interface = (lmbuilder as ILanguageModelBuilder3).ParseInterfaceSnippet(fbIntferfaceTemplate); // declaration
                    var fbBody = string.Format(CultureInfo.InvariantCulture, TASK_FB_BEFORE_WRITE_OUTPUTS_BODY, axisGroupObject.FBInstanceName);
                    lmBeforeWriteOutputs.Body = lmbuilder.ParseSTSnippet(string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", lmBeforeWriteOutputs.Body, fbBody)); // implementation
                    lmBeforeWriteOutputs.Slot = TASK_SLOT_BEFORE_WRITE_OUTPUTS; // evaluate slot
                    lmBeforeWriteOutputs.TaskReference = busTaskGuid; // bind task
                }
                else
                {
                    var fbBody = string.Format(TASK_FB_BEFORE_WRITE_OUTPUTS_BODY, axisGroupObject.FBInstanceName);
                    lmBeforeWriteOutputs.Body = lmbuilder.ParseSTSnippet(string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", lmBeforeWriteOutputs.Body, fbBody)); // implementation
                }
            }

            // Create library and pou
            if (afterReadInputsPous.Count > 0)
            {
                // A model is created only when at least one group produced calls. Otherwise null
                // is returned.
                lm = LMService.CreateLanguageModel(lmbuilder as ILanguageModelBuilder3, ProjectHandle, appGuid, libGuid);
                foreach (var pou in afterReadInputsPous.Values)
                {
                    lm.AddPou(pou);
                }
            }

            if (beforeWriteOutputsPous.Count > 0)
            {
                // lm is never null here, because both POUs are always created in the same loop
                // pass.
                foreach (var pou in beforeWriteOutputsPous.Values)
                {
                    lm.AddPou(pou);
                }
            }

            return lm;
        }

        /// <summary>
        /// Get GUID of task which is for ag.
        /// </summary>
        /// <param name="axisGroupObject">IDiaAxisGroupObject.</param>
        /// <param name="appGuid">GUID of application which contain axis group.</param>
        private Guid GetTaskGuid(Itf.IDiaAxisGroupObject axisGroupObject, Guid appGuid)
        {
            if (axisGroupObject.Task == null)
            {
                return Guid.Empty;
            }

            var taskTreeNodes = APEnvironment.PSHelper.GetAllChildren<ITaskObject>(appGuid: appGuid);
            foreach (var treeNode in taskTreeNodes)
            {
                // Nodes whose object is not an ITaskObject are skipped.
                if (!(treeNode.GetObject() is ITaskObject taskObject)) // get model of tree node
                {
                    continue;
                }

                // The returned GUID is the group's BusTaskGuid, and only once it is confirmed to
                // exist in the application.
                if (Equals(taskObject.MetaObject.ObjectGuid, axisGroupObject.Task.BusTaskGuid))
                {
                    return taskObject.MetaObject.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// IDiaLanguageModelService.
        /// </summary>
        protected Itf.IDiaLanguageModelService LMService => APEnvironment.LanguageModelService;

        /// <summary>
        /// ILanguageModelManager22.
        /// </summary>
        protected PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr => APEnvironment.LanguageModelMgr;

        #endregion

        // Interface snippet FB template.
        private readonly string TASK_INTERFACE_TEMPLATE_FB = "{{attribute 'linkalways'}}\n"
            + "FUNCTION {0}\r\n"
            + "VAR_OUTPUT\r\n"
            + "    {{attribute 'noinit'}}\r\n"
            + "    {0} : BOOL ;\r\n"
            + "END_VAR\r\n";

        // FB name for after read inputs.
        private readonly string TASK_FB_AFTER_READ_INPUTS_PREFIX_NAME = "_DeltaAxisGroupImpl_mAfterReadInputs_t";

        // FB name for before write outputs.
        private readonly string TASK_FB_BEFORE_WRITE_OUTPUTS_PREFIX_NAME = "_DeltaAxisGroupImpl_mBeforeWriteOutputs_t";

        // FB body for after read inputs.
        private readonly string TASK_FB_AFTER_READ_INPUTS_BODY = "{0}.AfterReadInputs() ;";

        // FB body for before write outputs.
        private readonly string TASK_FB_BEFORE_WRITE_OUTPUTS_BODY = "{0}.BeforeWriteOutputs() ;";

        // Evaluate slot.
        private readonly int TASK_SLOT_AFTER_READ_INPUTS = 10000; // {AfterReadInputs}

        // Evaluate slot.
        private readonly int TASK_SLOT_BEFORE_WRITE_OUTPUTS = 50000; // {BeforeWriteOutputs}

        /// <summary>
        /// GVL name.
        /// </summary>
        public readonly string GVL_IMPLICIT_CALLS_ERROR_NAME = "_DeltaAxisGroupImplicitCallsGVL_Error";

        /// <summary>
        /// Error variable declaration template.
        /// </summary>
        public readonly string GVL_IMPLICIT_CALLS_ERROR_ATTRIBUTE_LINK_ALWAYS_TEMPLATE = "{{attribute 'linkalways'}}\n"
            + "VAR_GLOBAL\n"
            + " {0}\n"
            + "END_VAR";
    }
}
