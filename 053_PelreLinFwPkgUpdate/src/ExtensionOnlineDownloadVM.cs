/*
 * Downloads the extension catalog from the selected server and turns it into a tree of extension
 * types, each holding its versions, for the download window. The server list offers a China entry
 * and a Global entry. The selected server is read from the shared extension options and written
 * back to them. A refresh downloads the catalog to a random temp file, parses it, deletes the
 * file, and returns only types that have at least one version.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.CommonUtilities;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.FwPkg.Update
{
    internal class ExtensionOnlineDownloadVM : OnlineDownloadVMBase
    {
        private const string DATABASE_FILE_NAME = "database";
        public override string Base_Url
        {
            get
            {
                // Before any server is chosen, the China server URI is used as the fallback.
                if (SelectedServer == null)
                {
                    return ExtensionOptionsHelper.ExtensionServerChina;
                }
                return SelectedServer.ServerUrl;
            }
        }

        protected override void InitServerList()
        {
            ServerList.Add(new ServerItem(ExtensionOptionsHelper.ExtensionServerChina, OnlineDownloadServerType.CHINA));
            ServerList.Add(new ServerItem(ExtensionOptionsHelper.ExtensionServerGlobal, OnlineDownloadServerType.GLOBAL));

            var selectedIndex = ExtensionOptionsHelper.ExtensionServerSelectedServer;
            // Picks the entry whose server type matches the stored choice. If none matches, the
            // first entry is used, which is China because it is added first.
            SelectedServer = ServerList.FirstOrDefault(item => item.ServerType == selectedIndex);
            if (SelectedServer == null)
            {
                SelectedServer = ServerList.First();
            }
        }

        protected override void OnRefresh(object sender, DoWorkEventArgs e)
        {
            IList<IDownloadItem> result = new List<IDownloadItem>();

            var database = GetDatabase();
            // A failed download or parse returns without setting e.Result, so the worker reports
            // null rather than an empty list.
            if (database == null)
            {
                return;
            }
            foreach (var extensionType in database.Extensions)
            {
                var item = new ExtensionTypeItem(extensionType, this);
                // Types with no versions are dropped, so the tree shows no empty nodes.
                if (item.HasChildren)
                {
                    result.Add(item);
                }
            }

            e.Result = result;
        }

        protected ExtensionDatabase GetDatabase()
        {
            string filePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var databaseUri = new Uri(Base_Url + "\\database");
            if (!DownloadManager.DownloadFile(databaseUri, filePath))
            {
                return null;
            }

            var extensionDB= ExtensionDatabase.Create(filePath);

            // The temp file is only needed while parsing, so it is removed as soon as Create
            // returns.
            File.Delete(filePath);

            return extensionDB;
        }

        protected override void SetSelectedServer(OnlineDownloadServerType type)
        {
            // Stores the user's choice in the shared options, so a later InitServerList preselects
            // it again.
            ExtensionOptionsHelper.ExtensionServerSelectedServer = type;
        }

        public override string WindowTitle { get { return Resources.ONLINE_DOWNLOAD_EXTENSION_WINDOW_TITLE; } }
    }
}
