using CfcEditor.Domain.StructuredText;
using Xunit;

namespace CfcEditor.Tests;

public class StructuredTextTests
{
    [Fact]
    public void ProgramTemplateHasEmptyVarBlocksAndCfcCanvas()
    {
        var expected = string.Join(Environment.NewLine,
            "PROGRAM Main", "VAR_INPUT", "END_VAR", "VAR_OUTPUT", "END_VAR",
            "@CASTLE_CFC", "@END_CASTLE_CFC", "END_PROGRAM", "");

        Assert.Equal(expected, PouTemplates.Program("Main"));
    }

    [Fact]
    public void FunctionAndFunctionBlockTemplatesCloseWithTheirOwnKeyword()
    {
        var function = PouTemplates.Function("Add").Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        var block = PouTemplates.FunctionBlock("Timer").Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

        Assert.Equal(("FUNCTION Add : DINT", "END_FUNCTION"), (function[0], function[^1]));
        Assert.Equal(("FUNCTION_BLOCK Timer", "END_FUNCTION_BLOCK"), (block[0], block[^1]));
    }

    [Theory]
    [InlineData(" ", "Пустой идентификатор")]
    [InlineData("1a", "Недопустимый идентификатор")]
    [InlineData("a_", "Недопустимый идентификатор")]
    [InlineData("a__b", "Недопустимый идентификатор")]
    [InlineData("dint", "Идентификатор пересекается с зарезервированным ключевым словом")]
    public void IdentifierBreakingARuleIsRefused(string identifier, string message)
    {
        var error = Assert.Throws<ValidatationFailed>(() => StructureTextIdentifierValidator.Validate(identifier));
        Assert.Equal(message, error.Message);
    }

    [Fact]
    public void IdentifierWithLeadingUnderscoreAndDigitsIsAccepted()
    {
        StructureTextIdentifierValidator.Validate("_Motor1");
    }
}
