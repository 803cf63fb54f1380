/*
 * Turns the comma-separated index and tag strings read from JSON into an index-to-label
 * dictionary, built on the first read of Items and cached from then on.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class EnumerationValue : IEnumerationValue
    {
        private IDictionary<int, string> _items;

        #region IEnumerationValue members

        [JsonProperty("index")]
        protected string index { get; set; }

        [JsonProperty("tag")]
        protected string tag { get; set; }

        /// <summary>
        /// value of index(key) /tag(value) pair
        /// </summary>
        public IDictionary<int, string> Items
        {
            get
            {
                // Built once; later reads return the same dictionary without looking at index or
                // tag again.
                if (_items == null)
                {
                    var indexArr = index.Split(',');
                    var tagArr = (string.IsNullOrEmpty(tag) ? null : tag.Split(','));
                    _items = new Dictionary<int,string>();
                    // Tags pair with indexes by position, and an empty or missing tag falls back
                    // to the index text, e.g. index "0,1,2" with tag "Off,,On" gives {0:"Off",
                    // 1:"1", 2:"On"}.
                    for (var x = 0; x < indexArr.Length; x++)
                    {
                        var key = string.Empty;
                        if (tagArr != null && x < tagArr.Length)
                        {
                            key = tagArr[x];
                        }
                        if (string.IsNullOrEmpty(key))
                        {
                            key = indexArr[x];
                        }
                        int val;
                        // Index entries that are not integers are skipped, and a repeated integer
                        // makes Dictionary.Add throw.
                        if(Int32.TryParse(indexArr[x], out val))
                        {
                            _items.Add(val, key);
                        }
                    }
                }
                return _items;
            }
        }
        #endregion
    }
}
