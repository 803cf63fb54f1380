namespace ELREVIA.OpcUaClientEditor
{
    /// <summary>The security policies the client offers for a secure channel.</summary>
    public enum SecurityPolicy
    {
        None,
        Basic256Sha256
    }
}
