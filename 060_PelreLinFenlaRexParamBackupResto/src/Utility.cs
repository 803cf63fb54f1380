/*
 * Shared helpers for naming EtherCAT target devices, parsing addresses, creating scratch
 * directories and reading keys from .par files. The device name and runtime file name helpers look
 * up the slave definition in ConfigDataMatcher.Instance by vendor id and product code. Both return
 * an empty string for non-EtherCAT devices and for unmatched pairs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    static class Utility
    {
        /// <summary>
        /// Binds the Windows INI reader, so .par files are read as section and key text.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(String section, String key, String def, StringBuilder retVal, int size, String filePath);

        public static String GetDeviceName(ITargetDevice targetDevice)
        {
            if (targetDevice is IECATTargetDevice)
            {
                var ecatTargetDevice = targetDevice as IECATTargetDevice;
                SlaveDevice slaveDevice;
                ConfigDataMatcher.Instance.FindSlaveDevice(ecatTargetDevice.VendorId, ecatTargetDevice.ProductCode, out slaveDevice);
                // An unmatched vendor and product pair leaves slaveDevice unset, so no name is
                // built for it.
                if (slaveDevice == null)
                {
                    return String.Empty;
                }
                return ecatTargetDevice.Address + " (" + slaveDevice.BaseType + ")";
            }
            return String.Empty;
        }

        public static String GetRuntimeFileName(ITargetDevice targetDevice)
        {
            if (targetDevice is IECATTargetDevice)
            {
                var ecatTargetDevice = targetDevice as IECATTargetDevice;
                SlaveDevice slaveDevice;
                ConfigDataMatcher.Instance.FindSlaveDevice(ecatTargetDevice.VendorId, ecatTargetDevice.ProductCode, out slaveDevice);
                if (slaveDevice == null)
                {
                    return String.Empty;
                }
                // The address must be decimal text and is rewritten as four hex digits for the
                // format string; for example, "1001" becomes "03E9".
                return String.Format(slaveDevice.RuntimeFileFormat, String.Format("{0:X4}", Int32.Parse(targetDevice.Address)));
            }
            return String.Empty;
        }

        /// <summary>
        /// Unparsable or null text gives 0 rather than throwing.
        /// </summary>
        public static int ParseEtherCATAddress(String value)
        {
            var int_value = 0;
            Int32.TryParse(value, out int_value);
            return int_value;
        }

        /// <summary>
        /// Joins the temp folder with a random name and deletes any existing folder of that name,
        /// with its contents, before creating it. The directory is created on every call.
        /// </summary>
        public static String GetTemporaryDirectory(bool bCreate = true)
        {
            String dirPath = Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            if (Directory.Exists(dirPath))
            {
                Directory.Delete(dirPath, true);
            }
            Directory.CreateDirectory(dirPath);

            return dirPath;
        }

        /// <summary>
        /// The buffer holds 255 characters, so at most 254 characters of the value are returned. A
        /// missing section or key, or a failed call, yields an empty string.
        /// </summary>
        public static String ReadDotParFile(String path, String Section, String Key)
        {
            StringBuilder SB = new StringBuilder(255);
            try
            {
                GetPrivateProfileString(Section, Key, String.Empty, SB, SB.Capacity, path);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }

            return SB.ToString();
        }
    }
}
