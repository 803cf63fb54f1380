/*
 * Builds the structured language model that the host compiles for one application's commissioning
 * objects. When the manager holds any objects for the application, it adds one global variable
 * list of their declarations. For each task it also adds up to two generated functions that call
 * every object of that task: one runs in the task after inputs are read, and one runs after global
 * initialization. Their names and GUIDs are name-based version 5 GUIDs built from fixed values,
 * the application and the task, so rebuilding yields the same identifiers.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Commission
{
    internal class LanguageModelProvider : ILanguageModelProvider, IStructuredLanguageModelProvider
    {
        /// <summary>
        /// These are the base names of the generated functions, and GetUniqueFunName appends a
        /// task-derived suffix to each.
        /// </summary>
        private static readonly string FUN_AFTER_READ_INPUTS_NAME = "_Comm_AfterReadInputs_";
        private static readonly string FUN_INITIALIZE_NAME = "_Comm_Initialize_";
        private static readonly string ATTR_QUALIFIED_ONLY = "qualified_only";
        private static readonly string ATTR_LINKALWAYS = "linkalways";
        private static readonly string ATTR_CALL_AFTER_GLOBAL_INIT_SLOT = "call_after_global_init_slot";
        /// <summary>
        /// This value is the argument of the call_after_global_init_slot attribute on every
        /// initialize function.
        /// </summary>
        private static readonly string AFTER_GLOBAL_INIT_SLOT = "1001";
        /// <summary>
        /// This is the slot given to every after-read-inputs function within its task.
        /// </summary>
        private static readonly int TASK_SLOT_AFTER_READ_INPUTS = 10000;

        private readonly int _projectHandle;
        private readonly Guid _appGuid;
        private readonly Guid _deviceObjGuid;
        /// <summary>
        /// Derived from the application GUID, this value goes into every name-based GUID of the
        /// list and functions, so those GUIDs differ per application.
        /// </summary>
        private readonly Guid _identifier;
        private readonly ICommissioningObjectManager _commObjMgr;

        public LanguageModelProvider(ICommissioningObjectManager commObjMgr, int projectHandle, Guid appGuid, Guid devGuid)
        {
            _projectHandle = projectHandle;
            _appGuid = appGuid;
            _deviceObjGuid = devGuid;
            _identifier = CommissioningHelper.GetObjectGuid(appGuid);
            _commObjMgr = commObjMgr;
        }
        #region ILanguageModelProvider 成员

        public string GetLanguageModel()
        {
            throw new NotImplementedException();
        }

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            var lmbuilder5 = lmbuilder as ILanguageModelBuilder5;
            // The model is keyed to the application and device GUIDs, and it stays empty when the
            // application has no commissioning objects.
            var lm = lmbuilder.CreateLanguageModel(_appGuid, _deviceObjGuid, Guid.Empty, string.Empty);

            if (_commObjMgr.GetCommissioningObjects(_appGuid).Any())
            {
                lm.AddGlobalVariableList(CreateGVLCommssionFbInstance(lmbuilder5, _appGuid));
                // A task with no objects gets neither function, because both creators return null
                // for an empty object list.
                foreach (var task in _commObjMgr.Tasks)
                {
                    var afterReadInputsPou = CreateAfterReadInputsFun(lmbuilder5, task, _commObjMgr.GetCommissioningObjects(task, _appGuid));
                    if (afterReadInputsPou != null)
                    {
                        lm.AddPou(afterReadInputsPou);
                    }

                    var initPou = CreateInitializeFun(lmbuilder5, task, _commObjMgr.GetCommissioningObjects(task, _appGuid));
                    if (initPou != null)
                    {
                        lm.AddPou(initPou);
                    }
                }
            }
            return lm;
        }

        private ILMGlobVarlist CreateGVLCommssionFbInstance(ILanguageModelBuilder5 lmbuilder5, Guid appGuid)
        {
            // The list has a fixed name, and its GUID is derived from the plugin GUID, the
            // application-derived identifier and that name, so it is stable for each application.
            var gvlIfName = "_delta_comm_dd9bf0fc_de86_4192_846a_f36c2b551e65";
            var listGuid = GuidHelper.CreateNameBasedGuid(CommissionConst.PLUGIN_GUID, this._identifier, gvlIfName, GuidHelper.UUIDVersion.V5);
            ILMGlobVarlist list = lmbuilder5.CreateGlobVarlist(gvlIfName, listGuid);
            var vardec = lmbuilder5.CreateSequenceStatementEx(null, _commObjMgr.GetCommissioningObjects(appGuid).Select(commObject => commObject.GetDeclaration(lmbuilder5)));
            IVariableDeclarationListStatement sequenceStatement = lmbuilder5.CreateVariableDeclarationListStatement(null, VarFlag.External, vardec);
            var bodyStatement = lmbuilder5.CreateSequenceStatement(null);
            bodyStatement.AddStatement(lmbuilder5.CreatePragmaAttributeStatement(null, ATTR_QUALIFIED_ONLY));
            bodyStatement.AddStatement(sequenceStatement);
            list.Interface = bodyStatement;

            return list;
        }

        private ILMPOU CreateAfterReadInputsFun(ILanguageModelBuilder5 lmbuilder5, Guid task, IEnumerable<ICommissioningObject> commObjects)
        {

            // Each object contributes one call statement, and with no objects no function is
            // created.
            var statements = commObjects.Select(commObject => commObject.CreateAfterReadInputsCall(lmbuilder5));
            if (!statements.Any())
            {
                return null;
            }

            string funName = GetUniqueFunName(FUN_AFTER_READ_INPUTS_NAME, task);
            var listGuid = GuidHelper.CreateNameBasedGuid(CommissionConst.PLUGIN_GUID, this._identifier, funName, GuidHelper.UUIDVersion.V5);

            var afterReadInputsPou = lmbuilder5.CreatePou(funName, listGuid);
            // Slot 10000 and the task reference tie this function to its task, and its declaration
            // makes it a parameterless function returning BOOL.
            afterReadInputsPou.Slot = TASK_SLOT_AFTER_READ_INPUTS;
            afterReadInputsPou.TaskReference = task;

            ISequenceStatement funDec = lmbuilder5.CreateSequenceStatement(null, new List<IStatement>
            {
                lmbuilder5.CreatePOUDeclarationStatement(null, Operator.Function, funName, lmbuilder5.CreateSimpleType(TypeClass.Bool), new List<IVariableDeclarationListStatement>())
            });
            afterReadInputsPou.Interface = funDec;

            afterReadInputsPou.Body = lmbuilder5.CreateSequenceStatementEx(null, statements);

            return afterReadInputsPou;
        }

        private ILMPOU CreateInitializeFun(ILanguageModelBuilder5 lmbuilder5, Guid task, IEnumerable<ICommissioningObject> commObjects)
        {
            var statements = commObjects.Select(commObject => commObject.CreateInitializeCall(lmbuilder5));
            if (!statements.Any())
            {
                return null;
            }

            string initializeFunName = GetUniqueFunName(FUN_INITIALIZE_NAME, task);

            var listGuid = GuidHelper.CreateNameBasedGuid(CommissionConst.PLUGIN_GUID, this._identifier, initializeFunName, GuidHelper.UUIDVersion.V5);

            var initializePou = lmbuilder5.CreatePou(initializeFunName, listGuid);

            // Instead of a slot and task reference, this interface carries linkalways and
            // call_after_global_init_slot with 1001 ahead of the BOOL function declaration.
            initializePou.Interface = lmbuilder5.CreateSequenceStatement(null, new List<IStatement>
            {
                lmbuilder5.CreatePragmaAttributeStatement(null, ATTR_LINKALWAYS),
                lmbuilder5.CreatePragmaAttributeStatement(null, ATTR_CALL_AFTER_GLOBAL_INIT_SLOT, AFTER_GLOBAL_INIT_SLOT),
                lmbuilder5.CreatePOUDeclarationStatement(null, Operator.Function, initializeFunName, lmbuilder5.CreateSimpleType(TypeClass.Bool), new List<IVariableDeclarationListStatement>())
            });
            initializePou.Body = lmbuilder5.CreateSequenceStatementEx(null, statements);

            return initializePou;
        }

        /// <summary>
        /// Appends the name-based GUID of the task, with hyphens turned into underscores, so the
        /// name is a valid identifier and differs per task. For example, _Comm_Initialize_ plus
        /// aaaaaaaa-bbbb-… gives _Comm_Initialize_aaaaaaaa_bbbb_…. The suffix does not depend on
        /// the application.
        /// </summary>
        private static string GetUniqueFunName(string baseName, Guid task)
        {
            var uniqueTask = GuidHelper.CreateNameBasedGuid(CommissionConst.PLUGIN_GUID, task, "dd9bf0fc_de86_4192_846a_f36c2b551e65", GuidHelper.UUIDVersion.V5);
            return baseName + uniqueTask.ToString().Replace('-', '_');
        }

        #endregion
    }
}
