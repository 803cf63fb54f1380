/*
 * Replaces the host's identifier builder and skips the original by returning false. It turns any
 * string into an identifier by keeping ASCII letters, ASCII digits and characters U+4E00 to
 * U+9FFF. Each run of other characters collapses into one underscore, and an underscore is added
 * in front when the text starts with a digit. The result is then scanned, and an underscore is
 * appended when its first token is not an identifier. Example: "1 a-b!" becomes "_1_a_b_", or
 * "_1_a_b" when the trim applies.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [DiaAutoHarmonyPatch("{CD470E10-03E0-4A1C-8AD7-6561F99DF617}", "PELTELOR.ElreVia.DeviceObject.DeviceObjectHelper", "BuildIecIdentifier")]
  public static class BuildIecIdentifierPatch
  {
    public static bool Prefix(object __instance, string stBase, ref string __result)
    {
      bool flag = false;

      // Null or empty input yields an empty string.
      if (string.IsNullOrEmpty(stBase))
      {
        __result = string.Empty;
        return false;
      }
      StringBuilder stringBuilder = new StringBuilder();
      if ("0123456789".IndexOf(stBase[0]) >= 0)
      {
        stringBuilder.Append('_');
        flag = true;
      }
      foreach (char c in stBase.ToCharArray())
      {
        if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '\u4E00' && c <= '\u9FFF'))
        {
          stringBuilder.Append(c);
          flag = false;
        }
        else if (!flag)
        {
          stringBuilder.Append('_');
          flag = true;
        }
      }
      string text;
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)15, (ushort)0) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)16, (ushort)0))
      {
        text = stringBuilder.ToString().TrimEnd(new char[] { '_' });
      }
      else
      {
        text = stringBuilder.ToString();
      }
      ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(text, false, false, false, false).GetNext(out IToken token);

      if (token.Type != TokenType.Identifier)
      {
        text += "_";
      }
      __result = text;
      return false;
    }
  }
}
