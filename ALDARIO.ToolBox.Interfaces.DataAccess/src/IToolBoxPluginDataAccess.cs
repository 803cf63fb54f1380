// Missing vendor code (ALDARIO.ToolBox.Interfaces.DataAccess), written for part 098: the toolbox plug-in's data access.
namespace ALDARIO.ToolBox.Interfaces.DataAccess
{
    /// <summary>
    /// Data access of the toolbox plug-in, created by the component manager under
    /// ToolBoxGuids.GUID_TOOLBOXDATAACCESS (part 098). Its callers use no member of it.
    /// </summary>
    public interface IToolBoxPluginDataAccess
    {
    }
}
