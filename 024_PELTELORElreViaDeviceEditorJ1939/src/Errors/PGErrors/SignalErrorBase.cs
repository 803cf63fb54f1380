/*
 * Base for J1939 messages tied to one signal inside a parameter group. It stores the PG list, the
 * PG and the signal. All three feed the encoded position, so the message points at that signal
 * rather than only its PG.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal abstract class SignalErrorBase : J1939ErrorBase
    {
        protected readonly System.Collections.Generic.List<ConfigParameterGroup> _pgList;
        protected readonly ConfigParameterGroup _pg;

        protected SignalErrorBase(int nProjectHandle, System.Guid objectGuid, bool bCompileMessage,
            System.Collections.Generic.List<ConfigParameterGroup> pgList, ConfigParameterGroup pg, ConfigSignal signal)
            : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            _pgList = pgList;
            _pg = pg;
            Signal = signal;
        }

        public override long Position => MessagePositionHelper.EncodePgSignalPosition(_pgList, _pg, Signal);

        public ConfigSignal Signal { get; }
        public abstract string Tooltip { get; }
    }
}
