/*
 * Imports calibration channel values into a wizard view model from a file written for the wizard's
 * device. FileImporter first checks the file's checksum and header against that device. The bytes
 * after the header are ASCII Base64 text, and decoding them gives line-based text: first a channel
 * count, then one value line per channel. Import returns false only when the view model or its
 * device is missing; header, decoding and channel errors are thrown to the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Commission.LCWizard.Mvvm;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;
using Resources = PelreLin.FenlaRex.Commission.Resources;

namespace PelreLin.FenlaRex.Commission
{
    public class ECATImporter : FileImporter, IECATLCImporter
    {
        public ECATImporter(string fileName)
            : base(fileName)
        {
        }

        public bool Import(IWizardViewModel aX5LCWizardViewModel)
        {
            var devObj = aX5LCWizardViewModel?.Device;
            if (devObj == null)
            {
                return false;
            }

            Exception exception;
            int position;
            // Throws if the file is missing, its checksum does not match, or its versions, type or
            // id do not fit the device; position ends at the first payload byte.
            var contents = LoadAndValidatePrefix(devObj, out position);

            ASCIIEncoding encoding = new ASCIIEncoding();
            
            // Drops the header bytes, reads the rest as ASCII Base64 and decodes it back to ASCII
            // text; Convert.FromBase64String throws FormatException when that text is not valid
            // Base64.
            StringReader dataReader = new StringReader(encoding.GetString(Convert.FromBase64String(encoding.GetString(contents.Skip(position).ToArray()))));
                        
            if (!TryLoadPoints(dataReader, aX5LCWizardViewModel, out exception))
            {
                throw exception;
            }

            return true;
        }
        /// <summary>
        /// int.Parse is outside the try, so a non-numeric or missing first line throws straight to
        /// the caller instead of being returned through the out exception.
        /// </summary>
        private bool TryLoadPoints(TextReader reader, IWizardViewModel aX5LCWizardViewModel, out Exception exception)
        {            
            exception = null;
            var channelCount = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);

            if (channelCount != aX5LCWizardViewModel.Channels.Count())
            {
                exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                return false;
            }

            try
            {
                for (int i = 0; i < channelCount; i++)
                {
                    // A channel that is not an AX5CalibrationChannelViewModel is skipped without
                    // reading a line, so value lines are handed only to calibration channels, in
                    // order.
                    var channelViewModel = aX5LCWizardViewModel.GetChannelViewModel(i) as AX5CalibrationChannelViewModel;
                    if (channelViewModel == null)
                    {
                        continue;
                    }                    
                    var channelValue = reader.ReadLine();
                    // UpdateChannel reports failure through its out exception; the loop stops at
                    // the first failing channel, and only channels that updated successfully are
                    // sorted.
                    channelViewModel.DataModel.UpdateChannel(channelViewModel.ChannelId, channelValue, out exception);
                    if (exception != null)
                    {
                        return false;
                    }
                    channelViewModel.Sort();                                     
                }
            }
            catch (Exception ex) when (ex != null)
            {                
                exception = ex;
                return false;
            }

            return true;
        }
    }
}
