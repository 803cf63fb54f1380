/*
 * A TLS trust interceptor that accepts a server certificate only when both the requested target
 * name and the certificate's simple name equal the configured target. CertificateHandling creates
 * it, registers it with the validator and stores it as a test-scoped object. On acceptance it
 * keeps the thumbprint, unregisters itself and reports the installation. On Dispose it unregisters
 * again and deletes that thumbprint's certificate from the current user's controller certificate
 * store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Security;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
	/// <summary>
	/// Trust interceptor that auto-accepts the specified certificate.
	/// The interceptor gets removed in the dispose method.
	/// </summary>
	public class TrustCertificateByTargetNameOnce : ITlsCommunicationTrustInterceptor, IDisposable
	{
		/// <summary>
		/// As used by the security manager for the device certificate
		/// </summary>
		internal const string STORE_CONTROLLER_CERTIFICATES = @"Controller Certificates";

		IReportHelper _reportHelper;
		string _stTargetName = string.Empty;
		/// <summary>
		/// Stays empty until a certificate is accepted. A non-empty value is what later triggers
		/// removal from the store.
		/// </summary>
		string _stCertThumbprint = string.Empty;

		internal TrustCertificateByTargetNameOnce(string stTargetName, IReportHelper reportHelper)
		{
			_stTargetName = stTargetName;
			_reportHelper = reportHelper;
		}

		#region ITlsCommunicationTrustInterceptor Members
		public bool TrustsCertificate(X509Certificate2 certificate, X509Chain chain, string stTargetName)
		{
			string commonName = certificate.GetNameInfo(X509NameType.SimpleName, false);
			// For a configured target "plc1", a request for "plc1" whose certificate's simple name
			// is "plc1" is accepted. A certificate named "plc2" is rejected, even for target
			// "plc1".
			if (stTargetName == _stTargetName && commonName == _stTargetName)
			{
				_stCertThumbprint = certificate.Thumbprint;
				// Unregistering at this point stops later handshakes from being auto-accepted. It
				// only works if CommunicationValidator has been set.
				TryUnregisterFromValidator();
				_reportHelper.AddResultInformation(string.Format(SharedStrings.Report_CertificateFor_0_WithThumbprint_1_Installed, _stTargetName, _stCertThumbprint), Scope.Test);
				return true;
			}
			return false;
		}

		public ITlsCommunicationValidator3 CommunicationValidator { get; set; }

		#endregion
		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				TryUnregisterFromValidator();
				TryUninstallFromDefaultCertificateStore();
			}
		}
		#endregion

		private void TryUnregisterFromValidator()
		{
			if (CommunicationValidator != null)
			{
				CommunicationValidator.UnregisterTrustInterceptor(this);
			}
		}

		private void TryUninstallFromDefaultCertificateStore()
		{
			// Nothing was accepted, so there is no certificate to delete.
			if (!string.IsNullOrEmpty(_stCertThumbprint))
			{
				bool bOpenStore = false;
				X509Store certStore = null;
				try
				{
					certStore = new X509Store(STORE_CONTROLLER_CERTIFICATES, StoreLocation.CurrentUser);
					certStore.Open(OpenFlags.ReadWrite);
					bOpenStore = true;
					X509Certificate2Collection certs = certStore.Certificates.Find(X509FindType.FindByThumbprint, _stCertThumbprint, false);
					// The certificate is removed only when exactly one match is found. With zero
					// or several matches the store is left unchanged.
					if (null != certs && 1 == certs.Count)
					{
						certStore.Remove(certs[0]);
						_reportHelper.AddResultInformation(string.Format(SharedStrings.Report_CertificateFor_0_WithThumbprint_1_Removed, _stTargetName, _stCertThumbprint), Scope.Test);
					}
				}
				catch (System.Security.Cryptography.CryptographicException)
				{
				}
				catch (Exception ex)
				{
					// A CryptographicException is ignored by the catch above. Any other exception
					// is wrapped and fails the test.
					throw new TestFailedException(string.Format(SharedStrings.Error_FailedToUninstallCertificateFor_0_WithThumbprint_1, _stTargetName, _stCertThumbprint), ex);
				}
				finally
				{
					// Close is called only if Open succeeded.
					if (bOpenStore)
					{
						certStore.Close();
					}
				}
			}
		}
	}
}
