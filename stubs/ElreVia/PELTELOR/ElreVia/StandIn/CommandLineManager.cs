// Stand-in of the host (IDE core) type CommandLineManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The command line arguments known to the stand-in engine: those the launcher hands over and
    /// those described by the plug-ins' ICommandLine*Description classes. Each described option
    /// value is checked, and an argument described as unique must not come twice.
    /// </summary>
    internal class CommandLineManager : ICommandLineManager
    {
        readonly List<ICommandLineDescription> _descriptions = new List<ICommandLineDescription>();

        internal void AddDescriptions(IEnumerable<ICommandLineDescription> descriptions)
        {
            if (descriptions != null)
                _descriptions.AddRange(descriptions);
        }

        public bool HasSwitch(string stSwitch)
        {
            return new CommandLine().ContainsSwitch(stSwitch);
        }

        public string[] Subjects
        {
            get { return new CommandLine().Subjects; }
        }

        public string GetOption(string stOption)
        {
            return new CommandLine().GetOptionValue(stOption);
        }

        public List<string> CreateCommandLineInfoCache()
        {
            var errors = new List<string>();
            var all = new List<ICommandLineDescription>(_descriptions);
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICommandLineDescription).FullName))
            {
                var description = ComponentManager.Singleton.TryCreateInstance<ICommandLineDescription>(guid);
                if (description != null)
                    all.Add(description);
            }

            var cmdLine = new CommandLine();
            foreach (ICommandLineDescription description in all)
            {
                string name = description.CmdName;
                int nCount = cmdLine.Options.Count(o => string.Equals(o, name, StringComparison.OrdinalIgnoreCase))
                    + cmdLine.Switches.Count(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase));
                if (description.Unique && nCount > 1)
                    errors.Add(string.Format("The argument --{0} may be given only once.", name));
                if (description.Mandatory && nCount == 0)
                    errors.Add(string.Format("The argument --{0} is missing.", name));
                var option = description as ICommandLineOptionDescription;
                string value = cmdLine.GetOptionValue(name);
                if (option != null && value != null)
                {
                    try
                    {
                        option.Check(value);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(string.Format("--{0}={1}: {2}", name, value, ex.Message));
                    }
                }
            }
            return errors;
        }
    }
}
