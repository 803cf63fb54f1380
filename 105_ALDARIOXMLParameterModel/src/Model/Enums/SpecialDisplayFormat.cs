/*
 * Lists the display formats a parameter value can use, where DEFAULT, value 0, means no special
 * format.
 */
namespace ALDARIO.XMLParameterModel.Model.Enums
{
    public enum SpecialDisplayFormat
    {
        DEFAULT = 0, // no special format
        FLOAT = 1,
        TIME_OF_DAY = 2,
        DATE = 3, 
        DATE_AND_TIME = 4,
    }
}
