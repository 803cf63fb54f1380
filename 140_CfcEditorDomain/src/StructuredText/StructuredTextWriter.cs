/*
 * Accumulates structured-text source in a buffer, indenting each non-blank line by four spaces per
 * level. Begin and end methods return the same writer so calls chain. The caller must pair them in
 * the right order, since nothing checks nesting. Indentation changes only through IncIndent and
 * DecIndent, which return void and so break a chain. Generate returns everything written so far.
 */
using System.Text;

namespace CfcEditor.Domain.StructuredText;

public class StructuredTextWriter
{
    private readonly StringBuilder _sb = new StringBuilder();
    private int _indentLevel;

    public void IncIndent()
        => _indentLevel += 1;

    /// <summary>
    /// Stops at zero, so extra decrements cannot make the level negative.
    /// </summary>
    public void DecIndent()
        => _indentLevel -= _indentLevel == 0 ? 0 : 1;

    public StructuredTextWriter AddLine(string text = "")
    {
        // Whitespace-only text gets no indent, so blank lines stay empty.
        if (!string.IsNullOrWhiteSpace(text))
            _sb.Append(' ', _indentLevel * 4);

        _sb.AppendLine(text);
        return this;
    }

    public StructuredTextWriter BeginFunction(string name, string type)
        => AddLine(string.Join(' ', "FUNCTION", name, ":", type));

    public StructuredTextWriter BeginFunctionBlock(string name)
        => AddLine(string.Join(' ', "FUNCTION_BLOCK", name));

    public StructuredTextWriter BeginProgram(string name)
        => AddLine(string.Join(' ', "PROGRAM", name));

    public StructuredTextWriter EndProgram()

        => AddLine("END_PROGRAM");

    public StructuredTextWriter BeginVarInputBlock()
        => AddLine("VAR_INPUT");
    public StructuredTextWriter BeginVarOutputBlock()
        => AddLine("VAR_OUTPUT");
    public StructuredTextWriter EndVarBlock()
        => AddLine("END_VAR");

    /// <summary>
    /// E.g. ("x", "INT", "5") writes "x : INT := 5;", while without a default Join leaves "x : INT
    /// ;" with a space before the semicolon.
    /// </summary>
    public StructuredTextWriter DeclareVar(string name, string type, string? defaultValue = null)
        => AddLine(string.Join(' ', name, ":", type, $"{(defaultValue == null ? string.Empty : ":= " + defaultValue)};"));


    public StructuredTextWriter BeginCanvasBlock(string type)
        => AddLine($"@CASTLE_{type.ToUpper()}");

    public StructuredTextWriter EndCanvasBlock(string type)
        => AddLine($"@END_CASTLE_{type.ToUpper()}");

    public string Generate()
        => _sb.ToString();
}
