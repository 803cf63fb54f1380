/*
 * Abstract base for check elements. It adds a nullable FailureMode whose initial value and
 * declared storage default are both null, and like other element setters, assigning it calls
 * CheckWriteable first.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    public abstract class Check : TestTableElement, ICheck
    {
        [DefaultSerialization("FailureMode")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageDefaultValue(null)]
        internal FailureMode? _failureMode = null;
        public FailureMode? FailureMode
        {
            get { return _failureMode; }
            set
            {
                CheckWriteable();
                _failureMode = value;
            }
        }
    }
}
