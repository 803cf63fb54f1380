// Written for this build: the trace plug-in's edit action and validation position, as the configuration dialog uses them.
namespace PELTELOR.ElreVia.Trace
{
    /// <summary>What the configuration dialog does right after it opens.</summary>
    public enum EditAction
    {
        None,
        AddVariable
    }

    /// <summary>Where a trace validation error is: in the record settings, or in a variable.</summary>
    public enum InputPosition
    {
        unknown,
        InRecord,
        InVariables
    }
}
