// Written for this build: the input assistant's own category of the variables (not shipped).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The variables that can be used at the cursor: those of the current POU (and of the function block its method
    /// belongs to), of the global variable lists and of the programs (structured: under their lists and programs; the
    /// members of instances below them). The callback set by the caller (CallbackVariable) decides last.
    /// </summary>
    [TypeGuid("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
    public class VariablesInputAssistantCategory : IVariablesInputAssistantCategory2, IBuidInInputAssistantCategory
    {
        readonly InputAssistantCategoryBase _siacBase;
        CategoryFlags _cfFlags = CategoryFlags.UseAsTab | CategoryFlags.ShowTooltip | CategoryFlags.SupportCodePreview;
        string _stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VariablesCategory");

        public VariablesInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude = Common.TypesToExclude;
            _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
            _siacBase.callbackSignature = CollectorCallbackSignature;
            _siacBase.callbackVariable = CollectorCallbackVariable;
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public TypeClass[] typeClasses
        {
            get { return _siacBase.typeClasses; }
            set { _siacBase.typeClasses = value; }
        }

        public InputAssistantScope AssistantScope
        {
            get { return _siacBase.AssistantScope; }
            set { _siacBase.AssistantScope = value; }
        }

        public bool EnableStructuredView
        {
            get { return true; }
        }

        public bool Sorted
        {
            get { return true; }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return (_cfFlags & cfFlag) == cfFlag;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _cfFlags |= cfFlag;
            else
                _cfFlags &= ~cfFlag;
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        /// <summary>Global variable lists, programs and the current POU (with its function block) are walked; nothing else.</summary>
        bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            if (!Common.Check(signature))
                return false;
            if (signature.POUType == Operator.PT_GVL || signature.POUType == Operator.PT_PROGRAM)
                return true;
            return signCurrent != null && (signature.ObjectGuid == signCurrent.ObjectGuid || signature.ObjectGuid == signCurrent.ParentObjectGuid);
        }

        /// <summary>
        /// A variable that is not hidden: of a global variable list or of the current POU (top level) always, of
        /// another POU only when it can be accessed from outside; then the caller's callback decides.
        /// </summary>
        bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            if (!Common.Check(signature as ISignature6, variable, signCurrent))
                return false;
            bool bTopLevel = AssistantScope != null && AssistantScope.IsTopLevel(pcc, signature, signCurrent, false);
            if (signature.POUType != Operator.PT_GVL && !bTopLevel && !Common.CheckAccess(signature, variable) && !variable.GetFlag(VarFlag.Output))
                return false;
            AcceptVariableEventHandler callback = ((IVariablesInputAssistantCategory)this).CallbackVariable;
            return callback == null || callback(pcc, signature, variable, signTopLevel, signCurrent);
        }
    }
}
