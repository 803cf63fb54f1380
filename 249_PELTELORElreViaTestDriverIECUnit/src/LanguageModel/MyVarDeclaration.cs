/*
 * Describes one variable declaration with a fixed name, type and declaration scope, plus an
 * optional comment and initial value. The address stays empty and the flags are always None. The
 * constructors chain, so the five-argument one sets name, type and scope, then the comment, then
 * the initial value.
 */
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel
{
    internal class MyVarDeclaration : IVarDeclaration
    {
        private readonly VarDeclarationScope _scope;
        private readonly string _stName;
        private readonly string _stType;
        /// <summary>
        /// With the shorter constructors, the initial value, address and comment stay as empty
        /// strings rather than null.
        /// </summary>
        private readonly string _stInitValue = "";
        private readonly string _stAddress = "";
        private readonly string _stComment = "";

        internal MyVarDeclaration(string stName, string stType, VarDeclarationScope scope)
        {
            _stName = stName;
            _stType = stType;
            _scope = scope;
        }

        internal MyVarDeclaration(string stName, string stType, VarDeclarationScope scope, string stComment) :
            this(stName, stType, scope)
        {
            _stComment = stComment;
        }

        /// <summary>
        /// The initial value comes before the comment in the argument list, but the chain hands the
        /// comment to the four-argument constructor first.
        /// </summary>
        internal MyVarDeclaration(string stName, string stType, VarDeclarationScope scope, string stInitValue,
            string stComment) : this(stName, stType, scope, stComment)
        {
            _stInitValue = stInitValue;
        }

        #region IVarDeclaration Members

        public VarDeclarationScope Scope
        {
            get { return _scope; }
        }

        public string Name
        {
            get { return _stName; }
        }

        public string Type
        {
            get { return _stType; }
        }

        public string InitValue
        {
            get { return _stInitValue; }
        }

        public string Address
        {
            get { return _stAddress; }
        }

        public string Comment
        {
            get { return _stComment; }
        }

        public VarDeclarationFlags Flags
        {
            get { return VarDeclarationFlags.None; }
        }

        #endregion
    }
}
