/*
 * Holds one ST implementation object as a persisted item and exposes it through the explicit
 * ISTSnippet.Snippet property; Initialize replaces it with a new object from the environment.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// container object for ST snippets
	/// </summary>
    [TypeGuid("{B2131366-6917-4304-87A9-64C0585560A8}")]
    [StorageVersion("3.5.6.0")]
    class STSnippet : AbstractNWLItem, ISTSnippet
    {
        #region ISTSnippet Members
        /// <summary>
        /// Stored default is null, so Snippet returns null until Initialize or the setter assigns
        /// it.
        /// </summary>
        [DefaultSerialization("STSnippet")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.ReferTo)]
        private ISTImplementationObject _stSnippet;
        ISTImplementationObject ISTSnippet.Snippet
        {
            get
            {
                return _stSnippet;
            }
            set
            {
                _stSnippet = value;
            }
        }
        #endregion

        /// <summary>
        /// Overwrites any object already set through Snippet.
        /// </summary>
        public void Initialize()
        {
            _stSnippet = APEnvironment.CreateSTImplementationObject();
        }
    }
}
