using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Class for extending IObject methods
  /// </summary>
  public static class ObjectExtension
  {
    #region Methods

    #region Public methods

    /// <summary>
    /// The Get modify copy using the metaobject
    /// </summary>
    /// <typeparam name="TObject">The type</typeparam>
    /// <param name="objToModify">The object to get the copy</param>
    /// <returns>The the modified typed object</returns>
    public static TObject GetModifyCopy<TObject>(this TObject objToModify) where TObject : class, IObject
    {
      // Checked first because MetaObject is dereferenced on the next line.
      Contracts.RequireArgNotNull(objToModify, "objToModify");
      // Returns the object of the meta object's modify copy, cast back to the caller's type.
      return (TObject)objToModify.MetaObject.GetModifyCopy().Object;
    }

    #endregion
    #endregion
  }
}
