namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// No explicit values, so members count up from 0 in order. Inserting one shifts every later
  /// value.
  /// </summary>
  public enum SvnAuthenticationType 
	{
    /// <summary>User has to provide user name only (often used on SVN SSH server)</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
		Username,
		/// <summary>User has to provide user name and password</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    UsernamePassword,
		/// <summary>SSL client certificates</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    SslClientCertificate,
		/// <summary>SSL client certificates with password</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    SslClientCertificatePassword,
    /// <summary>Get user decision about trust of peer's SSL certificate</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
		SslServerTrust,
    /// <summary>Get user decision about trust of peer's SSH-key</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
		SshServerTrust
	}
}
