using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <remarks>Designed to be used as a flags</remarks>
  [Flags]
  public enum SvnCheckoutFlags
  {
    /// <summary>Create project as library</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    ForceAsLibrary = 0x01,
    
    /// <summary>Create project</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    ForceAsProject = 0x02,
    
    /// <summary>Ignore multiple objects found in folders</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    ForceAddMultipleObjects = 0x04,
    
    /// <summary>Search the project source file as a .prot file; fails if none or multiple found</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    ForceProjectSource = 0x08,
    
    /// <summary>Create unmodifiable project</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Unmodifiable = 0x10,
    
    /// <summary>Temporary project</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    OptimizeForTempProject = 0x20,
    
    /// <summary>Persistent project</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    OptimizeForPersistentProject = 0x40,
    
    /// <summary>Mimic a project open with traditional persistence layer</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    SimulateLoadEvents = 0x80,
    
    /// <summary>Do not switch to the project... it will be opened completly separately</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    AsBackgroundProject = 0x100,
    
    /// <summary>Omit external items</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    OmitExternals = 0x200, // this is especially important when opening temporarily to get informations about the actual projects

    // Added for this build: the flags the test driver (198) sets to open a checkout as a library or as a project.
    UpdateAsLibrary = 0x400,
    UpdateAsProject = 0x800,
  }
}
