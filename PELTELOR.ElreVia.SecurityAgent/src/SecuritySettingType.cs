// Written for this build from its callers (SecuritySettingsNode, the editor): the kind of value a security setting holds.
namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// How the value of a security setting is shown and edited. A setting with neither an editable item nor
    /// selectable items keeps <see cref="None"/>.
    /// </summary>
    internal enum SecuritySettingType
    {
        None,
        /// <summary>A whole number typed in a text box.</summary>
        IntegerType,
        /// <summary>A text typed in a text box.</summary>
        StringType,
        /// <summary>One of the selectable items, chosen in a drop-down list.</summary>
        ListType
    }
}
