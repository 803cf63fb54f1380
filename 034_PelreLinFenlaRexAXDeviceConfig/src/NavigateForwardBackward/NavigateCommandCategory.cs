/*
 * Command category that groups the forward and backward navigation commands under one localized
 * name and description, identified by a fixed GUID.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    [TypeGuid("{3E73684A-C0F8-44A4-9397-BBDB2C2E442F}")]
    public class NavigateCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Must equal the TypeGuid attribute above, because the commands report this field as their
        /// Category.
        /// </summary>
        internal static readonly Guid NAVIGATE_CATEGORY = new Guid("{3E73684A-C0F8-44A4-9397-BBDB2C2E442F}");
        public string Description => Resource.NAVIGATE_CATEGORY_DESC;
        public string Text => Resource.NAVIGATE_CATEGORY;
        /// <summary>
        /// Reads the same GUID from the attribute by reflection on every access; the [0] index
        /// relies on the attribute being declared on this class.
        /// </summary>
        public static Guid Guid => ((TypeGuidAttribute)typeof(NavigateCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
    }
}
