/*
 * Drives the firmware download dialog. It lists the China and Global servers with the stored
 * choice preselected and downloads the firmware catalog. It keeps only products that match an
 * installed, visible device of a configured series. Each kept product becomes a node named after
 * that device, with the product's versions as children. When the user selects a version, the item
 * is remembered and DialogResult is set to true. The caller then reads the selected file's local
 * path through GetSelectedFirmwarePath.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.CommonUtilities;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.ComponentModel;
using PelreLin.FenlaRex.Core.Interface;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FwPkg.Update
{
    internal class FirmwareOnlineDownloadVM : OnlineDownloadVMBase
    {
        private const string DATABASE_FILE_NAME = "database";

        /// <summary>
        /// Null until SelectFirmware is called.
        /// </summary>
        private IDownloadItem _selectedFirmwareItem = null;

        internal FirmwareOnlineDownloadVM(Window owner) : base(owner)
        {
        }

        protected override void InitServerList()
        {
            ServerList.Add(new ServerItem(FirmwareOptionsHelper.FirmwareServerChina, OnlineDownloadServerType.CHINA));
            ServerList.Add(new ServerItem(FirmwareOptionsHelper.FirmwareServerGlobal, OnlineDownloadServerType.GLOBAL));

            var selectedIndex = FirmwareOptionsHelper.FirmwareServerSelectedServer;
            SelectedServer = ServerList.FirstOrDefault(item => item.ServerType == selectedIndex);
            if (SelectedServer == null)
            {
                // If no entry matches the stored choice, the first entry, China, is used.
                SelectedServer = ServerList.First();
            }
        }

        public override string Base_Url
        {
            get
            {
                if (SelectedServer == null)
                {
                    // Before any server is chosen, the China server is used as the fallback.
                    return FirmwareOptionsHelper.FirmwareServerChina;
                }
                return SelectedServer.ServerUrl;
            }
        }

        protected override void SetSelectedServer(OnlineDownloadServerType type)
        {
            FirmwareOptionsHelper.FirmwareServerSelectedServer = type;
        }

        protected override void OnRefresh(object sender, DoWorkEventArgs e)
        {
            IList<IDownloadItem> result = new List<IDownloadItem>();

            FirmwareDatabase firmwareDB = GetFirmwareDatabase();
            if (firmwareDB == null)
            {
                // Without a catalog, e.Result stays null rather than becoming an empty list.
                return;
            }
            // Read once and reused by the device filter for every product.
            var devSeriesList = ConfigData.Instance.GetDeviceSeriesList();
            foreach (var product in firmwareDB.Products)
            {
                var matchDevices = APEnvironment.DiaDeviceRepo.GetSortedVersionDevices(devProperty =>
                {
                    // The product's type and id must both equal the device's Id.Type and Id.Id.
                    if ((product.Type != devProperty.Id.Type) || (product.Id != devProperty.Id.Id))
                    { return false; }
                    // The device's series must start with one of the configured series names; for
                    // example, a configured "X" accepts the series "X2".
                    if (!devSeriesList.Any(series => devProperty.Series.StartsWith(series))) { return false; }
                    return devProperty.IsInstalled && !devProperty.HideInCatalogue;
                });
                // The outer result and its first group must both be non-empty before the first
                // device is taken for its name.
                if (matchDevices.Any() && matchDevices.First().Any())
                {
                    var item = new ProductTypeItem(product, matchDevices.First().First().DeviceName, this);
                    // Products without versions are left out.
                    if (item.HasChildren)
                    {
                        result.Add(item);
                    }
                }
            }

            e.Result = result;
        }

        private FirmwareDatabase GetFirmwareDatabase()
        {
            string filePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var databaseUri = new Uri(Base_Url + "\\database");
            if (!DownloadManager.DownloadFile(databaseUri, filePath))
            {
                return null;
            }

            var firmwareDB = FirmwareDatabase.Create(filePath);

            // Create has already closed the file, so the temp copy can be removed here.
            File.Delete(filePath);

            return firmwareDB;
        }

        public void SelectFirmware(IDownloadItem item)
        {
            _selectedFirmwareItem = item;
            DialogResult = true;
        }

        public string GetSelectedFirmwarePath()
        {
            // Returns an empty string when nothing was picked or when the picked item is not a
            // file item.
            if (_selectedFirmwareItem == null || !(_selectedFirmwareItem is IFileDownloadItem))
            {
                return string.Empty;
            }

            return (_selectedFirmwareItem as IFileDownloadItem).GetFilePath();
        }

        public override string WindowTitle { get { return Resources.ONLINE_DOWNLOAD_FIRMWARE_WINDOW_TITLE; } }
    }
}
