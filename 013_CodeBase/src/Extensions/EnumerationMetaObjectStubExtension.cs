/*
 * Filters sequences of IMetaObjectStub by the type each stub reports in ObjectType and picks the
 * first match, either as a stub or converted to its object. Filtering rests on WhereOfType and the
 * params-based WhereOfTypes; the generic WhereOfTypes overloads forward to the params version, and
 * the First methods build on WhereOfType. Filtering is lazy through LINQ Where, so ObjectType is
 * read only when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Shortcut extensions for LINQ expressions as filter are common at IMetaObjectStub lookups 
  /// </summary>
  public static class EnumerationMetaObjectStubExtension
  {
    #region Methods

    #region Public methods

    /// <summary>
    /// WhereOfType
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.WhereIsOfType()")]
    public static IEnumerable<IMetaObjectStub> WhereOfType<T>(this IEnumerable<IMetaObjectStub> stubs)
    {
      // A stub matches when its ObjectType is T itself, derives from T or implements T; for
      // example, an interface T keeps every stub whose class implements it.
      return stubs.Where(s => typeof(T).IsAssignableFrom(s.ObjectType));
    }

    /// <summary>
    /// WhereOfTypes
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.WhereIsOfType()")]
    public static IEnumerable<IMetaObjectStub> WhereOfTypes<T0, T1>(this IEnumerable<IMetaObjectStub> stubs)
    {
      // Forwards both generic arguments as Type objects to the params overload.
      return stubs.WhereOfTypes(typeof(T0), typeof(T1));
    }

    /// <summary>
    /// WhereOfTypes
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.WhereIsOfType()")]
    public static IEnumerable<IMetaObjectStub> WhereOfTypes<T0, T1, T2>(this IEnumerable<IMetaObjectStub> stubs)
    {
      return stubs.WhereOfTypes(typeof(T0), typeof(T1), typeof(T2));
    }

    /// <summary>
    /// WhereOfTypes
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.WhereIsOfType()")]
    public static IEnumerable<IMetaObjectStub> WhereOfTypes(this IEnumerable<IMetaObjectStub> stubs, params Type[] types)
    {
      // A stub passes if any listed type accepts it, so a stub matching two types still appears
      // once; an empty types array keeps nothing.
      return stubs.Where(s => types.Any(t => t.IsAssignableFrom(s.ObjectType)));
    }

    /// <summary>
    /// First of type T
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.GetStub()")]
    public static IMetaObjectStub FirstOfType<T>(this IEnumerable<IMetaObjectStub> stubs)
    {
      // First throws InvalidOperationException when no stub matches.
      return stubs.WhereOfType<T>().First();
    }

    /// <summary>
    /// First of type T or default
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.GetStub()")]
    public static IMetaObjectStub FirstOfTypeOrDefault<T>(this IEnumerable<IMetaObjectStub> stubs)
    {
      // Returns null when no stub matches.
      return stubs.WhereOfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// First of type TObject.
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.GetStub()")]
    public static TObject FirstObjectOfType<TObject>(this IEnumerable<IMetaObjectStub> stubs) where TObject : class
    {
      // A null stubs argument throws ArgumentNullException before filtering, and no match throws
      // from First.
      return (stubs ?? throw new ArgumentNullException("stubs")).WhereOfType<TObject>().First().ToObject<TObject>(false);
    }

    /// <summary>
    /// First of type TObject or default
    /// </summary>
    [Obsolete("Old API. Use CodeObject.MetaObjectStubsExtension.GetStub()")]
    public static TObject FirstObjectOfTypeOrDefault<TObject>(this IEnumerable<IMetaObjectStub> stubs) where TObject : class
    {
      // A null stubs sequence counts as empty, so the method returns null instead of throwing.
      IMetaObjectStub stub = (stubs ?? Enumerable.Empty<IMetaObjectStub>())
        .WhereOfType<TObject>()
        .FirstOrDefault();

      // Only a found stub is converted; otherwise the result is null, since TObject is a class.
      return (stub != null) ? stub.ToObject<TObject>(false) : default(TObject);
    }

    #endregion

    #endregion
  }
}
