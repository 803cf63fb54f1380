/*
 * Represents one downloadable firmware version file, stored in the firmware default directory and
 * fetched from a path built from product type, id and version. Selecting it hands the item to the
 * firmware dialog's view model.
 */
using PelreLin.FenlaRex.Core.Interface;
using GalaSoft.MvvmLight.Command;
using System;
using System.IO;

namespace PelreLin.FwPkg.Update
{
    // Firmware -> product -> version // 对应单个具体产品的每一个版本
    internal class VersionItem : FileDownloadItemBase
    {
        public int Type { get; protected set; }

        public string Id { get; protected set; }

        public VersionItem(string displayName,int type,string id, string fileName, string md5, FirmwareOnlineDownloadVM onlineDownloadVM) : base(onlineDownloadVM, md5, fileName)
        {
            DisplayName = displayName;
            Type = type;
            Id = id;
        }

        public override string GetFilePath()
        {
            return Path.Combine(FirmwareOptionsHelper.FirmwareDefaultDirectory, _fileName);
        }

        protected override Uri GetDownloadFileUri()
        {
            // For example, type 3, id "P1", version "1.0" and file "fw.bin" give
            // {base}/3/P1/1.0/fw.bin.
            return new Uri($"{_onlineDownloadVM.Base_Url}/{Type}/{Id}/{DisplayName}/{_fileName}");
        }

        public RelayCommand SelectBtnClickCommand
        {
            get
            {
                return new RelayCommand(OnSelectBtnClick);
            }
        }

        protected FirmwareOnlineDownloadVM VM { get { return _onlineDownloadVM as FirmwareOnlineDownloadVM; } }

        void OnSelectBtnClick()
        {
            // SelectFirmware records this item and sets DialogResult to true.
            VM.SelectFirmware(this);
        }
    }
}
