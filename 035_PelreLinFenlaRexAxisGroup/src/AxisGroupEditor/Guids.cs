/*
 * Reads the guid from the TypeGuid attribute of a type or of an object; the editor factory uses it
 * for its registration guid.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  internal static class Guids
  {
    public static Guid FromType<T>()
    {
      return TypeGuidAttribute.FromType(typeof (T)).Guid;
    }

    public static Guid FromObject(object o)
    {
      return TypeGuidAttribute.FromObject(o).Guid;
    }
  }
}
