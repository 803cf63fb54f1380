/*
 * Builds a details handler that, when called with placeholder description data, pops up a context
 * menu at the cursor over the active view. One menu item updates the placeholder to its newest
 * version, and the other opens the placeholders dialog. Both items call private methods on the
 * updater taken from the environment at construction.
 */
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    internal class UnresolvedUnboundPlaceholderUpdater : IUnresolvedUnboundPlaceholderUpdater
    {
        internal UnresolvedUnboundPlaceholderUpdater()
        {
            OriginalUpdater = APEnvironment.UnresolvedUnboundPlaceholderUpdater;
            DetailsHandler = new MessageDetailsHandler(OpenPlaceholderDialogDelegate);
        }

        public MessageDetailsHandler DetailsHandler { get; }

        private void OpenPlaceholderDialogDelegate(IMessage message, object data)
        {
            // Data of any other type shows no menu.
            if (!(data is IUnresolvedUnboundPlaceholderDescription uupDescription)) { return; }

            //1.Create a ContextMenu
            ContextMenu menu = new ContextMenu();

            //2.Create a MenuItem
            MenuItem item = new MenuItem(string.Format(Resource.UPDATE_PLACEHOLDER_NAME, uupDescription.Placeholdername));
            item.Click += (s, e) =>
            {
                // A failed update is reported with the placeholder name; a null original updater
                // makes the click do nothing.
                try { OriginalUpdater?.InvokePrivateMethod("UpdatePlaceholderToNewestVersion", uupDescription); }
                catch (Exception) { APEnvironment.Engine.MessageService.Error(string.Format(Resource.UPDATE_PLACEHOLDER_FAILED, uupDescription.Placeholdername)); }
            };
            menu.MenuItems.Add(item);

            item = new MenuItem(Resource.OPEN_PLACEHOLDER_DIALOG_NAME);
            item.Click += (s, e) => OriginalUpdater?.InvokePrivateMethod("OpenPlaceholdersDialog", uupDescription);
            menu.MenuItems.Add(item);

            //3.Get the current view and show the ContextMenu
            if (!(APEnvironment.Engine.Frame.ActiveView is Control control)) { return; }
            menu.Show(control, control.PointToClient(Cursor.Position));
        }

        public IUnresolvedUnboundPlaceholderUpdater OriginalUpdater { get; }
    }
}
