// Written for this build: part of 101's own code that was not shipped (the font style of a display option).
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [Flags]
    public enum FontStyleFlags
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underlined = 4,
        Strikeout = 8
    }
}
