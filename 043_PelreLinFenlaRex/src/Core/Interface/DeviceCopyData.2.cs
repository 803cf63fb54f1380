namespace PelreLin.FenlaRex.Core.Interface
{
}
