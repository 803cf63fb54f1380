/*
 * A variable check that adds a RampType enum, guarded by CheckWriteable like the other setters.
 * Accept dispatches to the visitor's CheckRamp overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{5ac39c23-ca23-4342-85c4-b766038662c1}")]
    [StorageVersion("0.0.9.1")]
    public class CheckRamp : CheckVariable, ICheckRamp
    {
        #region RampType

        /// <summary>
        /// There is no initializer, so a new object starts with the enum member whose numeric value
        /// is zero.
        /// </summary>
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("RampType")]
        internal RampType _rampType;
        public RampType RampType
        {
            get { return _rampType; }
            set
            {
                CheckWriteable();
                _rampType = value;
            }
        }
        #endregion
        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
