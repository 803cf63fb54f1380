/*
 * A list of checks that gets parent tracking from AbstractCheckedList and carries its own nullable
 * FailureMode. It stores Check, so any element added must derive from Check or the cast in Add
 * throws.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{80d207ef-a334-4188-9dd8-a044178210c7}")]
    [StorageVersion("0.0.9.1")]
    public class CheckList : AbstractCheckedList<ICheck, Check>, ICheckList
    {
        /// <summary>
        /// Unlike Check._failureMode, this field declares no StorageDefaultValue.
        /// </summary>
        [StorageVersion("0.0.9.1")]
        [DefaultSerialization("FailureMode")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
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

        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }

    }
}
