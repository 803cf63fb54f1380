/*
 * A variable check that adds a TargetValue string to the variable and precision inherited from
 * CheckVariable. Assigning TargetValue first runs CheckWriteable, and Accept dispatches to the
 * visitor's CheckEdge overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{ec082a4d-d6a3-4773-9841-465cbdb8e5d4}")]
    [StorageVersion("0.0.9.1")]
    public class CheckEdge : CheckVariable, ICheckEdge
    {
        #region TargetValue

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("TargetValue")]
        internal string _targetValue = null;
        public string TargetValue
        {
            get { return _targetValue; }
            set
            {
                CheckWriteable();
                _targetValue = value;
            }
        }
        #endregion
        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
