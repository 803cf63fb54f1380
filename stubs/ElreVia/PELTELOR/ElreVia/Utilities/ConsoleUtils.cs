// Stand-in of the host (IDE core) type ConsoleUtils: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Line input on the console with a per-key filter.</summary>
    public static class ConsoleUtils
    {
        /// <summary>What the key filter asks ReadLine to do with a key.</summary>
        public enum ProcessState
        {
            /// <summary>Ignore the key.</summary>
            DoNothing,
            /// <summary>Append the key to the line.</summary>
            UpdateBufferContents,
            /// <summary>End the input; the buffer (as the filter left it) is the result.</summary>
            ExitLoop,
            /// <summary>End the input as cancelled: ReadLine returns null.</summary>
            Cancelled
        }

        /// <summary>
        /// Reads a line. Keys for which <paramref name="isValidChar"/> is false are ignored unless
        /// <paramref name="processChar"/> decides otherwise. Escape cancels (returns null) when
        /// <paramref name="bCancellable"/>. With redirected input the line is read whole and each
        /// of its characters passes the same filter; the end of input counts as Escape.
        /// </summary>
        public static string ReadLine(bool bCancellable, Func<char, bool> isValidChar, bool bHideInput,
            Func<StringBuilder, ConsoleKeyInfo, ProcessState> processChar = null)
        {
            var buffer = new StringBuilder();
            Func<StringBuilder, ConsoleKeyInfo, ProcessState> filter = processChar ??
                ((b, k) => isValidChar == null || isValidChar(k.KeyChar) ? ProcessState.UpdateBufferContents : ProcessState.DoNothing);

            if (Console.IsInputRedirected)
            {
                string line = Console.ReadLine();
                if (line == null)
                    return bCancellable ? null : string.Empty;
                foreach (char c in line)
                {
                    var key = new ConsoleKeyInfo(c, 0, false, false, false);
                    ProcessState state = filter(buffer, key);
                    if (state == ProcessState.UpdateBufferContents)
                        buffer.Append(c);
                    else if (state == ProcessState.ExitLoop)
                        break;
                    else if (state == ProcessState.Cancelled)
                        return null;
                }
                return buffer.ToString();
            }

            while (true)
            {
                ConsoleKeyInfo key = Console.ReadKey(true);
                if (key.Key == ConsoleKey.Enter)
                {
                    Console.WriteLine();
                    return buffer.ToString();
                }
                if (key.Key == ConsoleKey.Escape)
                {
                    if (bCancellable)
                    {
                        Console.WriteLine();
                        return null;
                    }
                    continue;
                }
                if (key.Key == ConsoleKey.Backspace)
                {
                    if (buffer.Length > 0)
                    {
                        buffer.Length--;
                        Console.Write("\b \b");
                    }
                    continue;
                }
                ProcessState state = filter(buffer, key);
                if (state == ProcessState.UpdateBufferContents)
                {
                    buffer.Append(key.KeyChar);
                    Console.Write(bHideInput ? '*' : key.KeyChar);
                }
                else if (state == ProcessState.ExitLoop)
                {
                    Console.WriteLine();
                    return buffer.ToString();
                }
                else if (state == ProcessState.Cancelled)
                {
                    Console.WriteLine();
                    return null;
                }
            }
        }
    }
}
