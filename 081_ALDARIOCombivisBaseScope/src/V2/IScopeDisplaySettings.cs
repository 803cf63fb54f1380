/*
 * Display settings of a scope: the time scale unit, the visible viewport, the cursors, and whether
 * cursors snap to values.
 */
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    public interface IScopeDisplaySettings
    {
        ScopeTimeScale TimeScale { get; }
        IScopeViewPort ViewPort { get; }
        IReadOnlyList<IScopeCursor> Cursors { get; }
        bool CursorSnapToValue { get; }
    }
}
