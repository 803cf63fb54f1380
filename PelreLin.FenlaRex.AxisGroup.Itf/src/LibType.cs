// Written for this build: how a required library is added to the application (only a placeholder reference is loaded).
namespace PelreLin.FenlaRex.AxisGroup
{
    public enum LibType
    {
        Unknown,
        Placeholder,
    }
}
