// Missing vendor code (UtilityUI.Controls), written for this build from its callers (014's numeric control handler); not the
// vendor's own file. Compiled into 014_CodeBaseUI.
using System.Windows.Forms;

namespace UtilityUI.Controls
{
    /// <summary>A numeric box that knows the name of the parameter it edits (its accessible name).</summary>
    public class NumericUpDownExtended : NumericUpDown
    {
        public string ParameterName { get; private set; }

        public void SetParameterName(string parameterName)
        {
            ParameterName = parameterName;
            AccessibleName = parameterName;
        }
    }
}
