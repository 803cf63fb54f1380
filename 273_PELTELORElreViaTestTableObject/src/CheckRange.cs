/*
 * A variable check bounded by Lower and Upper strings, each persisted and shallow-copied. Both
 * setters call CheckWriteable, and Accept dispatches to the visitor's CheckRange overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{a18bb38d-a433-46e0-b378-aebe899fd5e4}")]
    [StorageVersion("0.0.9.1")]
    public class CheckRange : CheckVariable, ICheckRange
    {
        #region Lower

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Lower")]
        internal string _lower = null;
        /// <summary>
        /// The bounds are independent text values. Nothing in this class parses them or compares
        /// one with the other, so either can be set in any order.
        /// </summary>
        public string Lower
        {
            get { return _lower; }
            set
            {
                CheckWriteable();
                _lower = value;
            }
        }
        #endregion

        #region Upper

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Upper")]
        internal string _upper = null;
        public string Upper
        {
            #region custom code
            // Upper starts as null just like Lower.
            get { return _upper; }
            set
            {
                CheckWriteable();
                _upper = value;
            }
            #endregion
        }
        #endregion
        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
