// Written for this build: 005's own definition type, the limit of a trend recording's storage (LimitType := NoLimit | CountRecords | MaximumStorage;) (not shipped), with the members its code calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>The kind of the limit of a trend recording's storage, read as a <see cref="FileLimit"/>.</summary>
    public class DTFileLimit : DTFlag<FileLimit>
    {
        public static DTFileLimit Instance { get; } = new DTFileLimit();

        DTFileLimit()
            : base(new Dictionary<string, FileLimit>
            {
                { "NoLimit", FileLimit.NoLimit },
                { "CountRecords", FileLimit.CountRecords },
                { "MaximumStorage", FileLimit.MaximumStorage },
            })
        {
        }

        public override string DisplayName
        {
            get { return Resources.Flags_LimitType; }
        }
    }
}
