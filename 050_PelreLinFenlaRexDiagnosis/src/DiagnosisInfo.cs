/*
 * Holds one diagnosis entry as read from JSON: the device ids it applies to, a category, an
 * error-code string and one message per language. Newtonsoft fills the private fields and private
 * setters through their JsonProperty names. Message picks the message whose language matches the
 * culture given to the constructor, or the component manager's effective culture when none was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// A diagnosis entry with its localized messages
    /// </summary>
    internal class DiagnosisInfo : IDiagnosisInfo
    {
        public const string DEVICE = "device";
        public const string CATAGORY = "category";
        public const string ERROR_CODE = "error_code";
        public const string MESSAGES = "messages";

        [JsonProperty(DEVICE)]
        private List<string> _deviceIds;

        [JsonProperty(MESSAGES)]
        private List<DiagnosisMessage> _messages;
        private CultureInfo _cultureInfo;

        public DiagnosisInfo()
        {
        }

        public DiagnosisInfo(CultureInfo cultureInfo, string category, List<string> deviceIds, string errorCode, List<DiagnosisMessage> messages)
            : this()
        {
            Category = category;
            _deviceIds = deviceIds;
            ErrorCode = errorCode;
            _cultureInfo = cultureInfo;
            _messages = messages;
        }

        #region IDiagnosisInfo Members

        [JsonProperty(CATAGORY)]
        public string Category
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the deserialized list itself, which is null when the JSON entry has no device
        /// array.
        /// </summary>
        public IList<string> DeviceIds
        {
            get { return _deviceIds; }
        }

        [JsonProperty(ERROR_CODE)]
        public string ErrorCode
        {
            get;
            private set;
        }

        public IDiagnosisMessage Message
        {
            get
            {
                string languageId = GetLanguage();
                // The language is compared exactly and case-sensitively with the three-letter
                // Windows name, such as "ENU". The first match is returned, or null when there is
                // none or the entry has no messages.
                return _messages?.FirstOrDefault(msg => msg.LanguageId.Equals(languageId));
            }
        }
        #endregion

        private string GetLanguage()
        {
            return CultureInfo.ThreeLetterWindowsLanguageName;
        }

        private CultureInfo CultureInfo
        {
            get
            {
                // The effective culture is captured on first use and kept, so a later culture
                // change does not affect this entry.
                return _cultureInfo ?? (_cultureInfo = ComponentManager.Singleton.EffectiveCulture);
            }
        }
    }
}
