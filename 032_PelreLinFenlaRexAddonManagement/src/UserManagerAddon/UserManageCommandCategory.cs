/*
 * Describes the user-management command category, taking its display text and description from
 * resources.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AddonManagement.Resources;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    [TypeGuid("{5D0342ED-775F-4263-8F42-3948696B6ACF}")]
    public class UserManageCommandCategory: ICommandCategory
    {
        /// <summary>
        /// Equal to this class's TypeGuid, and returned as RatingCommand's Category.
        /// </summary>
        internal static readonly Guid USER_MANAGEMENT_CATEGORY = new Guid("{5D0342ED-775F-4263-8F42-3948696B6ACF}");

        public string Description => Resource.USER_MANAGEMENT_CATEGORY_DESCRIPTION;
        
        public string Text => Resource.USER_MANAGEMENT_CATEGORY;

        /// <summary>
        ///     Retrieve the type guid of current command type.
        /// </summary>
        public static Guid Guid => ((TypeGuidAttribute)typeof(UserManageCommandCategory)
                                               .GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
    }
}
