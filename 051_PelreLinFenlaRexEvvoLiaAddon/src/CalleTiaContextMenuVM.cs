/*
 * Keeps the context-menu commands for tree nodes and points every one of them at the node the menu
 * acts on. InitCommands fills the list, ReBuild retargets each command to a new node, and Dispose
 * empties the list.
 */
using PelreLin.FenlaRex.EvvoLia.Addon.ContextMenuCommand;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public class CalleTiaContextMenuVM : ViewModelBase, IDisposable
    {
        private bool disposedValue;

        public ObservableCollection<IContextMenuCommand> Commands { get; }

        public CalleTiaContextMenuVM()
        {
            Commands = new ObservableCollection<IContextMenuCommand>();
        }

        /// <summary>
        /// Appends in the given order without checking for duplicates, so calling this twice lists
        /// each command twice; a null sequence changes nothing.
        /// </summary>
        public void InitCommands(IEnumerable<IContextMenuCommand> mCommands)
        {
            if (mCommands == null)
            {
                return;
            }

            foreach (var command in mCommands)
            {
                Commands.Add(command);
            }
        }

        /// <summary>
        /// Every command gets the same item, null included, so the commands always act on the last
        /// node passed here.
        /// </summary>
        public void ReBuild(ICalleTiaTreeNodeItem item)
        {
            if (Commands == null)
            {
                return;
            }
            foreach (var command in Commands)
            {
                command.CalleTiaTreeNodeItem = item;
            }
        }

        #region Dispose

        /// <summary>
        /// The disposedValue flag turns every later call into a no-op, so the list is cleared at
        /// most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Commands.Clear();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize( this);
        }
        #endregion

    }
}
