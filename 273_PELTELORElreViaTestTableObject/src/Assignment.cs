/*
 * A test table element holding one assignment as two strings: a variable name and a value. Both
 * fields are persisted and shallow-copied under the names in their DefaultSerialization
 * attributes. Each setter calls CheckWriteable before storing, and Accept dispatches to the
 * visitor's Assignment overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{af31103e-bf70-43ce-b1b9-109c3860c059}")]
    [StorageVersion("0.0.9.1")]
    public class Assignment : TestTableElement, IAssignment
    {
        #region Variable

        /// <summary>
        /// The field is internal and attributed so the storage and duplication layers can reach it.
        /// It stays null until a value is set.
        /// </summary>
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Variable")]
        internal string _variable = null;
        public string Variable
        {
            get { return _variable; }
            set
            {
                CheckWriteable();
                _variable = value;
            }
        }

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Value")]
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

        /// <summary>
        /// Double dispatch: the overload is chosen by this static type, so the visitor receives an
        /// Assignment.
        /// </summary>
        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
