/*
 * Stores the fixed name, description, scope and required compiler version that every checked
 * attribute exposes, and leaves value checking to subclasses. Subclasses pass all four values to
 * the constructor once, and the properties only read them back.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

// ReSharper disable CheckNamespace

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    internal abstract class CheckedAttribute : ICheckedAttribute
    {
        private readonly string _name;
        private readonly string _desc;
        private readonly AttributeScope _scope;
        private readonly System.Version _version;

        protected CheckedAttribute(string stName, string stDescription, AttributeScope scope, System.Version version)
        {
            _name = stName;
            _desc = stDescription;
            _scope = scope;
            _version = version;
        }

        #region IAttribute Members

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _desc; }
        }

        public System.Version RequiredCompilerVersion
        {
            get { return _version; }
        }

        public AttributeScope Scope
        {
            get { return _scope; }
        }
        #endregion

        /// <summary>
        /// Returns true when the value fits the given scope, signature and variable. On false,
        /// error holds the formatted reason.
        /// </summary>
        public abstract bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error);
    }
}
