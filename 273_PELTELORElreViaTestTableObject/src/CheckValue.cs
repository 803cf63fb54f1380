/*
 * A variable check that compares the variable against Value using Operation. Both fields are
 * persisted and shallow-copied, and both setters run CheckWriteable first. Accept dispatches to
 * the visitor's CheckValue overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{7e5dec08-8686-4baf-b9e4-4d5bfe95b24d}")]
    [StorageVersion("0.0.9.1")]
    public class CheckValue : CheckVariable, ICheckValue
    {
        #region Value

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Value")]
        [StorageDefaultValue(null)]
        internal string _value = null;

        public string Value
        {
            #region custom code
            get { return _value; }
            set
            {
                CheckWriteable();
                _value = value;
            }
            #endregion
        }
        #endregion

        #region Operation

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Operation")]
        internal CheckValueOperation _operation = CheckValueOperation.Equal;

        public CheckValueOperation Operation
        {
            get { return _operation; }
            set
            {
                CheckWriteable();
                _operation = value;
            }
        }
        #endregion

        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
