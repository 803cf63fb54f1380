// Written for this build: the input assistant's own category base (not shipped), the selector its signature categories collect through.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The selector a signature category collects its items through: it holds the selector flags, the types of objects
    /// that do not structure the tree, the scope and the category's callbacks, which it calls with the signature of the
    /// object the cursor is in (<see cref="SignCurrent"/>). The items are collected once per view (structured or flat).
    /// </summary>
    public class InputAssistantCategoryBase : ISelector
    {
        readonly IInputAssistantCategory2 _category;
        SelectorFlags _sfFlags;
        InputAssistantScope _assistantScope;
        PreCompileContextWalker _walker;
        ISignature _signCurrent;
        int _nProjectHandle = -1;
        Guid _objectGuid = Guid.Empty;
        IInputAssistantItem[] _itemsStructured;
        IInputAssistantItem[] _itemsFlat;

        public InputAssistantCategoryBase(IInputAssistantCategory2 category)
        {
            if (category == null)
                throw new ArgumentNullException("category");
            _category = category;
        }

        /// <summary>Asked for each signature found: its context, the signature, its parent and the current signature.</summary>
        public AcceptSignatureEventHandler callbackSignature { get; set; }

        /// <summary>Asked for each variable found: its context, signature, the variable, the top level signature and the current signature.</summary>
        public AcceptVariableEventHandler callbackVariable { get; set; }

        /// <summary>Asked for each method or action (sub signature) of a signature.</summary>
        public AcceptSubSignatureEventHandler callbackSubSignature { get; set; }

        /// <summary>The scope the items are collected in; made from the project and object when none is set.</summary>
        public InputAssistantScope AssistantScope
        {
            get { return _assistantScope; }
            set
            {
                if (value != _assistantScope)
                {
                    _itemsStructured = null;
                    _itemsFlat = null;
                    _signCurrent = null;
                }
                _assistantScope = value;
            }
        }

        /// <summary>The signature of the object the cursor is in (null when it has none).</summary>
        public ISignature SignCurrent
        {
            get { return _signCurrent; }
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            SetScope(nProjectHandle, objectGuid);
            SetFlag(SelectorFlags.TestIfEmpty, true);
            try
            {
                return Common.CollectSignatures(this, false, _assistantScope).Length == 0;
            }
            finally
            {
                SetFlag(SelectorFlags.TestIfEmpty, false);
            }
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            SetScope(nProjectHandle, objectGuid);
            SetFlag(SelectorFlags.StructuredView, bStructuredView);
            SetFlag(SelectorFlags.TestIfEmpty, false);
            if (bStructuredView)
                return _itemsStructured ?? (_itemsStructured = Common.CollectSignatures(this, true, _assistantScope));
            return _itemsFlat ?? (_itemsFlat = Common.CollectSignatures(this, true, _assistantScope));
        }

        void SetScope(int nProjectHandle, Guid objectGuid)
        {
            if (_assistantScope == null || _assistantScope.ProjectHandle != nProjectHandle || _assistantScope.ObjectGuid != objectGuid)
                AssistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            if (_signCurrent == null && objectGuid != Guid.Empty)
                _signCurrent = _assistantScope.GetSignature(objectGuid);
        }

        #region ISelector

        public Common.CollectSignaturesCallback signatureCallback
        {
            get
            {
                AcceptSignatureEventHandler callback = callbackSignature;
                if (callback == null)
                    return null;
                return (pcc, signature, signParent) => callback(pcc, signature, signParent, _signCurrent);
            }
        }

        public Common.CollectVariablesCallback variableCallback
        {
            get
            {
                AcceptVariableEventHandler callback = callbackVariable;
                if (callback == null)
                    return null;
                return (pcc, signature, variable, signTopLevel) => callback(pcc, signature, variable, signTopLevel, _signCurrent);
            }
        }

        public Common.CollectSubSignaturesCallback subSignatureCallback
        {
            get
            {
                AcceptSubSignatureEventHandler callback = callbackSubSignature;
                if (callback == null)
                    return null;
                return (pcc, signature, signSub) => callback(pcc, signature, signSub);
            }
        }

        public int nProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid objectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>The types of objects that do not structure the tree of items.</summary>
        public List<Type> typesToExclude { get; set; }

        /// <summary>The type classes of variables that can be chosen (null: all).</summary>
        public TypeClass[] typeClasses { get; set; }

        public void SetFlag(SelectorFlags sfFlags, bool bSetTrue)
        {
            if (bSetTrue)
                _sfFlags |= sfFlags;
            else
                _sfFlags &= ~sfFlags;
        }

        public bool GetFlag(SelectorFlags sfFlags)
        {
            return (_sfFlags & sfFlags) == sfFlags;
        }

        public PreCompileContextWalker Walker
        {
            get { return _walker; }
            set { _walker = value; }
        }

        public IInputAssistantCategory2 Category
        {
            get { return _category; }
        }

        #endregion
    }
}
