/*
 * A check that holds a free-form expression string rather than a variable. It derives from Check
 * directly, so it has FailureMode but no Variable or Precision. Its setter calls CheckWriteable,
 * and Accept dispatches to the visitor's CheckExpression overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{fb6b1d54-0a51-4477-8a59-733357280ad2}")]
    [StorageVersion("0.0.9.1")]
    public class CheckExpression : Check, ICheckExpression
    {
        #region Expression


        [DefaultSerialization("Expression")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        internal string _expression = null;
        /// <summary>
        /// The text is stored as given. Nothing here parses or validates it.
        /// </summary>
        public string Expression
        {
            #region custom code
            get { return _expression; }
            set
            {
                CheckWriteable();
                _expression = value;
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
