namespace ELREVIA.OpcUaClientEditor.Datasources
{
    /// <summary>How the client identifies its user to the server.</summary>
    public interface IUserAuthentification
    {
    }
}
