/*
 * Provides a single fixed type hint, an array-of-BOOL template of type ARRAY, as an
 * input-assistant category through one shared instance, which TypeHintService lists after the
 * standard and structured type categories.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.EntityCreation;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;


namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    class CustomizedArrayInputAssistantCategory : IInputAssistantCategory
    {
        private static CustomizedArrayInputAssistantCategory instance;

        public static CustomizedArrayInputAssistantCategory Instance
        {
            get
            {
                // The instance is created on first read and reused on every later read.
                if (instance == null)
                {
                    instance = new CustomizedArrayInputAssistantCategory();
                }
                return instance;
            }
        }
        private readonly IInputAssistantItem[] items;

        private CustomizedArrayInputAssistantCategory()
        {
            // The one-element array is built once and handed out as is by GetItems.
            items = new IInputAssistantItem[] { new CustomizedInputAssistant(){Name = "ARRAY[0..1] OF BOOL", Type = "ARRAY"}};
            Name = "CustomizedArrayInputAssistantCategory";
        }
        #region IInputAssistantCategory 成员

        public string Name { get; set; }
        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Ignores all three arguments, so every project and object gets the same single item.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // Return all interface items.
            return this.items;
        }

        #endregion
    }
}
