/*
 * Builds the tree node for one catalog extension type, named after the type, with one downloadable
 * child per listed version. A null version list gives no children, and the view model then drops
 * the node.
 */
using PelreLin.FenlaRex.Core.Interface;
using System;

namespace PelreLin.FwPkg.Update
{
    internal class ExtensionTypeItem : ParentDownloadItemBase
    {
        public ExtensionTypeItem(ExtensionType extensionType, IOnlineDownloadVM onlineDownloadVM)
        {
            DisplayName = extensionType.Type;
            Init(extensionType, onlineDownloadVM);
        }

        private void Init(ExtensionType type, IOnlineDownloadVM onlineDownloadVM)
        {
            if (type.Versions == null)
            {
                return;
            }

            foreach(var version in type.Versions)
            {
                // The version's Name is the file to download, and its Version is the text the row
                // displays.
                var item = new ExtensionVersionItem(onlineDownloadVM, version.Md5, version.Name, version.Version, type.Type);
                Children.Add(item);
            }
        }
    }
}
