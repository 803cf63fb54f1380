// Written for this build: the input assistant's own category of the structured types (not shipped).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The types a variable can be declared of beside the standard types: function blocks, interfaces and data types
    /// (or the kinds of POU given by <see cref="POUTypes"/>). The callback set by the caller (CallbackSignature) decides last.
    /// </summary>
    [TypeGuid("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
    public class StructuredTypesInputAssistantCategory : IStructuredTypesInputAssistantCategory, IBuidInInputAssistantCategory
    {
        readonly InputAssistantCategoryBase _siacBase;
        CategoryFlags _cfFlags = CategoryFlags.UseAsTab | CategoryFlags.ShowTooltip | CategoryFlags.SupportCodePreview;
        string _stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StructuredTypesCategory");

        public StructuredTypesInputAssistantCategory()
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

        /// <summary>The kinds of POU offered; null offers function blocks, interfaces and data types.</summary>
        public Operator[] POUTypes { get; set; }

        public AcceptSignatureEventHandler CallbackSignature { get; set; }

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
            Operator[] pouTypes = POUTypes;
            if (pouTypes != null)
            {
                if (Array.IndexOf(pouTypes, signature.POUType) < 0)
                    return false;
            }
            else if (signature.POUType != Operator.PT_FUNCTIONBLOCK && signature.POUType != Operator.INTERFACE && signature.POUType != Operator.DATATYPE)
                return false;
            AcceptSignatureEventHandler callback = CallbackSignature;
            return callback == null || callback(pcc, signature, signParent, signCurrent);
        }
    }
}
