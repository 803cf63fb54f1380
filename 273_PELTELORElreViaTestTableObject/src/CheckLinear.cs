/*
 * A variable check holding two strings, StepSize and StepTime, both persisted and shallow-copied
 * under their serialization names. Each setter runs CheckWriteable before storing, and Accept
 * dispatches to the visitor's CheckLinear overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{761d300d-b5ca-409a-b0d4-f6ae1a1a3922}")]
    [StorageVersion("0.0.9.1")]
    public class CheckLinear : CheckVariable, ICheckLinear
    {
        #region StepSize

        /// <summary>
        /// The step size is kept as text, so no numeric parsing or range check happens in this
        /// class. Any string, including null, is accepted when the object is writeable.
        /// </summary>
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("StepSize")]
        internal string _stepSize = null;
        public string StepSize
        {
            get { return _stepSize; }
            set
            {
                CheckWriteable();
                _stepSize = value;
            }
        }
        #endregion

        #region StepTime

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("StepTime")]
        internal string _stepTime = null;
        /// <summary>
        /// Like StepSize, this is plain text that starts as null, and nothing here relates it to
        /// StepSize.
        /// </summary>
        public string StepTime
        {
            #region custom code
            get { return _stepTime; }
            set
            {
                CheckWriteable();
                _stepTime = value;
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
