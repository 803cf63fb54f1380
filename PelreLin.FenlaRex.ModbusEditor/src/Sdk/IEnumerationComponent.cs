// Missing code of part 058 (its copy of the configurable-component SDK), written for this build from its implementer: a
// configuration item whose value is one of an enumeration parameter's values. Compiled into 058.
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public interface IEnumerationComponent<T> : IConfigurableComponent<int> where T : EnumerationClass
    {
        /// <summary>The values of the enumeration, with their visible names.</summary>
        ObservableCollection<T> GetEnumerationValues();

        /// <summary>The value of the list that the item holds (null when none).</summary>
        T GetEnumerationDefault(ObservableCollection<T> enumerationValues);
    }
}
