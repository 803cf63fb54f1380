// Stand-in of the host (IDE core) type CommandManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The commands of the stand-in host: every loaded class with a [TypeGuid] that implements
    /// ICommand, or IListCommand (held as a command, see ListCommandAsCommand), created once at first use.
    /// </summary>
    internal class CommandManager : ICommandManager12, ICommandManager2, ICommandManager11, ICommandManager10
    {
        /// <summary>Told before each command of <see cref="ExecuteCommand"/> runs.</summary>
        public event EventHandler<CommandExecutingEventArgs> CommandExecuting;

        /// <summary>Told after each command of <see cref="ExecuteCommand"/> ran.</summary>
        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        /// <summary>Told when a command of <see cref="ExecuteCommand"/> threw (the exception goes on to the caller).</summary>
        public event EventHandler<CommandExceptionEventArgs> CommandRaisedException;

        /// <summary>Told by <see cref="GetCommandEnabled"/> for an enabled command; a listener may disable it.</summary>
        public event EventHandler<QueryCommandEnabledEventArgs> QueryCommandEnabled;

        readonly Dictionary<Guid, ICommand> _commands = new Dictionary<Guid, ICommand>();
        bool _bAllCreated;

        public ICommand GetCommand(Guid commandGuid)
        {
            lock (_commands)
            {
                ICommand command;
                if (_commands.TryGetValue(commandGuid, out command))
                    return command;
                object instance = ComponentManager.Singleton.TryCreateInstance<object>(commandGuid);
                command = instance as ICommand;
                if (command == null && instance is IListCommand)
                    command = new ListCommandAsCommand((IListCommand)instance);
                if (command is IStandardCommand)
                    command = Customized(commandGuid, (IStandardCommand)command);
                if (command != null)
                    _commands.Add(commandGuid, command);
                return command;
            }
        }

        public bool GetCommandEnabled(Guid commandGuid)
        {
            ICommand command = GetCommand(commandGuid);
            if (command == null || !command.Enabled)
                return false;
            var args = new QueryCommandEnabledEventArgs(commandGuid);
            QueryCommandEnabled?.Invoke(this, args);
            return !args.WillBeDisabled;
        }

        /// <summary>The command as the loaded customizations of it change it (the first one found; none: the command itself).</summary>
        static ICommand Customized(Guid commandGuid, IStandardCommand command)
        {
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICustomizedStandardCommand).FullName))
            {
                var customization = ComponentManager.Singleton.TryCreateInstance<ICustomizedStandardCommand>(guid);
                if (customization != null && customization.OriginalCommandGuid == commandGuid)
                    return new CustomizedStandardCommand(customization, command);
            }
            return command;
        }

        public ICommand GetBatchCommand(params string[] batchCommand)
        {
            return AllCommands.FirstOrDefault(c => Matches(c, batchCommand, batchCommand.Length));
        }

        public void ExecuteCommand(Guid commandGuid, params string[] arguments)
        {
            ICommand command = GetCommand(commandGuid);
            if (command == null)
                throw new ArgumentException(string.Format("No command with guid {0} is loaded.", commandGuid.ToString("B")), "commandGuid");
            CommandExecuting?.Invoke(this, new CommandExecutingEventArgs(commandGuid, arguments ?? new string[0]));
            try
            {
                command.ExecuteBatch(arguments ?? new string[0]);
            }
            catch (Exception ex)
            {
                CommandRaisedException?.Invoke(this, new CommandExceptionEventArgs(commandGuid, ex));
                throw;
            }
            CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(commandGuid, false));
        }

        /// <summary>
        /// Runs the command named by the leading words (the longest match) as <see cref="ExecuteCommand"/> does; the
        /// remaining words are its arguments. Throws when no command matches.
        /// </summary>
        public void ExecuteBatchWords(string[] words)
        {
            for (int n = words.Length; n > 0; n--)
            {
                ICommand command = AllCommands.FirstOrDefault(c => Matches(c, words, n));
                if (command != null)
                {
                    ExecuteCommand(TypeGuidAttribute.FromObject(command).Guid, words.Skip(n).ToArray());
                    return;
                }
            }
            throw new ArgumentException(string.Format("No command '{0}' is loaded.", string.Join(" ", words)));
        }

        static bool Matches(ICommand command, string[] words, int nWords)
        {
            string[] batch;
            try
            {
                batch = command.BatchCommand;
            }
            catch (Exception)
            {
                return false;
            }
            return batch != null && batch.Length == nWords
                && batch.Select((w, i) => string.Equals(w, words[i], StringComparison.OrdinalIgnoreCase)).All(b => b);
        }

        public ICommand[] Commands
        {
            get { return AllCommands.ToArray(); }
        }

        /// <summary>All commands of the loaded plug-ins; those that fail to be created are left out.</summary>
        public IEnumerable<ICommand> AllCommands
        {
            get
            {
                if (!_bAllCreated)
                {
                    foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICommand).FullName))
                        GetCommand(guid);
                    foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IListCommand).FullName))
                        GetCommand(guid);
                    _bAllCreated = true;
                }
                lock (_commands)
                {
                    return _commands.Values.ToArray();
                }
            }
        }
    }
}
