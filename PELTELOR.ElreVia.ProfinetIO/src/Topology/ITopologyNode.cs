// Written for this build: the PROFINET IO plug-in's node of a topology tree (a station, port or module row) as the tree's
// persistence of expanded rows names it by its path. Declared in the namespace its caller (TopologyPersistance) reads it from,
// and compiled into 026 only (internal), so that it cannot meet the generic topology editor's node of the same name elsewhere.
namespace PELTELOR.ElreVia.Controls.Controls
{
    internal interface ITopologyNode
    {
        /// <summary>The node's path in the tree (e.g. "plc/drive-a/port-001"), the same each time the tree is built.</summary>
        string Path { get; }
    }
}
