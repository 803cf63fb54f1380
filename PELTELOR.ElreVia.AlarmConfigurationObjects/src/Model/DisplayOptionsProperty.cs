// Written for this build: part of 101's own code that was not shipped (the columns of the display options table).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A display option of an alarm state as a column of the alarm class's table.</summary>
    public enum DisplayOptionsProperty
    {
        NullProperty,
        State,
        Font,
        BackgroundColor,
        BitmapID,
        Transparent,
        TransparentColor
    }
}
