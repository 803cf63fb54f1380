/*
 * Tree-table model for the editable server list. It loads the configured servers as root rows,
 * keeps an empty row at the end for typing a new URL, and writes the non-empty rows back when
 * SaveUrls is called.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceRepository
{
    internal class DownloadUrlsModel : AbstractTreeTableModel
    {
        public DownloadUrlsModel()
        {
            UnderlyingModel.AddColumn("Download Server", HorizontalAlignment.Left, new DownloadUrlLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, true);

            ArrayList urls = OptionsHelper.DevicesDownloadServers;
            for (int i = 0; i < urls.Count; i++)
            {
                string stUrl = urls[i] as string;
                // Blank entries and entries that are not strings are skipped when loading.
                if (!String.IsNullOrWhiteSpace(stUrl))
                    UnderlyingModel.AddRootNode(new DownloadUrlNode(this, stUrl));
            }

            EnsureEmptyLine();
        }

        internal void SaveUrls()
        {
            ArrayList aUrls = new ArrayList();
            // Rows are saved in display order. Blank rows, including the trailing input row, are
            // dropped.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                DownloadUrlNode node = (DownloadUrlNode)Sentinel.GetChild(i);
                if (!String.IsNullOrWhiteSpace(node.Url))
                    aUrls.Add(node.Url);
            }

            OptionsHelper.DevicesDownloadServers = aUrls;
        }

        internal void SetUrl(DownloadUrlNode node, string stUrl)
        {
            // An empty value deletes the row. A value already used by another row is not stored
            // and clears this row instead. For example, typing an existing URL into the last row
            // leaves that row empty.
            if (!String.IsNullOrWhiteSpace(stUrl))
            {
                bool duplicate = false;
                for (int i = 0; i < Sentinel.ChildCount; i++)
                {
                    DownloadUrlNode child = (DownloadUrlNode)Sentinel.GetChild(i);
                    if (stUrl == child.Url && node != child)
                        duplicate = true;
                }

                if (!duplicate)
                    node.Url = stUrl;
                else node.Url = String.Empty;
            }
            else
                UnderlyingModel.RemoveRootNode(node);

            // Notifies the view of the edited row, then restores the trailing empty row if the
            // last row now has text.
            RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));

            EnsureEmptyLine();
        }

        internal void RemoveUrls(DownloadUrlNode[] nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            foreach (DownloadUrlNode node in nodes)
            {
                UnderlyingModel.RemoveRootNode(node);
            }

            EnsureEmptyLine();
        }

        private void EnsureEmptyLine()
        {
            // Adds a blank row when the list is empty or its last row holds text. For example,
            // after the user types into the last row, a new blank row appears below it.
            if (UnderlyingModel.Sentinel.ChildCount == 0 ||
                ((DownloadUrlNode)UnderlyingModel.Sentinel.GetChild(UnderlyingModel.Sentinel.ChildCount - 1)).Url.Trim().Length > 0)
            {
                UnderlyingModel.AddRootNode(new DownloadUrlNode(this, String.Empty));
            }
        }
    }
}
