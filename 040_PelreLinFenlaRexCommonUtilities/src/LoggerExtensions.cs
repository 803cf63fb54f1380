/*
 * Builds the member-name prefix that the logging calls expect, from an object's runtime type and
 * its caller's method name.
 */
namespace PelreLin.FenlaRex.CommonUtilities
{
  using log4net;
  using System.Diagnostics;
  using System.Reflection;

  public static class LoggerExtensions
  {
    /// <summary>
    /// Return the full name of the type
    /// </summary>
    /// <param name="type">The caller of the method</param>
    /// <returns>Full name of type</returns>
    public static string ToTypeFullName(this object type)
    {
      return type.GetType().FullName;
    }

    /// <summary>
    /// Return the full type name together with the method name of the caller
    /// </summary>
    /// <param name="type">The caller of the method</param>
    /// <returns>Full type name and method name of the caller</returns>
    public static string GetCallingMethodName(this object type)
    {
      // Frame 1 is the method that called GetCallingMethodName. The type part is the object's
      // runtime type, so a derived instance reports the derived type.
      StackFrame stackFrame = new StackTrace().GetFrame(1);
      return type.ToTypeFullName() + "." + stackFrame.GetMethod().Name;
    }
  }
}
