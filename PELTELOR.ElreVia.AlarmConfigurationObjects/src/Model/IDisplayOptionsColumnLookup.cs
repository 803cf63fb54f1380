// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Which display option is shown in which column of the alarm class's table.</summary>
    public interface IDisplayOptionsColumnLookup
    {
        int GetColumnIndex(DisplayOptionsProperty property);

        DisplayOptionsProperty GetProperty(int nColumnIndex);
    }
}
