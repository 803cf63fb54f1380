using System;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Extensions for the editor type
  /// </summary>
  public static class EditorExtensions
  {
    #region Static methods

    #region public methods

    #region GetObject

    /// <summary>
    /// Returns the object of the editor
    /// </summary>
    /// <param name="editor">The editor to use</param>
    /// <param name="isToModify">True. If the object to modify shall be returned. Otherwise false</param>
    /// <returns>The given object</returns>
    public static IObject GetObject(this IEditor editor, bool isToModify)
    {
      // The flag chooses between the editor's writable object and its read-only one.
      return isToModify ? editor.GetObjectToModify().Object : editor.GetObjectToRead().Object;
    }

    /// <summary>
    /// Returns the object of the editor
    /// </summary>
    /// <typeparam name="T">The type of the object to get</typeparam>
    /// <param name="editor">The editor to use</param>
    /// <param name="isToModify">True. If the object to modify shall be returned. Otherwise false</param>
    /// <returns>The given object</returns>
    public static T GetObject<T>(this IEditor editor, bool isToModify) where T : class
    {
      // Direct cast: it throws InvalidCastException when the object is not a T.
      return (T)editor.GetObject(isToModify);
    }

    #endregion

    #region StubHelper

    /// <summary>
    /// Create MetaObjectStub from the object managed by this editor.
    /// </summary>
    /// <returns>Object's MetaObjectStub.</returns>
    public static IMetaObjectStub ToMetaObjectStub(this IEditor editor)
    {
      // The stub is looked up by the editor's project handle and object guid.
      return AP.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
    }

    #endregion StubHelper

    #region TryModifyAndSaveObject

    /// <summary>
    /// Saves the editor after the the given action was successfully called. Returns the result of the operation.
    /// </summary>
    /// <param name="editor">The editor.</param>
    /// <param name="modifyObject">The action to invoke.</param>
    [Obsolete("Use IEditorHelper.TryModifyAndSaveObject() or IEditorHelper.TryModifyAndSaveObject().")]
    public static bool TryModifyAndSaveObject(this IEditor editor, Func<IEditor, bool> modifyObject)
    {
      if (modifyObject == null)
      {
        throw new ArgumentNullException("modifyObject");
      }

      // actionCallSucceeded stays false if the delegate throws. In that case Save receives false
      // and the exception still propagates.
      bool actionCallSucceeded = false;
      bool modifyResult = false;

      try
      {
        modifyResult = modifyObject(editor);
        actionCallSucceeded = true;
        return modifyResult;
      }
      finally
      {
        // Save runs in every case. It receives true only when the delegate returned normally and
        // returned true.
        editor.Save(actionCallSucceeded && modifyResult);
      }
    }

    /// <summary>
    /// Saves the editor after the the given action was successfully called. Returns the result of the operation.
    /// </summary>
    /// <param name="editor">The editor.</param>
    /// <param name="modifyObject">The action to invoke.</param>
    [Obsolete("Use IEditorHelper.TryModifyAndSaveObject() or IEditorHelper.TryModifyAndSaveObject().")]
    public static void TryModifyAndSaveObject(this IEditor editor, Action<IEditor> modifyObject)
    {
      if (modifyObject == null)
      {
        throw new ArgumentNullException("modifyObject");
      }

      // A plain action that returns without throwing counts as success.
      TryModifyAndSaveObject(editor, e => { modifyObject(e); return true; });
    }

    #endregion

    #endregion

    #endregion
  }
}
