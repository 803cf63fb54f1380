// Written for this build: part of 001's own code that was not shipped (the module call flags under the names of the generated code).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.Properties
{
    /// <summary>The module call flags under the names of the alarming library's AlarmingCall (Own, Parents, All).</summary>
    public static class eAlarmingCall
    {
        public const EModuleAlarmCallFlags Own = EModuleAlarmCallFlags.THIS;

        public const EModuleAlarmCallFlags Parents = EModuleAlarmCallFlags.PARENTS;

        public const EModuleAlarmCallFlags All = EModuleAlarmCallFlags.ALL;
    }
}
