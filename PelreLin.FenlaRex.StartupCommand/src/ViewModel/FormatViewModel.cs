// Written for this build: formats a removable disk as FAT32 for the startup commands (not shipped), through the Windows volume
// management (WMI); where that is not at hand the format fails and says so.
using System;
using System.Management;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using PelreLin.FenlaRex.StartupCommand.View;

namespace PelreLin.FenlaRex.StartupCommand.ViewModel
{
    public class FormatViewModel : ViewModelBase
    {
        private bool _isFormatting;
        private bool _isBtnEnable = true;

        public FormatViewModel(string diskName)
        {
            DiskPath = diskName;
        }

        /// <summary>The root of the disk (e.g. "E:\").</summary>
        public string DiskPath { get; private set; }

        public bool IsFormatting { get { return _isFormatting; } set { Set(ref _isFormatting, value); } }

        public bool IsBtnEnable { get { return _isBtnEnable; } set { Set(ref _isBtnEnable, value); } }

        public event EventHandler<FormatEventArgs> FormatFinished;

        public RelayCommand FormatCommand => new RelayCommand(async () => await FormatAsync().ConfigureAwait(false), () => !IsFormatting);

        public async Task FormatAsync()
        {
            IsFormatting = true;
            IsBtnEnable = false;
            bool result = await Task.Run(() => Format(DiskPath)).ConfigureAwait(false);
            IsFormatting = false;
            FormatFinished?.Invoke(this, new FormatEventArgs(result));
        }

        /// <summary>Formats the volume of that root as FAT32 (quick format); false when it could not.</summary>
        internal static bool Format(string diskPath)
        {
            try
            {
                string drive = diskPath.TrimEnd('\\');
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Volume WHERE DriveLetter = '" + drive.Replace("'", string.Empty) + "'"))
                {
                    foreach (ManagementObject volume in searcher.Get())
                    {
                        object code = volume.InvokeMethod("Format", new object[] { "FAT32", true, 4096, "PLC CARD", false });
                        return Convert.ToInt32(code) == 0;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
