// 283's own code that was not shipped, written for this build: the command ids the strings page handles.
// The standard edit commands have the host's fixed ids (as in 272's Guids); the localization commands are this
// build's own.
using System;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    static class Guids
    {
        public static readonly Guid EditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        public static readonly Guid LocalizationAddLanguage = new Guid("{3F0B6E7A-2B8E-4C55-9C1B-6A0E6D2C1A01}");
        public static readonly Guid LocalizationRemoveLanguage = new Guid("{3F0B6E7A-2B8E-4C55-9C1B-6A0E6D2C1A02}");
        public static readonly Guid LocalizationRenameLanguage = new Guid("{3F0B6E7A-2B8E-4C55-9C1B-6A0E6D2C1A03}");
    }
}
