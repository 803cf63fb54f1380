using System.Windows.Forms;

using PELTELOR.ElreVia.VisualTools;

namespace PELTELOR.Html5Editor
{
    /// <summary>
    /// Provides the option settings of this editor.
    /// </summary>
    public class OptionsHelper : OptionsHelperBase
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsHelper"/> class.
        /// </summary>
        private OptionsHelper()
        {
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static OptionsHelper Instance
        {
            // Returns a new instance on every access. Instances are not shared.
            get
            {
                return new OptionsHelper();
            }
        }
        #endregion


        /// <summary>
        /// A fixed GUID that scopes this editor's option settings apart from other tools built on
        /// OptionsHelperBase.
        /// </summary>
        protected override string SubKey => "{C3EF02A4-6FD7-4D30-A9B4-91FA8E0FE10B}";
    }
}
