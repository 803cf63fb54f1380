// Written for this build: part of 116's own code that was not shipped: the details of an alarm's observation as its table shows them.
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>The details of the observation; empty and incomplete when a setting it needs is missing.</summary>
    internal sealed class DefaultDetailAdapter : IDetailAdapter
    {
        DefaultDetailAdapter(string stDetails, bool bIncomplete)
        {
            Details = stDetails;
            Incomplete = bIncomplete;
        }

        internal static DefaultDetailAdapter CreateInstance(IObservationType observationType)
        {
            try
            {
                return new DefaultDetailAdapter(observationType.Details ?? string.Empty, false);
            }
            catch (IncompleteConfigurationException)
            {
                return new DefaultDetailAdapter(string.Empty, true);
            }
        }

        public string Details { get; }

        public bool Incomplete { get; }

        public override string ToString()
        {
            return Details;
        }
    }
}
