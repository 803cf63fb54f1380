using System;
using System.Linq;
using System.Text;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
  static class Pragma
  {
    public static string Message(Msg msg)
    {
      // Starts as error, so ERROR and any severity not listed below end up as error.
      string stSev = "error";
      switch (msg.Severity)
      {
        case Msg.ESeverity.INFO:
          stSev = "info";
          break;
        case Msg.ESeverity.WARNING:
          stSev = "warning";
          break;
      }

      // Pragma für reguläre Textmeldung.
      string stDefault = "{0}\n{{{1} '{2}' show_precompile show_compile}}\n";

      // For a warning with text x on object G at position 5, the result is {messageguid 'G'}{p 5},
      // a newline, {warning 'x' show_precompile show_compile} and a newline. Doubled braces in the
      // format become literal braces.
      return String.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                           stDefault,
                           FullPos(msg.ObjectGuid, msg.Position), // Anlegen Fehler in Datei zum Start der Meldung
                           stSev,
                           STEscape(msg.Text)
                           );
    }

    public static string MessageGuid(Guid gdObj)
    {
      return String.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                        "{{messageguid '{0}'}}", gdObj);
    }

    public static string Pos(long lPos)
    {
      // Invariant formatting keeps the number text independent of the current culture.
      return "{p " + lPos.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "}";
    }

    private static string FullPos(Guid gdObj, long lPos)
    {
      return MessageGuid(gdObj) + Pos(lPos);
    }
    private static string STEscape(string st)
    {
      StringBuilder sb = new StringBuilder(st.Length);
      foreach (char c in st)
      {
        if (c == '$' || c == '\'')
        {
          sb.Append("$");
        }
        sb.Append(c);
      }
      return sb.ToString();
    }
  }
}
