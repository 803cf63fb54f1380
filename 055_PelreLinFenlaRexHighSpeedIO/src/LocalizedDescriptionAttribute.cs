/*
 * Description attribute whose text is read from a resource table keyed by a string, with the key
 * in double brackets as the fallback.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Text;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private ResourceManager _resourceManager;
        private string _resourceKey;
        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                // Looked up on every read, so the text follows the current UI culture.
                var resText = _resourceManager.GetString(_resourceKey);
                if (!String.IsNullOrWhiteSpace(resText))
                    return resText;
                // Key "Start" with no text yields "[[Start]]", so untranslated keys show up.
                return string.Format("[[{0}]]", _resourceKey);
            }
        }
    }
}
