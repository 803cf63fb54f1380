using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.Extensions;
using NetExtensions;

namespace Protocols.PreventModification
{
    /// <summary>
    /// Property class of containing a <see cref="ModificationOption"/> for a specific metaobject
    /// </summary>
    [TypeGuid("{b684df7b-2731-47e3-8f85-3530759ec80d}")]
    [StorageVersion("2.07.300.00")]
    public class PreventModificationProperty : GenericObject2, IPreventModificationProperty
    {
        #region fields

        /// <summary>
        /// Persisted as an int so the flag combination is stored as one numeric value.
        /// </summary>
        [DefaultSerialization("Option")]
        [DefaultDuplication(DuplicationMethod.Default)]
        [StorageVersion("2.07.300.00")]
        private int _option;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PreventModificationProperty()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="option">Modification option</param>
        public PreventModificationProperty(ModificationOption option)
        {
            ModificationOption = option;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="modificationProperty">Copy a modification option and set it for this instance</param>
        public PreventModificationProperty(
            PreventModificationProperty modificationProperty)
        {
            // Copies the value of the source property; the source must not be null.
            ModificationOption = modificationProperty.ModificationOption;
        }
        #endregion

        #region specific members

        /// <summary>
        /// <see cref="IPreventModificationProperty.ModificationOption"/>
        /// </summary>
        public ModificationOption ModificationOption
        {
            // Any stored integer is cast back without checking that it is a defined flag
            // combination.
            get { return (ModificationOption)_option; }
            private set { _option = (int)value; }
        }
        #endregion
    }
}
