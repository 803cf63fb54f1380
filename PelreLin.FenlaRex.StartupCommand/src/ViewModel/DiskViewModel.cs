// Written for this build: a removable disk as the startup-command dialog lists it (not shipped).
using System.Globalization;
using System.IO;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.StartupCommand.ViewModel
{
    public class DiskViewModel : ViewModelBase
    {
        public DiskViewModel(DriveInfo drive)
        {
            DiskName = drive.Name;
            FileSystem = drive.DriveFormat ?? string.Empty;
            FreeSpaceMB = drive.AvailableFreeSpace / (1024.0 * 1024.0);
            VolumeLabel = drive.VolumeLabel ?? string.Empty;
        }

        /// <summary>The root of the disk (e.g. "E:\").</summary>
        public string DiskName { get; }

        /// <summary>The file system (e.g. "FAT32").</summary>
        public string FileSystem { get; }

        public double FreeSpaceMB { get; }

        public string VolumeLabel { get; }

        public string DisplayName => string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2:0} MB free)", DiskName, VolumeLabel, FreeSpaceMB);
    }
}
