namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model
{
    /// <summary>
    /// All index and subIndex for configured parameters of firmware management.
    /// </summary>
    public enum SDOEnum
    {
        /// <summary>
        /// Ordinal values start at 0 in declaration order, so inserting a member shifts every later
        /// value.
        /// </summary>
        ACC_BEGIN_TIME,
        DEC_BEGIN_TIME,
        ACC_ARRIVAL_TIME,
        DEC_ARRIVAL_TIME,
    }
}
