/*
 * Serves as the base for digital I/O view models. It holds the high-speed I/O and digital I/O
 * configs it is given and owns the filter and polarity model collections. It also turns component
 * identifiers into display names. Reinitialize swaps in fresh empty collections through the
 * notifying setters, so bound views pick up the new instances. ConvertName chooses a display
 * format from the identifier's prefix and the text after its first dot.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using PelreLin.FenlaRex.HighSpeedIO;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public abstract class DIOConfigModelBase : ObservableObject
    {
        #region public variables
        public ObservableCollection<FilterModel> FilterCollec
        {
            get => _filterCollec;
            private set => Set(ref _filterCollec, value);
        }

        public ObservableCollection<PolarityModel> PolarityCollec
        {
            get => _polarityCollec;
            private set => Set(ref _polarityCollec, value);
        }

        /// <summary>
        /// Read from the high-speed I/O config on every access rather than cached.
        /// </summary>
        public int ProjectHandle => _highSpeedIOConfig.ProjectHandle;
        #endregion

        #region Private variables
        private ObservableCollection<FilterModel> _filterCollec;
        private ObservableCollection<PolarityModel> _polarityCollec;
        #endregion

        #region Protected variables
        protected IHighSpeedIOConfig _highSpeedIOConfig;
        protected IDigitalIOConfig _digitalIO;
        #endregion

        #region Protected Const variables
        /// <summary>
        /// Offset added to IX1 pin numbers in ConvertName, so the second input bank follows the
        /// first.
        /// </summary>
        protected const int PIN_OFFSET = 8;
        #endregion
        #region Public Const variables
        protected DIOConfigModelBase(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            this._highSpeedIOConfig = highSpeedIOConfig;
            this._digitalIO = digitalIO;
            FilterCollec = new ObservableCollection<FilterModel>();
            PolarityCollec = new ObservableCollection<PolarityModel>();
        }

        public virtual void Reinitialize()
        {
            FilterCollec = new ObservableCollection<FilterModel>();
            PolarityCollec = new ObservableCollection<PolarityModel>();
        }
        #endregion

        #region Protected method
        protected virtual string ConvertName(string componentName)
        {
            string convertedName = string.Empty;
            if (string.IsNullOrEmpty(componentName))
                return convertedName;

            // Only this exact match ignores case; the prefix checks below use Contains, which is
            // case-sensitive and matches anywhere in the name.
            if (componentName.Equals(SSI_NAME, StringComparison.InvariantCultureIgnoreCase))
            {
                convertedName = SSI_DATA;
            }
            else if (componentName.Contains(INPUT_NAME_PREFIX0))
            {
                // The text after the first dot is used as-is, e.g. IX0.5 gives IN 5; a name with
                // no dot throws when indexing the split result.
                convertedName = $"{IN} {componentName.Split('.')[1]}";
            }
            else if (componentName.Contains(INPUT_NAME_PREFIX1))
            {
                // The suffix must parse as an integer, e.g. IX1.3 gives 3 + 8 = IN 11; otherwise
                // int.Parse throws.
                convertedName = $"{IN} {int.Parse(componentName.Split('.')[1],CultureInfo.InvariantCulture) + PIN_OFFSET}";
            }
            else if (componentName.Contains(INPUT_NAME_PREFIX2))
            {
                var pinBase = string.Empty;
                var pinOffset = 0;
                // The remainder by 4 picks the letter (0 A, 1 B, 2 Z) and the quotient picks the
                // number (0 gives 1, 1 gives 2). E.g. IX2.5: 5 % 4 = 1 gives B and 5 / 4 = 1 gives
                // 2, so the result is Encoder B2. A remainder of 3 or a quotient above 1 leaves
                // the defaults, an empty letter or 0.
                var num = uint.Parse(componentName.Split('.')[1],CultureInfo.InvariantCulture);
                if (num % IDENTIFIER_NUM_OFFSET == 0)
                {
                    pinBase = A;
                }
                else if (num % IDENTIFIER_NUM_OFFSET == 1)
                {
                    pinBase = B;
                }
                else if (num % IDENTIFIER_NUM_OFFSET == 2)
                {
                    pinBase = Z;
                }
                if (num / IDENTIFIER_NUM_OFFSET == 0)
                {
                    pinOffset = PIN_1;
                }
                else if (num / IDENTIFIER_NUM_OFFSET == 1)
                {
                    pinOffset = PIN_2;
                }
                convertedName = $"{Encoder} {pinBase}{pinOffset}";
            }
            return convertedName;
        }
        #endregion

        #region Private const variables
        private const string SSI_NAME = "IX3.0";
        private const string SSI_DATA = "SSI DATA";
        private const string INPUT_NAME_PREFIX0 = "IX0";
        private const string INPUT_NAME_PREFIX1 = "IX1";
        private const string INPUT_NAME_PREFIX2 = "IX2";
        private const string IN = "IN";
        private const string A = "A";
        private const string B = "B";
        private const string Z = "Z";
        private const string Encoder = "Encoder";
        private static readonly uint IDENTIFIER_NUM_OFFSET = 4;
        private static readonly int PIN_1 = 1;
        private static readonly int PIN_2 = 2;
        #endregion
    }
}
