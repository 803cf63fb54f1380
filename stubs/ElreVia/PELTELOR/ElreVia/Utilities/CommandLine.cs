// Stand-in of the host (IDE core) type CommandLine: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// The program's command line: "--name=value" (also "-name=value", "/name=value") is an
    /// option, "--name" a switch, anything else a subject. Names are matched ignoring case.
    /// </summary>
    public class CommandLine
    {
        readonly List<KeyValuePair<string, string>> _options = new List<KeyValuePair<string, string>>();
        readonly List<string> _switches = new List<string>();
        readonly List<string> _subjects = new List<string>();

        /// <summary>The command line of the running program (without the program itself).</summary>
        public CommandLine() : this(Environment.GetCommandLineArgs().Skip(1).ToArray())
        {
        }

        public CommandLine(string[] args)
        {
            foreach (string arg in args)
            {
                string name = StripPrefix(arg);
                if (name == null)
                {
                    _subjects.Add(arg);
                    continue;
                }
                if (name.Length == 0 || name[0] == '=')
                {
                    if (Error == null)
                        Error = string.Format("Invalid argument '{0}': the name is missing.", arg);
                    continue;
                }
                int eq = name.IndexOf('=');
                if (eq > 0)
                    _options.Add(new KeyValuePair<string, string>(name.Substring(0, eq), name.Substring(eq + 1).Trim('"')));
                else
                    _switches.Add(name);
            }
        }

        /// <summary>True when an argument could not be read (a switch or option without a name).</summary>
        public bool HasError
        {
            get { return Error != null; }
        }

        /// <summary>What was wrong with the first argument that could not be read; null when none.</summary>
        public string Error { get; private set; }

        /// <summary>The program's command line as one text, without the program itself (arguments with blanks are quoted).</summary>
        public static string CommandLineWithoutExeName
        {
            get { return string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)); }
        }

        static string StripPrefix(string arg)
        {
            if (arg.StartsWith("--"))
                return arg.Substring(2);
            if (arg.Length > 1 && (arg[0] == '-' || arg[0] == '/') && !arg.Substring(1).Contains("/"))
                return arg.Substring(1);
            return null;
        }

        /// <summary>Names of the options, as given.</summary>
        public string[] Options
        {
            get { return _options.Select(o => o.Key).ToArray(); }
        }

        public string[] Switches
        {
            get { return _switches.ToArray(); }
        }

        public string[] Subjects
        {
            get { return _subjects.ToArray(); }
        }

        /// <summary>The value of the (first) option of that name, or null when it is not given.</summary>
        public string GetOptionValue(string stOption)
        {
            foreach (var option in _options)
            {
                if (string.Equals(option.Key, stOption, StringComparison.OrdinalIgnoreCase))
                    return option.Value;
            }
            return null;
        }

        public bool ContainsSwitch(string stSwitch)
        {
            return _switches.Any(s => string.Equals(s, stSwitch, StringComparison.OrdinalIgnoreCase));
        }
    }
}
