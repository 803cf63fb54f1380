/*
 * Turns a network, given either as a box tree or as an IL network, into snippet text, or into a
 * structured statement. Box-tree text is produced by constructing a snippet provider over a string
 * builder and then returning the builder's contents. IL networks go through a new IL adapter on
 * each call. The structured form needs SetImplObject to have been called first, and the last
 * object set there is also passed to the six-argument text overload.
 */
using System;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NWLObject.IL;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// helper class to create (editable) snippets from graphical languages, from network representation (IBoxTree)
    /// </summary>
    [TypeGuid("{98E55D15-1F78-43bc-9754-98EC543E8A38}")]
    public class SnippetHelper : ISnippet6
    {
        /// <summary>
        /// When true, the one-argument GetSnippet passes false as the errors flag to the provider.
        /// </summary>
        private bool _bIgnoreErrors     = false;
        private INWLImplementationObject _implObj           = null;

        #region ISnippetHelper Members

        public bool IgnoreErrors
        {
            get
            {
                return _bIgnoreErrors;
            }
            set
            {
                _bIgnoreErrors = value;
            }
        }

        public string GetSnippet(IBoxTree ibt)
        {
            LStringBuilder lsb = new LStringBuilder();
            // The provider's constructor writes into lsb, and the provider instance is not used
            // afterward; no implementation object is passed here.
            NWLLanguageSnippetProvider lsp = new NWLLanguageSnippetProvider(lsb, ibt, null, -1, null, true, !_bIgnoreErrors, true, true, false, false);
            return lsb.ToString();
        }

        public string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance)
        {
            string stMessage = string.Empty;
            LStringBuilder lsb = new LStringBuilder();
            // Passes _implObj, which stays null unless SetImplObject has been called.
            NWLLanguageSnippetProvider lsp = new NWLLanguageSnippetProvider(lsb, ibt, null, -1, _implObj, true, bErrors, bPositionPragmas, bImplicitVars, bIgnoreEnEno, bStopOnInstance);
            return lsb.ToString();
        }

        public string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas)
        {
            // Implicit variables default to true in this overload.
            return this.GetSnippetIL(inwil, bErrors, bPositionPragmas,true);
        }

        public string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            IAdapterILCode iLCode = new AdapterILCode();
            return iLCode.GetImplementationSnippetFromIL(inwil, bErrors, bPositionPragmas, bImplicitVars);
        }

        public string GetSnippetIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            IAdapterILCode iLCode = new AdapterILCode();
            return iLCode.GetImplementationSnippetFromIL(inwil, iLineNum, bErrors, bPositionPragmas, bImplicitVars);
        }

        /// <summary>
        /// explicitly sets current implementation object if not bound to STEditor service
        /// </summary>
        /// <param name="implObj"></param>
        public void SetImplObject(INWLImplementationObject implObj)
        {
            _implObj = implObj;
        }

        public ISequenceStatement GetStructuredSnippet(IBoxTree ibt, SnippetParams snippetParams)
        {
            // A missing object is reported before a type mismatch is checked.
            if (_implObj == null)
            {
                throw new Exception("Implementation object is not set");
            }

            if (!(_implObj is IStructuredLanguageModelSnippetProvider))
            {
                throw new Exception("Implementation object has to support structured language model");
            }

            ISequenceStatement stmt = null;
            ILanguageModelBuilder builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
            ILanguageModelBuilder5 builder5 = builder as ILanguageModelBuilder5;
            // If the builder does not implement ILanguageModelBuilder5, nothing is visited and
            // null is returned.
            if (builder5 != null)
            {
                // The provider is built from the owner of the implementation object, so _implObj
                // must also be an IEmbeddedObject or this cast throws.
                NWLStructuredImplementationSnippetProvider structSnProv = new NWLStructuredImplementationSnippetProvider(builder5, ((IEmbeddedObject)_implObj).OwnerObject, snippetParams);

                // Visiting the tree fills the provider, whose Result is then read as the returned
                // statement.
                ibt.Visit(structSnProv);
                stmt = structSnProv.Result;
            }

            return stmt;
        }
        #endregion

    }
}
