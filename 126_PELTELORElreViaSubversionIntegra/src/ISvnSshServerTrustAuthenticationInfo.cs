using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Get things done about SSH server trust (only those failures which
    /// can be users decision; other failures cause abortion)
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnSshServerTrustAuthenticationInfo : ISvnAuthenticationInfo2
    {
        /// <summary>
        /// Fingerprint of the server
        /// </summary>
        string Fingerprint { get; }

        /// <summary>
        /// Key bits of the server
        /// </summary>
        int KeyBits { get; }

        /// <summary>
        /// Type of key of the server
        /// </summary>
        SvnSshServerKeyType ServerKeyType { get; }

        /// <summary>
        /// Provides the type of a key in a human readable format with the first letter in uppercase.
        /// </summary>
        string ServerKeyTypeDisplayString(SvnSshServerKeyType keyType);        

        /// <summary>
        /// Failures which client currently accepts. Full acceptance should be
        /// assigned to <see cref="Failures"/> property to force proceeding
        /// authentication. You can assign null here.
        /// </summary>
        SvnSshTrustFailures AcceptedFailures { get; set; }

        /// <summary>
        /// Dictionary of explanations for failures. If a failure has no explanation
        /// in this dictionary, you should offer localized default explanation.
        /// </summary>
        IDictionary<SvnSshTrustFailures, string> FailureExplanations { get; }

        /// <summary>
        /// Failures found by the runtime. If a failure is found, but not contained
        /// in the AcceptedFailures, the client has to asked the to user and once
        /// the user accepts, AcceptedFailures should be set and the operation
        /// restarted.
        /// </summary>
        SvnSshTrustFailures Failures { get; }
    }
}
