/*
 * Attribute placed on a binding property together with an index. IsReadOnly finds the row in a
 * fixed rule table whose qualifier and index match the binding's qualifier and this attribute's
 * index, and returns that row's flag. The qualifier–index pairs are distinct, so the result does
 * not depend on row order.
 */
namespace Dnp3.Client.Bindings.Verifiers
{
    using System;

    using CodeBase.DeviceBinding;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyPropertyVerifierAttribute : Attribute, IReadOnlyPropertyAttribute
    {
        #region Fields

        /// <summary>
        /// For indices 3 to 5, All makes every index read-only. Range leaves 3 and 4 editable, and
        /// Count leaves only 5 editable. For example, Count with index 3 returns true.
        /// </summary>
        private Rule[] _rules = new[]
                                    {
                                        new Rule { Qualifier = Dnp3Qualifier.Range, Index = 3, IsReadOnly = false },
                                        new Rule { Qualifier = Dnp3Qualifier.Range, Index = 4, IsReadOnly = false },
                                        new Rule { Qualifier = Dnp3Qualifier.Range, Index = 5, IsReadOnly = true },
                                        new Rule { Qualifier = Dnp3Qualifier.Count, Index = 3, IsReadOnly = true },
                                        new Rule { Qualifier = Dnp3Qualifier.Count, Index = 4, IsReadOnly = true },
                                        new Rule { Qualifier = Dnp3Qualifier.Count, Index = 5, IsReadOnly = false },
                                        new Rule { Qualifier = Dnp3Qualifier.All, Index = 3, IsReadOnly = true },
                                        new Rule { Qualifier = Dnp3Qualifier.All, Index = 4, IsReadOnly = true },
                                        new Rule { Qualifier = Dnp3Qualifier.All, Index = 5, IsReadOnly = true },
                                    };

        #endregion

        #region Constructors and Destructors

        public ReadOnlyPropertyVerifierAttribute(int index)
        {
            Index = index;
        }

        #endregion

        #region Public Properties

        public int Index { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The binding must be an OutstationCustomRequestBinding, because the as-cast result is
        /// dereferenced directly. When no rule matches, the default is read-only, so any index
        /// outside 3 to 5 returns true.
        /// </summary>
        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding binding = deviceBinding as OutstationCustomRequestBinding;
            foreach (Rule rule in this._rules)
            {
                if (binding.Qualifier == rule.Qualifier && this.Index == rule.Index)
                {
                    return rule.IsReadOnly;
                }
            }
            return true;
        }

        #endregion

        #region Methods

        private class Rule
        {
            #region Public Properties

            public Dnp3Qualifier Qualifier { get; set; }

            public int Index { get; set; }

            public bool IsReadOnly { get; set; }

            #endregion
        }

        #endregion
    }
}
