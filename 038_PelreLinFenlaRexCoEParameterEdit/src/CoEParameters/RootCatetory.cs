/*
 * Names three top-level parameter groups: favorites, startup and all parameters.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    public enum RootCatetory
    {
        FavoritesParameters,
        StartupParameters,
        AllParameters
    }
}
