/*
 * Supplies a fixed set of three named attributes to anything that queries this IAttributeProvider;
 * each attribute carries only a name and no further data.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;
    using System.Collections.Generic;

    [TypeGuid("{FFB2FD22-7608-498C-87BB-092DBF42D616}")]
    class AlarmConfigAttributeProvider : IAttributeProvider
    {
        /// <summary>
        /// Filled once in the constructor and returned as-is by ProvidedAttributes, so callers see
        /// the same list instance each time.
        /// </summary>
        private LList<IAttribute> _attributes = new LList<IAttribute>();

        public AlarmConfigAttributeProvider()
        {
            _attributes.Add(new GenericAttribute("AlarmManagerAdditionalData"));
            _attributes.Add(new GenericAttribute("AlarmManagerMandatoryParameter"));
            _attributes.Add(new GenericAttribute("analysis"));
        }

        #region IAttributeProvider Members

        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }

        #endregion
        /// <summary>
        /// Minimal IAttribute whose only content is the name given at construction.
        /// </summary>
        private class GenericAttribute : IAttribute
        {
            string _stName;
            internal GenericAttribute(string stName)
            {
                _stName = stName;
            }

            #region IAttribute members

            public string Name
            {
                get { return _stName; }
            }

            #endregion

        }

    }

}
