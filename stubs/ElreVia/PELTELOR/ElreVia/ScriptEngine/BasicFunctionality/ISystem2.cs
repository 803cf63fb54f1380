// Stand-in of the host (IDE core) type ISystem2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>"system": commands, object factories and the primary thread.</summary>
    public interface ISystem2 : ISystem
    {
        string executable_filename { get; }
        Guid search_command_guid(params string[] tokens);
        void execute_on_primary_thread(PieceOfCode code, bool async = false);
        IEnumerable<Guid> search_factories_for(Guid typeguid);
        Guid object_produced_by_factory(Guid factoryguid);
    }
}
