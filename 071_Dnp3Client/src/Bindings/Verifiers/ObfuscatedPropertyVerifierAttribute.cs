namespace Dnp3.Client.Bindings.Verifiers
{
    using System;

    using CodeBase.DeviceBinding;

    using CodeBaseUI.Grid;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObfuscatedPropertyVerifierAttribute : Attribute, IObfuscatedPropertyAttribute
    {
        #region Fields

        /// <summary>
        /// The rules cover indices 3 to 5 for each of the three qualifiers. For example, Range with
        /// index 5 yields true, while Count with index 5 yields false.
        /// </summary>
        private Rule[] _rules = new[]
                                    {
                                        new Rule { Qualifier = Dnp3Qualifier.Range, Index = 3, IsObfuscated = false },
                                        new Rule { Qualifier = Dnp3Qualifier.Range, Index = 4, IsObfuscated = false },
                                        new Rule { Qualifier = Dnp3Qualifier.Range, Index = 5, IsObfuscated = true },
                                        new Rule { Qualifier = Dnp3Qualifier.Count, Index = 3, IsObfuscated = true },
                                        new Rule { Qualifier = Dnp3Qualifier.Count, Index = 4, IsObfuscated = true },
                                        new Rule { Qualifier = Dnp3Qualifier.Count, Index = 5, IsObfuscated = false },
                                        new Rule { Qualifier = Dnp3Qualifier.All, Index = 3, IsObfuscated = true },
                                        new Rule { Qualifier = Dnp3Qualifier.All, Index = 4, IsObfuscated = true },
                                        new Rule { Qualifier = Dnp3Qualifier.All, Index = 5, IsObfuscated = true },
                                    };

        #endregion

        #region Constructors and Destructors

        public ObfuscatedPropertyVerifierAttribute(int index)
        {
            Index = index;
        }

        #endregion

        #region Public Properties

        public int Index { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The binding must be an OutstationCustomRequestBinding, because the result of the as-cast
        /// is used without a null check. An index outside 3 to 5 matches no rule and falls through
        /// to false.
        /// </summary>
        public bool IsObfuscated(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding binding = deviceBinding as OutstationCustomRequestBinding;
            foreach (Rule rule in this._rules)
            {
                if (binding.Qualifier == rule.Qualifier && this.Index == rule.Index)
                {
                    return rule.IsObfuscated;
                }
            }
            return false;
        }

        #endregion

        #region Methods

        private class Rule
        {
            #region Public Properties

            public Dnp3Qualifier Qualifier { get; set; }

            public int Index { get; set; }

            public bool IsObfuscated { get; set; }

            #endregion
        }

        #endregion
    }
}
