// Stand-in of the host (IDE core) type DuplicationMethod: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>How a stored member is taken over when its object is duplicated.</summary>
    public enum DuplicationMethod
    {
        Default,
        Shallow,
        Skip,
        /// <summary>The member's value is copied with the objects it holds.</summary>
        DeepCopy,
        /// <summary>The same as DeepCopy (the name 254 uses).</summary>
        Deep = DeepCopy,
        /// <summary>The member is not taken over (the name 197 uses).</summary>
        None = Skip,
        /// <summary>The same as DeepCopy (the name 258 uses).</summary>
        Clone = DeepCopy,
        /// <summary>The same as Shallow: the value itself is taken over (the name 258 uses).</summary>
        Value = Shallow,
        /// <summary>The same as Shallow: the reference itself is taken over (the name 048 uses).</summary>
        Reference = Shallow,
        /// <summary>The same as Skip: the member is not taken over (the name 180 uses).</summary>
        DontCopy = Skip,
        /// <summary>The copy gets a new value of the member, made from the original's (the name 180 uses).</summary>
        CreateNew = 100,
        /// <summary>The same as Skip: duplicating the member is forbidden (the name 176 uses).</summary>
        Forbidden = Skip,
        /// <summary>The same as DeepCopy (the name 202 uses).</summary>
        Duplicate = DeepCopy,
        /// <summary>The same as DeepCopy: a child object is duplicated with its owner (the name 202 uses).</summary>
        Child = DeepCopy,
        /// <summary>The same as Shallow: no duplication, the value is taken over (the name 202 uses).</summary>
        No = Shallow,
        /// <summary>The same as Shallow: the value is copied (the name 202 uses).</summary>
        Copy = Shallow,
        /// <summary>The same as Shallow: the copy refers to the same object (the names 202 uses).</summary>
        ReferTo = Shallow,
        ReferenceCopy = Shallow,
        /// <summary>The same as Shallow: the copy shares the value until one of them changes it (the name 202 uses).</summary>
        CopyOnWrite = Shallow,
        /// <summary>The same as Skip: the member is not taken over (the name 003 uses).</summary>
        Ignore = Skip,
        /// <summary>The same as Shallow: the copy keeps the value (the same reference) (the name 161 uses).</summary>
        Keep = Shallow,
        /// <summary>The same as Shallow: the value is taken over as it is (the name 161 uses).</summary>
        StaticDuplication = Shallow,
        /// <summary>The same as DeepCopy: the copy gets its own copy of the value (the name 002 uses).</summary>
        CleanCopy = DeepCopy,
        /// <summary>The same as DeepCopy: the copy gets its own clone of the value (the name 183 uses).</summary>
        ContainerUniqueClone = DeepCopy,
        /// <summary>The same as Shallow: the copy keeps the value, which is not updated afterwards (the name 183 uses).</summary>
        ContainerUniqueNoUpdate = Shallow,
        /// <summary>The same as DeepCopy: the copy gets a memberwise clone (or copy) of the value (the name 273 uses).</summary>
        MemberwiseCloneOrCopy = DeepCopy,
        /// <summary>The same as Shallow: the value is set on the copy (the name 273 uses).</summary>
        SetValue = Shallow,
        /// <summary>The same as Shallow: the value is taken over as it is (the name 272 uses).</summary>
        Normal = Shallow,
        /// <summary>The same as DeepCopy: the copy is made by the value's copy constructor (the name 272 uses).</summary>
        CallCopyConstructor = DeepCopy,
        /// <summary>The same as Default: the member is taken over the usual way (the name 119 uses).</summary>
        Standard = Default,
        /// <summary>The same as DeepCopy: the copy gets its own, unique value (the name 119 uses).</summary>
        Unique = DeepCopy,
        /// <summary>The same as Shallow: the reference is assigned to the copy (the name 119 uses).</summary>
        AssignRef = Shallow
    }
}
