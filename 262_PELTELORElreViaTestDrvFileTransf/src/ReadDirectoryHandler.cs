/*
 * Reads a device directory listing and checks it against configured entries. ReadDirectory must
 * run first: it stores the listing in _dirinfo while holding a shared connection. Check then
 * dispatches by mode to one of three checks. Each check works on a copy of the listing, collects
 * every mismatch as an HTML paragraph and throws them together as one TestFailedException. An
 * entry matches a listing item when both the name and the mapped type are equal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.AccessRights;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    class ReadDirectoryHandler
    {
        private IDirInfo[] _dirinfo = null;

        internal void ReadDirectory(IOnlineDevice3 device, string stPath)
        {
            // The connection is shared with this handler as owner and is released in the finally
            // block, even when the read throws.
            device.SharedConnect(this);
            try
            {
                // A borderless, zero-size form that is never visible; its modal loop only blocks
                // until the asynchronous read completes.
                Form dlg = new Form();
                dlg.FormBorderStyle = FormBorderStyle.None;
                dlg.Size = new Size(0, 0);
                // get dir info via progress dialog:
                IDirectoryFunctionService service = device.CreateDirFunctionService();
                // The completion callback closes the modal form by setting its DialogResult.
                IAsyncResult async = service.BeginGetDirectoryInfos((asyncres) => { dlg.DialogResult = DialogResult.OK; }, null, stPath, true);
                if (!async.CompletedSynchronously)
                {
                    // The Shown handler checks completion again, so the form does not stay open if
                    // the read finished before it was shown.
                    dlg.Shown += (s, e) => { if (async.IsCompleted) dlg.DialogResult = DialogResult.OK; };
                    dlg.ShowDialog();
                }
                // The listing is stored for the Check methods that run next.
                _dirinfo = service.EndGetDirectoryInfo(async);
            }
            finally
            {
                device.SharedDisconnect(this);
            }
        }

        internal void Check(List<DirectoryEntry> entries, ReadDirectoryMode mode, string stActionName)
        {
            switch (mode)
            {
                case ReadDirectoryMode.Exist:
                    CheckExist(entries);
                    break;
                case ReadDirectoryMode.DontExist:
                    CheckDontExist(entries);
                    break;
                case ReadDirectoryMode.Match:
                    CheckMatch(entries);
                    break;
                default:
                    throw new MissingTestActionConfigurationEntryException("Invalid mode", stActionName, "Mode", Helper.TESTDRIVER_NAME);
            }
        }

        void CheckExist(List<DirectoryEntry> entries)
        {
            StringBuilder msg = new StringBuilder();
            // A copy is used so the listing can be searched without changing _dirinfo; here
            // nothing is removed, so one listed item can satisfy duplicate entries.
            List<IDirInfo> infoscopy = (new List<IDirInfo>(_dirinfo));
            foreach (DirectoryEntry entry in entries)
            {
                int iIndex = FindItem(entry, infoscopy);
                if (iIndex < 0)
                {
                    msg.AppendFormat("<p>{0} '{1}' not found</p>", entry.Type, entry.Name);
                    msg.AppendLine();
                }
            }
            if (msg.Length > 0)
            {
                throw new TestFailedException(msg.ToString());
            }
        }

        void CheckDontExist(List<DirectoryEntry> entries)
        {
            StringBuilder msg = new StringBuilder();
            List<IDirInfo> infoscopy = (new List<IDirInfo>(_dirinfo));
            foreach (DirectoryEntry entry in entries)
            {
                int iIndex = FindItem(entry, infoscopy);
                if (iIndex >= 0)
                {
                    msg.AppendFormat("<p>Unexpected {0} '{1}' found</p>", entry.Type, entry.Name);
                    msg.AppendLine();
                }
            }
            if (msg.Length > 0)
            {
                throw new TestFailedException(msg.ToString());
            }
        }

        void CheckMatch(List<DirectoryEntry> entries)
        {
            StringBuilder msg = new StringBuilder();
            List<IDirInfo> infoscopy = (new List<IDirInfo>(_dirinfo));
            foreach (DirectoryEntry entry in entries)
            {
                int iIndex = FindItem(entry, infoscopy);
                if (iIndex < 0)
                {
                    msg.AppendFormat("<p>{0} '{1}' not found</p>", entry.Type, entry.Name);
                    msg.AppendLine();
                }
                else
                {
                    // A matched item is removed, so duplicate entries each need their own listed
                    // item; for example, two "a.txt" file entries against one listed item report
                    // the second as not found.
                    infoscopy.RemoveAt(iIndex);
                }
            }
            // Whatever is left was listed but not configured, and is reported as unexpected.
            foreach (IDirInfo info in infoscopy)
            {
                msg.AppendFormat("<p>Unexpected {0} '{1}' found</p>", Helper.GetDirEntryType(info), info.Name);
                msg.AppendLine();
            }
            if (msg.Length > 0)
            {
                throw new TestFailedException(msg.ToString());
            }
        }

        private int FindItem(DirectoryEntry entry, List<IDirInfo> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // InvariantCulture comparison is case-sensitive, so "A.txt" does not match
                // "a.txt"; the type must also match, so a file and a directory with the same name
                // are different items.
                if (list[i].Name.Equals(entry.Name, StringComparison.InvariantCulture)
                    && Helper.GetDirEntryType(list[i]) == entry.Type)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
