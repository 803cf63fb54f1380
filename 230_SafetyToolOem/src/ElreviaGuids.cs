/*
 * Holds a fixed Guid for a device command category, nested under CommandCategories.
 */
using System;

namespace SafetyToolOem
{
    internal static class ElreviaGuids
    {
        public static class CommandCategories
        {
            public static readonly Guid DeviceCommandCategoryGuid = new Guid( "{61aca6d6-f298-47be-972e-99601e7e9410}" );
        }
    }
}
