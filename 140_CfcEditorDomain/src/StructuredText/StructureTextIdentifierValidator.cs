/*
 * Checks that a string can serve as a structured-text identifier. It throws ValidatationFailed at
 * the first failing rule: blank input, then a bad character pattern or a doubled underscore, then
 * a reserved-keyword match.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CfcEditor.Domain.StructuredText;

public static partial class StructureTextIdentifierValidator
{
    /// <summary>
    /// Compared ignoring case, so "if" or "Dint" are rejected just as "IF" and "DINT" are.
    /// </summary>
    static readonly HashSet<string> s_reservedKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        // Управляющие конструкции
        "IF", "THEN", "ELSE", "ELSIF", "END_IF",
        "FOR", "TO", "BY", "DO", "END_FOR",
        "WHILE", "REPEAT", "UNTIL", "END_WHILE", "END_REPEAT",
        "CASE", "OF", "END_CASE",

        // Объявление POU
        "PROGRAM", "FUNCTION", "FUNCTION_BLOCK", "END_FUNCTION", "END_FUNCTION_BLOCK",

        // Типы данных
        "BOOL", "INT", "DINT", "SINT", "REAL", "LREAL", "WORD", "DWORD", "STRING", "TIME",

        // Операторы и логика
        "AND", "OR", "XOR", "NOT",
        "MOD", "AMOD",
    };

    /// <summary>
    /// Must start with a letter or underscore, may contain letters, digits and underscores, and
    /// must not end with an underscore unless it is the only character. E.g. "motor_1" matches,
    /// "motor_" and "1motor" do not.
    /// </summary>
    [GeneratedRegex(@"^[a-zA-Z_](?:[a-zA-Z0-9_]*[a-zA-Z0-9])?$", RegexOptions.Compiled)]
    private static partial Regex IdentifierRegex();

    public static void Validate(string identifier)
    {
        if (string.IsNullOrWhiteSpace(identifier))
        {
            throw new ValidatationFailed("Пустой идентификатор");
        }

        // "a__b" satisfies the pattern, so doubled underscores need this separate test.
        if (!IdentifierRegex().IsMatch(identifier) || identifier.Contains("__"))
        {
            throw new ValidatationFailed("Недопустимый идентификатор");
        }

        if (s_reservedKeywords.Contains(identifier))
        {
            throw new ValidatationFailed("Идентификатор пересекается с зарезервированным ключевым словом");
        }
    }
}
