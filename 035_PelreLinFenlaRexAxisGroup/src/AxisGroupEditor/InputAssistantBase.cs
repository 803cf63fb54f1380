/*
 * Builds input assistant categories for the axis group editor and opens the input assistant with
 * them. The axis category reuses the environment's variable category, limited to function block
 * instances. A callback filters it so that only instances whose block is, or derives from, one
 * named base block in one library are kept, with the library under either of two vendor names. The
 * task category lists the names of the task objects found below the task configuration of the
 * application. Both category arrays are built once in the constructor from the project handle and
 * application guid.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Engine;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.LocalApplicationObject;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.Utilities;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    public class InputAssistantBase : IDiaAxisGroupTaskInputAssistant, IDiaAxisGroupInvokeInputAssistant, IDiaAxisGroupAxisInputAssistant
    {
        private readonly IInputAssistantCategory2[] _axisCategories;
        private readonly IInputAssistantCategory[] _taskCategories;
        private readonly int _nProjHandle;
        private Guid _gdApp;

        public IInputAssistantCategory2[] AxisCategories
        {
            get
            {
                return _axisCategories;
            }
        }

        public IInputAssistantCategory[] TaskCategories
        {
            get
            {
                return _taskCategories;
            }
        }

        protected IVariablesInputAssistantCategory VariablesInputAssistantCategory
        {
            get { return APEnvironment.VariablesInputAssistantCategory; }
        }

        protected IDiaObjectHelperProvider ObjectHelper
        {
            get { return APEnvironment.AxisGroupObjectHelper; }
        }

        protected IInputAssistantService InputAssistantService
        {
            get { return APEnvironment.InputAssistantService; }
        }

        /// <summary>
        /// Matching constants for IsFB and LibraryEquals. The block name, library title and vendor
        /// are compared case-insensitively, and the library version is not checked.
        /// </summary>
        private readonly string LIB_TITLE = "SM3_Basic";
        private readonly string LIB_VENDER = "3S - Smart Software Solutions GmbH";
        private readonly string LIB_VENDER_ELREVIA = "ELREVIA";
        private readonly string SM_FB_NAME = "AXIS_REF_SM3";

        public InputAssistantBase(int nProjHandle, Guid gdApp)
        {
            this._nProjHandle = nProjHandle;
            this._gdApp = gdApp;
            this._axisCategories = CreateAxisRefInputCategory();
            this._taskCategories = CreateTaskRefInputCategory();
        }

        public string InvokeInputAssistant(IInputAssistantCategory[] categories, IWin32Window owner)
        {
            // Passes only the categories, the project handle, the application guid and the owner
            // window; the other arguments are null.
            return InputAssistantService.Invoke(categories, null, null, null, null, null, _nProjHandle, _gdApp, owner);
        }

        private IInputAssistantCategory2[] CreateAxisRefInputCategory()
        {
            var axisInputCategory = VariablesInputAssistantCategory;
            axisInputCategory.Name = Resources.Resource.CATEGORY_NAME_SOFTMOTION;
            axisInputCategory.SetFlag(CategoryFlags.CATEGORY_FLAG_NOT_HIDEABLE, false);
            axisInputCategory.CallbackVariable = AxisRefCallback;
            axisInputCategory.typeClasses = new TypeClass[] { TypeClass.CLASS_FBInstance };
            axisInputCategory.SetFlag(CategoryFlags.CATEGORY_FLAG_FIND_ALL_VAR_DECL, false);
            return new IInputAssistantCategory2[] { axisInputCategory };
        }

        private IInputAssistantCategory[] CreateTaskRefInputCategory()
        {
            // Each task stub found by GetAppTasks contributes its Name as one string entry.
            return new IInputAssistantCategory[] { new StringsCategory(GetAppTasks(_nProjHandle, _gdApp).Select(metaObjectStub => metaObjectStub.Name), Resources.Resource.CATEGORY_NAME_TASKS) };
        }

        /// <summary>
        /// Rejects a variable whose type is not a function block instance, whose type name resolves
        /// to anything other than exactly one function block signature, or whose type a subclass
        /// excludes. Otherwise it accepts the variable if the block or one of its ancestors matches
        /// the named base block under either vendor. For example, an instance of a user block that
        /// extends the base block is accepted through the ancestor walk.
        /// </summary>
        private bool AxisRefCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            if (variable.Type.Class != TypeClass.CLASS_FBInstance)
            {
                return false;
            }

            IIdentifierInfo[] iiResults = ((IPreCompileContext12)pcc).GetIdentifierInfoFast(signature.ObjectGuid, variable.Type.ToString());
            if (iiResults.Length != 1 || iiResults[0].Signature == null || iiResults[0].Signature.POUType != Operator.OBJECT_TYPE_FB)
            {
                return false;
            }

            if (ExcludeCurrentType(variable.Type.ToString()))
            {
                return false;
            }

            return ExtendsFB((ISignature2)iiResults[0].Signature, LIB_TITLE, LIB_VENDER_ELREVIA, SM_FB_NAME) || ExtendsFB((ISignature2)iiResults[0].Signature, LIB_TITLE, LIB_VENDER, SM_FB_NAME);
        }

        /// <summary>
        /// Hook for subclasses; the base implementation excludes nothing.
        /// </summary>
        protected virtual bool ExcludeCurrentType(string variableType)
        {
            return false;
        }

        private bool ExtendsFB(ISignature2 sigature, string stLibTitle, string stLibVendor, string stFBName)
        {
            return Fun.Exists(BaseFBs(sigature), s =>
            {
                return IsFB(s, stLibTitle, stLibVendor, stFBName);
            });
        }

        /// <summary>
        /// Yields the signature itself first, then each base signature until GetBaseSignature
        /// returns null, so a block with two ancestors yields three entries.
        /// </summary>
        private IEnumerable<ISignature2> BaseFBs(ISignature2 sig)
        {
            for (var s = sig; s != null; s = APEnvironment.LanguageModelMgr.GetBaseSignature(s))
            {
                yield return s;
            }
        }

        private bool IsFB(ISignature2 signature, string stLibTitle, string stLibVendor, string stFBName)
        {
            return signature.POUType == Operator.OBJECT_TYPE_FB && signature.OrgName.Equals(stFBName, StringComparison.InvariantCultureIgnoreCase)
                        && LibraryEquals(signature.LibraryPath, stLibTitle, stLibVendor);
        }

        /// <summary>
        /// ParseDisplayName splits the library path into title, version and vendor. A path it
        /// cannot parse makes the result false, and the parsed version is ignored.
        /// </summary>
        private static bool LibraryEquals(string stLibPath, string stLibTitle, string stLibVendor)
        {
            var stTitle = string.Empty;
            var stVersion = string.Empty;
            var stVendor = string.Empty;

            return ((APEnvironment.LibraryLoader as ILibraryLoader3).ParseDisplayName(stLibPath, out stTitle, out stVersion, out stVendor)) && stLibTitle.Equals(stTitle, StringComparison.InvariantCultureIgnoreCase) && stLibVendor.Equals(stVendor, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Finds the task configuration objects under the application stub, keeps the children of
        /// each that are task objects and joins these lists into one sequence.
        /// </summary>
        private IEnumerable<IMetaObjectStub> GetAppTasks(int nProj, Guid gdApp)
        {
            var appStub = ObjectHelper.GetStub(nProj, gdApp);

            var config = ObjectHelper.EnumTreeTaskObj<ITaskConfigObject>(appStub) as IEnumerable<IMetaObjectStub>;

            Fun1<IMetaObjectStub, bool> applyTaskCondition = ObjectHelper.HasObjType<ITaskObject>;

            return Fun.Join(Fun.Map<IMetaObjectStub, IEnumerable<IMetaObjectStub>>(metaObj => Fun.Filter<IMetaObjectStub>(applyTaskCondition, ObjectHelper.EnumChildren(metaObj)), config));
        }
    }
}
