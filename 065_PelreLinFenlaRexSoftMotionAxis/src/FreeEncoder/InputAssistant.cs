using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder
{
    /// <summary>
    /// Wraps the variable picker for the data source, restricted to UDINT variables in applications
    /// under the same root controller as the device.
    /// </summary>
    public class InputAssistant
    {
        /// <summary>
        /// The project handle and application guid are static, so each new instance overwrites them
        /// for every other instance.
        /// </summary>
        private static int _nProjHandle;

        private static Guid _gdApp;

        private IDeviceObject _deviceObject;

        /// <summary>
        /// Signature names whose UDINT members are hidden from the picker.
        /// </summary>
        private readonly string[] ConstantUDInt = new string[] { "BUSCYCLETYPE", "BUSINDEPENDENTPARAMETERIDS", "SML_CONSTANTS" };

        public InputAssistant(int nProjHandle, Guid gdApp, IDeviceObject deviceObject)
        {
            _nProjHandle = nProjHandle;
            _gdApp = gdApp;
            _deviceObject = deviceObject;
        }

        /// <summary>
        /// Builds one expandable, non-generic variables category whose items are filtered by
        /// UDIntRefCallback.
        /// </summary>
        public IInputAssistantCategory2[] CreateVariableRefInputCategory()
        {
            IVariablesInputAssistantCategory variablesIAC = VariablesInputAssistantCategory;
            variablesIAC.Name = "Variables";
            variablesIAC.SetFlag(CategoryFlags.Expandable, true);
            variablesIAC.CallbackVariable = new AcceptVariableEventHandler(UDIntRefCallback);
            variablesIAC.typeClasses = new TypeClass[] { TypeClass.UDInt };
            variablesIAC.SetFlag(CategoryFlags.Generic, false);
            return new IInputAssistantCategory2[] { variablesIAC };
        }

        /// <summary>
        /// accept only non-virtual UDINT variables outside the excluded constant lists
        /// </summary>
        /// <param name="pcc"></param>
        /// <param name="signature"></param>
        /// <param name="variable"></param>
        /// <param name="signTopLevel"></param>
        /// <param name="signCurrent"></param>
        /// <returns></returns>
        private bool UDIntRefCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // The type check is repeated here even though the category is already restricted to
            // UDInt.
            if (variable.Type.Class != TypeClass.UDInt)
            {
                return false;
            }
            // Virtual variables are rejected.
            if (variable.GetFlag(VarFlag.VARFLAG_BUILTIN))
            {
                return false;
            }
            // Variables declared in one of the excluded constant signatures are rejected.
            if (this.ExcludeConstantUDInt(signature.Name))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// check whether the signature is one of the excluded constant lists
        /// </summary>
        /// <param name="signatureName"></param>
        /// <returns></returns>
        public bool ExcludeConstantUDInt(string signatureName)
        {
            if (this.ConstantUDInt.Contains(signatureName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns "ObjectName.variable" for the chosen item, or null when nothing was picked;
        /// dataSourceText gets the bare picker text.
        /// </summary>
        public string InvokeInputAssistant(IInputAssistantCategory[] categories, IWin32Window owner, out string dataSourceText)
        {
            dataSourceText = string.Empty;
            var objectGuid = Guid.Empty;
            LDictionary<Guid, string> guidNameList = new LDictionary<Guid, string>();
            var filterObjects = new LList<Guid>();
            var rootController = APEnvironment.PSHelper.GetRootControllerGuid(_deviceObject.MetaObject.ObjectGuid, _nProjHandle);
            var applicationOBJs = APEnvironment.PSHelper.GetAllChildren<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(_nProjHandle, rootController);
            foreach (var applicationOBJ in applicationOBJs)
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjHandle, applicationOBJ.ObjectGuid);
                guidNameList[applicationOBJ.ObjectGuid] = metaObjectStub.Name;
                // AddRange runs inside the loop over all keys collected so far, so earlier guids
                // are added again on each pass; for three applications the list ends up with 1+2+3
                // = 6 entries.
                filterObjects.AddRange(guidNameList.Keys);
            }
            
            dataSourceText = this.InputAssistantService.Invoke(categories,
                                                         null,
                                                         null,
                                                         null,
                                                         null,
                                                         null,
                                                         _nProjHandle,
                                                         _gdApp,
                                                         filterObjects,
                                                         owner, out objectGuid);
            // An empty guid means the dialog was cancelled or no object was chosen.
            if (objectGuid.Equals(Guid.Empty))
            {
                return null;
            }

            // Prefixes the owning object's name so the stored name is qualified by its object.
            return APEnvironment.ObjectMgr.GetObjectToRead(_nProjHandle, objectGuid).Name + '.' + dataSourceText;
        }

        protected IInputAssistantService2 InputAssistantService
        {
            get
            {
                return APEnvironment.InputAssistantService;
            }
        }

        protected IVariablesInputAssistantCategory VariablesInputAssistantCategory
        {
            get
            {
                return APEnvironment.VariablesInputAssistantCategory;
            }
        }
    }
}
