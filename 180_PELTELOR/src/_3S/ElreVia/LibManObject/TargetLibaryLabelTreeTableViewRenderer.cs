namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>
    /// Renders a library using a <see cref="LabelTreeTableViewRenderer"/>.
    /// </summary>
    class TargetLibaryLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetLibaryLabelTreeTableViewRenderer"></see> class.
        /// </summary>
        public TargetLibaryLabelTreeTableViewRenderer() : base(false)
        {
        }

        #region ITreeTableViewRenderer Member
        /// <summary>
        /// Converts the specified value to a string used to label the cell.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The string.</returns>
        protected override string ConvertToString(object value)
        {
            // The marker for a null target is shown as the localized ignore text. Any other value
            // is shown as it is.
            if ((string)value == "$ignore$")
                return IGNORE;
            return value.ToString();
        }
        #endregion

        // Resources
        private static string IGNORE = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Ignore");
    }
}
