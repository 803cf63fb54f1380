/*
 * Carries a single name as an IAttribute, fixed once at construction.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    class MappingAttribute : IAttribute
    {
        /// <summary>
        /// Only this assembly can construct one; the name is stored as given, unchecked.
        /// </summary>
        internal MappingAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
