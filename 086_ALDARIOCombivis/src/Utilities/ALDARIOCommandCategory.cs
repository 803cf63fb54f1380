/*
 * Supplies the host with a menu-command category: Text returns the constant "ALDARIO" and
 * Description a fixed sentence, with nothing computed or stored.
 */
namespace ALDARIO.Combivis.Utilities
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    using ALDARIO.Combivis.Utilities.Properties;

    /// <summary>
    /// Defines command category for ALDARIO commands.
    /// </summary>
    [TypeGuid("{AD0542DD-3B5C-42D9-83F8-BE1B393F8884}")]
    class ALDARIOCommandCategory : PELTELOR.ElreVia.Core.Commands.ICommandCategory
    {
        #region ICommandCategory Members

        public string Description
        {
            get { return "ALDARIO-specific menu-commands"; }
        }
        
        public string Text
        {
            get { return "ALDARIO"; }
        }
        #endregion
    }
}
