/*
 * The homing start direction, Positive as 0 or Negative as 1, with NoSet taking the implicit value
 * 2. An unassigned field reads as Positive.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// StartDirection(HomingSetting)
    /// </summary>
    public enum StartDirection
    {
        [LocalizedDescription("POSITIVE", typeof(Resources))]
        Positive = 0, 
        [LocalizedDescription("NEGATIVE", typeof(Resources))]
        Negative = 1,
        [LocalizedDescription("NOSET", typeof(Resources))]
        NoSet
    }//enum StartDirection
}//namespace PelreLin.FenlaRex.ControlLib
