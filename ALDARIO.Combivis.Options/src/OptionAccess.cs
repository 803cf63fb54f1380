// Missing vendor code (ALDARIO.Combivis.Options), written for part 086: access to the options of the ALDARIO plug-ins.
namespace ALDARIO.Combivis.Options
{
    /// <summary>The option groups of the ALDARIO plug-ins.</summary>
    public static class OptionAccess
    {
        static readonly BaseOptions s_baseOptions = new BaseOptions();
        static readonly UpdateOptions s_updateOptions = new UpdateOptions();

        public static BaseOptions BaseOptions
        {
            get { return s_baseOptions; }
        }

        public static UpdateOptions UpdateOptions
        {
            get { return s_updateOptions; }
        }
    }
}
