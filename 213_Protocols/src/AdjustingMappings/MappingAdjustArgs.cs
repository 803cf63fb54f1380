/*
 * Holds the options, the initialization entries and a statement template that the adjuster
 * provider uses to generate code. The template is completed on each call with an element
 * expression.
 */
namespace Protocols.AdjustingMappings
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using NetExtensions;

    public class MappingAdjustArgs : IMappingAdjustArgs
    {
        private readonly string baseMappingArguments;

        public MappingAdjustArgs(
          AdjustingOptions options,
          IEnumerable<string> initializations,
          string baseMappingArguments)
        {
            Contracts.RequireArgNotNull(initializations, nameof(initializations));
            Contracts.RequireArgNotNullOrWhiteSpace(baseMappingArguments, nameof(baseMappingArguments));
            this.Options = options;
            // ToArray snapshots the entries, so later changes to the source sequence do not change
            // the entries or MappingCount.
            this.MappingInitializations = initializations.ToArray();
            this.baseMappingArguments = baseMappingArguments;
            this.MappingCount = this.MappingInitializations.Length;
        }

        public AdjustingOptions Options { get; }

        public int MappingCount { get; }

        public string[] MappingInitializations { get; }

        public string GetMappingArguments(string mapping)
        {
            // The template is a composite format string whose {0} receives the mapping;
            // "Adjust({0});" with "X.MAP[count]" gives "Adjust(X.MAP[count]);".
            string str = string.Format(CultureInfo.InvariantCulture, this.baseMappingArguments, mapping);
            return str;
        }
    }
}
