/*
 * Registers the axis group editor with the host under the guid from its TypeGuid attribute. It
 * accepts any object type assignable to IDiaAxisGroupObject and builds a new AxisGroupEditor on
 * each Create call. The large icon reuses the small one, and the static TypeGuid reads the
 * attribute through Guids.FromType.
 */
using System;
using System.Drawing;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  [TypeGuid("{9AA8F37A-A685-4994-A28E-4C57FE63095F}")]
  internal class AxisGroupEditorFactory : IModelessEditorViewFactory, IEditorViewFactory
  {
    public IEditorView Create()
    {
      return (IEditorView) new AxisGroup.AxisGroupEditor.AxisGroupEditor();
    }

    public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
    {
      // Embedded object types are ignored; only the main interface type decides.
      return typeof (IDiaAxisGroupObject).IsAssignableFrom(objectItfType);
    }

    public Icon LargeIcon
    {
      get
      {
        return this.SmallIcon;
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return Resource.AxisGroupObject;
      }
    }

    public string Description
    {
      get
      {
        return "Contoso Axis Group";
      }
    }

    public string Name
    {
      get
      {
        return "Contoso Axis Group";
      }
    }

    public static Guid TypeGuid
    {
      get
      {
        return Guids.FromType<AxisGroupEditorFactory>();
      }
    }
  }
}
