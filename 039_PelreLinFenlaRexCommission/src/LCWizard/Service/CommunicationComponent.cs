/*
 * Holds one JSON-mapped entry, named by index and subindex with monitor and error flags, together
 * with its linked item, its latest value text and a communication flag. UIStatus turns the current
 * value text into an indicator state for display.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using Newtonsoft.Json;
using System;

namespace PelreLin.FenlaRex.Commission.LCWizard.Service
{
    class CommunicationComponent : IODItemObject
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("index")]
        public uint Index { get; set; }
        [JsonProperty("subindex")]
        public ushort Subindex { get; set; }
        [JsonProperty("monitor")]
        public bool IsMonitor { get; set; }
        [JsonProperty("error")]
        public bool IsError { get; set; }
        public IODItem Item { get; set; }
        public bool IsToSave
        {
            get { return true; }
        }
        public IndicatorStatus UIStatus
        {
            get
            {
                bool value;

                // bool.TryParse accepts only "true" or "false" in any letter case, so empty or
                // numeric text such as "1" falls through to Off.
                if (bool.TryParse(CurrentValue, out value))
                {
                    if (IsError)
                    {
                        // For error entries, "True" gives Error; other entries show On instead.
                        return value ? IndicatorStatus.Error : IndicatorStatus.Off;
                    }
                    else
                    {
                        return value ? IndicatorStatus.On : IndicatorStatus.Off;
                    }
                }
                else
                {
                    return IndicatorStatus.Off;
                }
            }
        }

        public bool CommunicationStatusGood { get; set; }
        /// <summary>
        /// Both strings start empty rather than null, so UIStatus reads Off until a value is set.
        /// </summary>
        public string Value { get; set; } = string.Empty;
        public string CurrentValue { get; set; } = string.Empty;
    }
}
