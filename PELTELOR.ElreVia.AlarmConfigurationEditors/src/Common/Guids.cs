// Written for this build: part of 116's own code that was not shipped: the ids of the standard edit commands the editors handle (the host's fixed ids, as in 119's Guids).
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    internal static class Guids
    {
        internal static readonly Guid EDIT_CUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        internal static readonly Guid EDIT_COPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        internal static readonly Guid EDIT_PASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        internal static readonly Guid EDIT_DELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        internal static readonly Guid EDIT_SELECT_ALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
    }
}
