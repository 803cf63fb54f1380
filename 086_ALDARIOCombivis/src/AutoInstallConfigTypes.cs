// Written for this build: the classes of the auto-install configuration schema that AutoInstallConfig.cs (generated
// from the schema, of which only its two choice enums were shipped) belonged with; the part's own code reads a
// package's ".autoinstallconfig" file into them. Only the members the part uses.
using System.Xml.Serialization;

/// <summary>
/// The auto-install configuration of a package: the profiles to install it for, the components to
/// install, and whether the installation is hidden from the user (the element HideInUI is there).
/// </summary>
[XmlRoot("AutoInstallConfig", IsNullable = false)]
public partial class AutoInstallConfig
{
    public AutoInstallConfigTargetProfileSet TargetProfileSet { get; set; }

    public AutoInstallConfigComponentSet ComponentSet { get; set; }

    /// <summary>Not null when the file has the element HideInUI.</summary>
    public object HideInUI { get; set; }
}

/// <summary>The profiles to install for: all, the base version's, the full version's, or the ones listed.</summary>
public partial class AutoInstallConfigTargetProfileSet
{
    [XmlElement("AllProfilesProfileSet", typeof(object))]
    [XmlElement("BaseVersionProfileSet", typeof(object))]
    [XmlElement("CustomProfileSet", typeof(AutoInstallConfigTargetProfileSetCustomProfileSet))]
    [XmlElement("FullVersionProfileSet", typeof(object))]
    [XmlChoiceIdentifier("ItemElementName")]
    public object Item { get; set; }

    [XmlIgnore]
    public ItemChoiceType ItemElementName { get; set; }
}

/// <summary>The profiles listed by name.</summary>
public partial class AutoInstallConfigTargetProfileSetCustomProfileSet
{
    [XmlElement("Profile")]
    public string[] Profiles { get; set; }
}

/// <summary>The components to install: all, the typical ones, or the ones listed.</summary>
public partial class AutoInstallConfigComponentSet
{
    [XmlElement("CompleteComponentSet", typeof(object))]
    [XmlElement("CustomComponentSet", typeof(AutoInstallConfigComponentSetCustomComponentSet))]
    [XmlElement("TypicalComponentSet", typeof(object))]
    [XmlChoiceIdentifier("ItemElementName")]
    public object Item { get; set; }

    [XmlIgnore]
    public ItemChoiceType1 ItemElementName { get; set; }
}

/// <summary>The components listed by id.</summary>
public partial class AutoInstallConfigComponentSetCustomComponentSet
{
    [XmlElement("ComponentID")]
    public int[] ComponentIDs { get; set; }
}
