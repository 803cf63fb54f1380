/*
 * Builds empty structured-text skeletons for a program, function or function block: a header,
 * empty input and output variable blocks, an empty CFC canvas block, then the closing keyword.
 */
namespace CfcEditor.Domain.StructuredText;

public static class PouTemplates
{
    /// <summary>
    /// Written into every function header, e.g. "FUNCTION Foo : DINT".
    /// </summary>
    public static string DefaultReturnType => "DINT";

    public static string CanvasType => "CFC";

    /// <summary>
    /// The name is inserted as given, with no identifier check here.
    /// </summary>
    public static string Program(string name)
        => new StructuredTextWriter()
        .BeginProgram(name)
        .BeginVarInputBlock()
        .EndVarBlock()
        .BeginVarOutputBlock()
        .EndVarBlock()
        .BeginCanvasBlock(CanvasType)
        .EndCanvasBlock(CanvasType)
        .EndProgram()
        .Generate();


    public static string Function(string name)
        => new StructuredTextWriter()
        .BeginFunction(name, DefaultReturnType)
        .BeginVarInputBlock()
        .EndVarBlock()
        .BeginVarOutputBlock()
        .EndVarBlock()
        .BeginCanvasBlock(CanvasType)
        .EndCanvasBlock(CanvasType)
        .AddLine("END_FUNCTION")
        .Generate();

    public static string FunctionBlock(string name)
        => new StructuredTextWriter()
        .BeginFunctionBlock(name)
        .BeginVarInputBlock()
        .EndVarBlock()
        .BeginVarOutputBlock()
        .EndVarBlock()
        .BeginCanvasBlock(CanvasType)
        .EndCanvasBlock(CanvasType)
        .AddLine("END_FUNCTION_BLOCK")
        .Generate();
}
