namespace PELTELOR.ElreVia.LibManObject
{
  using PELTELOR.ElreVia.ProjectInfoObject;
  
  /// <summary>
  /// Extension methods for IProjectInfoObject
  /// </summary>
  public static class ProjectInfoObjectExtensions
  {
      /// <summary>
      /// Retrieves the value with the given name if it is contained in the projectInfoObject and the
      /// type of the value is T.
      /// Otherwise default(T) is returned.
      /// </summary>
      /// <typeparam name="T">The value type</typeparam>
      /// <param name="projectInfoObject">The projectInfo</param>
      /// <param name="name">The given name</param>
      /// <returns>In this order of priority:
      /// 1. The typed value
      /// 2. default(T)</returns>
      public static T TryGetTypedValue<T>(this IProjectInfoObject projectInfoObject, string name)
      {
        // Returns default(T) when the value is absent or of another type, so a stored null also
        // gives default(T).
        if (projectInfoObject.ContainsValue(name))
        {
          var value = projectInfoObject.GetValue(name);

          if (value is T)
          {
            return (T)value;
          }
        }
        return default(T);
      }
  }
}
