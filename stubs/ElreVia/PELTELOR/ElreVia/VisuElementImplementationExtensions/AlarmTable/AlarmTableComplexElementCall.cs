// Stand-in of the host (IDE core) type AlarmTableComplexElementCall: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
    /// <summary>The calls of the alarm table element into converted IEC code. (Members are added as parts need them.)</summary>
    public static class AlarmTableComplexElementCall
    {
        /// <summary>A text as an IEC STRING: its characters and the terminating '\0'.</summary>
        public static char[] ToIecCharArray(string st)
        {
            return (st + '\0').ToCharArray();
        }
    }
}
