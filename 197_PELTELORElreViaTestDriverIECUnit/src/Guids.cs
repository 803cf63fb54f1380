/*
 * Declares fixed GUID constants for use elsewhere in the test driver.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
   internal static class Guids
   {
      public static readonly System.Guid ArgumentsHelper = new Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");
      public static readonly Guid POUNamespace = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
      public static readonly Guid TestManagerEditorCategory = new Guid("{F2C5FFE9-0313-42e8-952B-424AE42150F5}");
   }
}
