// Written for this build: the input assistant's own category of the callable POUs (not shipped).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The POUs that can be called at the cursor: programs and functions, and the methods and actions of the current
    /// POU (a function block is called through its instances: the instance calls). The callback set by the caller
    /// (CallbackSignature) decides last.
    /// </summary>
    [TypeGuid("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
    public class POUsInputAssistantCategory : IPOUsInputAssistantCategory, IBuidInInputAssistantCategory
    {
        readonly InputAssistantCategoryBase _siacBase;
        CategoryFlags _cfFlags = CategoryFlags.UseAsTab | CategoryFlags.ShowTooltip | CategoryFlags.SupportCodePreview;
        string _stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUsCategory");

        public POUsInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude = Common.TypesToExclude;
            _siacBase.callbackSignature = CollectorCallbackSignature;
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public AcceptSignatureEventHandler CallbackSignature { get; set; }

        /// <summary>The kinds of POU offered (e.g. only programs); null offers programs, functions, and the callable methods and actions.</summary>
        public Operator[] POUTypes { get; set; }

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

        bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            if (!Common.Check(signature))
                return false;
            if (POUTypes != null && Array.IndexOf(POUTypes, signature.POUType) < 0)
                return false;
            switch (signature.POUType)
            {
                case Operator.PT_PROGRAM:
                case Operator.PT_FUNCTION:
                    break;
                case Operator.PT_METHOD:
                case Operator.PT_ACTION:
                    // the methods and actions of the current POU (or of the function block of the current method)
                    if (!Common.IsCallableChildMethod(signature, signCurrent))
                        return false;
                    break;
                default:
                    return false;
            }
            AcceptSignatureEventHandler callback = CallbackSignature;
            return callback == null || callback(pcc, signature, signParent, signCurrent);
        }
    }
}
