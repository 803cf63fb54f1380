namespace ELREVIA.InstallerIntegration
{
    public interface IAddOnInformation2 : IAddOnInformation
    {
        AddOnAction ActionType { get; }
    }
}
