/*
 * Writes an LC wizard's calibration data to a file. The first text line holds the channel count,
 * followed by one JSON line of calibration points for each channel whose view model is an AX5
 * calibration channel. That text is ASCII-encoded, Base64-encoded and ASCII-encoded again to form
 * the payload, which the base class places after a device-specific prefix. The file holds one byte
 * giving the MD5 length, then the MD5 of that whole buffer, then the buffer itself.
 */
using System;
using System.Linq;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;

namespace PelreLin.FenlaRex.Commission
{
    internal class ECATLCFileExporter : BaseFileExporter, IECATLCExporter
    {
        internal ECATLCFileExporter(string fileName) : base(fileName)
        {

        }

        /// <summary>
        /// A missing device throws InValidDeviceObjectException before the file is opened.
        /// </summary>
        public void Export(IWizardViewModel aX5LCWizardViewModel)
        {
            IDeviceObject5 currentDevice = aX5LCWizardViewModel.Device;
            if (currentDevice == null)
            {
                throw new InValidDeviceObjectException();
            }

            var asciiEncoding = new ASCIIEncoding();

            using (FileStream fileStream = new FileStream(_fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.AppendLine(aX5LCWizardViewModel.Channels.Count().ToString(System.Globalization.CultureInfo.InvariantCulture));

                foreach (var channelItem in aX5LCWizardViewModel.Channels)
                {
                    var channelVM = aX5LCWizardViewModel.GetChannelViewModel(channelItem.ChannelId) as LCWizard.Mvvm.AX5CalibrationChannelViewModel;
                    if (channelVM != null)
                    {
                        string jsonString = JsonConvert.SerializeObject(channelVM.CalibrationPoints);
                        stringBuilder.AppendLine(jsonString);
                    }
                }
               
                byte[] raw_data = asciiEncoding.GetBytes(Convert.ToBase64String(asciiEncoding.GetBytes(stringBuilder.ToString())));

                byte[] hash = null;
                byte[] bytes = WritePrefix(currentDevice, raw_data.Length, asciiEncoding, out int count);

                // The hash is computed after Write places the payload, so it covers both the
                // prefix and the payload.
                Write(bytes, raw_data, count);
               
                using (MD5 Md5 = MD5.Create())
                {
                    hash = Md5.ComputeHash(bytes);
                }


                fileStream.Seek(0, SeekOrigin.Begin);
                int totalMd5Length = hash.Count();
                // MD5 always yields 16 bytes, so this length byte is 16.
                fileStream.WriteByte((byte)totalMd5Length);
                fileStream.Write(hash, 0, totalMd5Length);
                fileStream.Write(bytes, 0, bytes.Count());
            }
        }
    }
}
