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

        static readonly System.Guid GUID_ParameterSearchOptions = new System.Guid("{1BBD079E-0A3F-4131-8EB8-861E37B28D79}");
        static ParameterSearch.IParameterSearchOptions s_parameterSearchOptions;

        /// <summary>The options of the parameter search (part 091's class, created by its type guid).</summary>
        public static ParameterSearch.IParameterSearchOptions ParameterSearchOptions
        {
            get
            {
                return s_parameterSearchOptions ?? (s_parameterSearchOptions =
                    PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<ParameterSearch.IParameterSearchOptions>(GUID_ParameterSearchOptions));
            }
        }
    }
}
