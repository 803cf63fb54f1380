/*
 * Abstract base for checks on a named variable, from which CheckEdge, CheckLinear, CheckRamp,
 * CheckRange and CheckValue derive. It adds Variable and Precision strings, both starting as null
 * with a declared storage default of null, and setting either one calls CheckWriteable.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    public abstract class CheckVariable : Check, ICheckVariable
    {
        #region Variable

        [DefaultSerialization("Variable")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageDefaultValue(null)]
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

        [DefaultSerialization("Precision")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageDefaultValue(null)]
        internal string _precision = null;
        public string Precision
        {
            #region custom code
            get { return _precision; }
            // Like the other setters, this one runs the writeability check.
            set
            {
                CheckWriteable();
                _precision = value;
            }
            #endregion
        }
        #endregion  
    }
}
