namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Base of placeholder and interface requirements; keeps a set of referencing object guids.
  /// </summary>
  public abstract class RequiredLibrary : IRequiredLibrary
  {
    private readonly HashSet<Guid> _hsReferences;
    protected RequiredLibrary()
    {
      _hsReferences = new HashSet<Guid>();
    }

    /// <summary>
    /// Ensures that the member of the instance with the given name has a value not null and not empty
    /// Since the default, empty constructor is hidden to the user, 
    /// this method needs to be called at the beginning of all functions
    /// that use the internal state of the instance 
    /// to ensure that the instance is correctly initialized.
    /// </summary>
    /// <param name="stMemberName">Name of the member, should be the property name</param>
    /// <param name="stMemberValue">Value of the member, should be the property value</param>
    protected void ValidateInstance(string stMemberName, string stMemberValue)
    {
      if (string.IsNullOrEmpty(stMemberValue))
      {
        throw new System.ArgumentException("Instance not correctly initialized. " + stMemberName + " property must not be null or empty");
      }
    }

    public bool LinkAll { get; set; }

    public bool Pinned { get; set; }

    /// <summary>
    /// Returns true only when this is the first reference; duplicate guids are ignored by the set.
    /// </summary>
    internal bool AddReference(Guid guid)
    {
      bool previousHadNoReference = !_hsReferences.Any();
      _hsReferences.Add(guid);
      return previousHadNoReference;
    }

    /// <summary>
    /// Returns true when the set was empty before, even if guids is empty.
    /// </summary>
    internal bool AddReferences(IEnumerable<Guid> guids)
    {
      bool previousHadNoReference = !_hsReferences.Any();
      foreach (Guid currentGuid in guids)
      {
        AddReference(currentGuid);
      }
      return previousHadNoReference;
    }

    internal IEnumerable<Guid> GetReferences()
    {
      return _hsReferences;
    }

    internal bool ContainsReference(Guid guid)
    {
      return _hsReferences.Contains(guid);
    }

    /// <summary>
    /// Returns true when no references remain, which tells the caller the library may be dropped.
    /// </summary>
    internal bool RemoveReferences(IEnumerable<Guid> references)
    {
      foreach (Guid currentRef in references)
      {
        _hsReferences.Remove(currentRef);
      }
      return !_hsReferences.Any();
    }

    internal abstract int GetHashtableKey();
    internal abstract RequiredLibrary Duplicate();
    internal abstract bool Represents(string stPlaceholderOrDisplayName);
  }
}
