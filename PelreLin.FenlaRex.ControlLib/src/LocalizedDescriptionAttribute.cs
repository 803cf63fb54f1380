// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for part 042: an enum value's description taken from resources.
using System;
using System.ComponentModel;
using System.Resources;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Description attribute whose text is looked up by key in the resources of the given type on each read,
    /// so it follows the current UI culture.
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly ResourceManager _resourceManager;
        private readonly string _resourceKey;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                var resText = _resourceManager.GetString(_resourceKey);
                // A key without text shows as "[[KEY]]", so a missing translation is visible.
                return String.IsNullOrWhiteSpace(resText) ? string.Format("[[{0}]]", _resourceKey) : resText;
            }
        }
    }
}
