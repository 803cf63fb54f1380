/*
 * Holds module type numbers; ConfigController matches IEC61850SERVER against device connectors.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc
{
    internal abstract class ModuleTypeIds
    {
        protected ModuleTypeIds() { }

        public static readonly int IEC61850SERVER = 0x200;
    }
}
