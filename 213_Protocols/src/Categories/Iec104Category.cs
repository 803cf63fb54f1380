/*
 * Defines four IEC 104 device categories arranged as a tree: Iec104Category has no parent
 * override, Iec104EthernetCategory sits under it, and the client and server categories sit under
 * the Ethernet one. Each class keeps its GUID twice: as a const string for its TypeGuid attribute
 * and as a parsed static Guid that child categories return from ParentDeviceCategory. Display
 * names come from the localized Strings resources, and each class returns its own fixed Category
 * number.
 */
using System;
using Protocols;

using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Categories {
  /// <summary>
  /// The attribute reads this class's own CategoryGuidText, so each class below is tagged with its
  /// own GUID even though the constant name repeats.
  /// </summary>
  [TypeGuid( CategoryGuidText)]
  public class Iec104Category : BaseCategory {
    public override Int32 Category => 43400;

    public override String Name { get { return Strings.DeviceCategory_Iec104; } }

    public const String CategoryGuidText = "{edfc86c0-c449-471d-9b69-1ef7a0b5b1f0}";

    /// <summary>
    /// Parsed from the same constant as the attribute, so the GUID a child names as its parent
    /// always matches the GUID this category is tagged with.
    /// </summary>
    public static readonly Guid CategoryGuid = new Guid(CategoryGuidText);
  }

  [TypeGuid(CategoryGuidText)]
  public class Iec104EthernetCategory : BaseCategory {
    public override Int32 Category => 43410;

    public override String Name { get { return Strings.DeviceCategory_Iec104Ethernet; } }

    /// <summary>
    /// Nests this category under the root IEC 104 category.
    /// </summary>
    public override Guid ParentDeviceCategory => Iec104Category.CategoryGuid;

    public const String CategoryGuidText = "{91748aef-e877-487d-b599-5461f1cc4f4c}";

    public static readonly Guid CategoryGuid = new Guid(CategoryGuidText);
  }

  [TypeGuid(CategoryGuidText)]
  public class Iec104EthernetClientCategory : BaseCategory {
    public override Int32 Category => 43415;

    public override String Name { get { return Strings.DeviceCategory_Iec104EthernetClient; } }

    /// <summary>
    /// The client and server categories share this Ethernet category as their parent.
    /// </summary>
    public override Guid ParentDeviceCategory => Iec104EthernetCategory.CategoryGuid;

    public const String CategoryGuidText = "{a1bc4077-ecfd-4bc6-85fe-deed79efa901}";

    public static readonly Guid CategoryGuid = new Guid(CategoryGuidText);
  }

  [TypeGuid(CategoryGuidText)]
  public class Iec104EthernetServerCategory : BaseCategory {
    public override Int32 Category => 43411;

    public override String Name { get { return Strings.DeviceCategory_Iec104EthernetServer; } }

    public override Guid ParentDeviceCategory => Iec104EthernetCategory.CategoryGuid;

    public const String CategoryGuidText = "{e9aed154-d9c7-4af3-bc05-43742ff7af27}";

    public static readonly Guid CategoryGuid = new Guid(CategoryGuidText);
  }
}
