/*
 * Base for J1939 messages tied to a whole parameter group. It keeps the PG and the list it belongs
 * to for derived texts. The message position is encoded from these two with a null signal.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal abstract class PgErrorBase : J1939ErrorBase
    {
        protected readonly System.Collections.Generic.List<ConfigParameterGroup> _pgList;
        protected readonly ConfigParameterGroup _pg;

        protected PgErrorBase(int nProjectHandle, System.Guid objectGuid, bool bCompileMessage,
            System.Collections.Generic.List<ConfigParameterGroup> pgList, ConfigParameterGroup pg)
            : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            _pgList = pgList;
            _pg = pg;
        }

        public override long Position => MessagePositionHelper.EncodePgSignalPosition(_pgList, _pg, null);

        public abstract string Tooltip { get; }
    }
}
