using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Objects;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
	/// <summary>
	/// Certificate handling
	/// </summary>
	public class CertificateHandling
	{
		/// <summary>
		/// Handling mode
		/// </summary>
		public enum HandlingMode
		{
			/// <summary>
			/// Do not accept the server certificate automatically
			/// </summary>
			DontAcceptAutomatically = 1,
			/// <summary>
			/// Accept the server certificate in the currently running test
			/// Note: This is active for exactly one further connection to the device
			/// </summary>
			ConnectAndAcceptAtOnce = 2,
			/// <summary>
			/// Accept the server certificate for the next connect
			/// Note: In contrast to the handling mode "connect and accept at once", following connection attempts 
			/// use the known certificate and don't accept the unknown certificate.
			/// </summary>
			AcceptWithNextConnect = 3,
		}

		/// <summary>
		/// Unknown or invalid raw values fall back to this same mode, so the default never
		/// auto-accepts.
		/// </summary>
		public const HandlingMode DEFAULT_HANDLING_MODE = CertificateHandling.HandlingMode.DontAcceptAutomatically;

		private static Dictionary<HandlingMode, string> _certificateHandlingNames;

		/// <summary>
		/// The display names come from localized strings, so text lookups only match the current UI
		/// language.
		/// </summary>
		static CertificateHandling()
		{
			_certificateHandlingNames = new Dictionary<HandlingMode, string>();
			_certificateHandlingNames.Clear();
			_certificateHandlingNames[HandlingMode.DontAcceptAutomatically] = SharedStrings.Value_Certificate_DontAcceptAutomatically;
			_certificateHandlingNames[HandlingMode.ConnectAndAcceptAtOnce] = SharedStrings.Value_Certificate_ConnectAndAcceptAtOnce;
			_certificateHandlingNames[HandlingMode.AcceptWithNextConnect] = SharedStrings.Value_Certificate_AcceptWithNextConnection;
		}

		private HandlingMode _mode = HandlingMode.ConnectAndAcceptAtOnce;

		public CertificateHandling(HandlingMode mode)
		{
			_mode = mode;
		}

		/// <summary>
		/// An undefined integer never throws here; ContertToMode maps it to
		/// DontAcceptAutomatically.
		/// </summary>
		public CertificateHandling(int rawMode)
		{
			try
			{
				_mode = ContertToMode(rawMode);
			}
			catch (InvalidCastException)
			{
				_mode = HandlingMode.DontAcceptAutomatically;
			}
		}

		public override string ToString()
		{
			// Throws KeyNotFoundException for a mode cast from an undefined value through the
			// HandlingMode constructor.
			return _certificateHandlingNames[_mode];
		}

		public string Name { get { return ToString(); } }

		public HandlingMode Mode { get { return _mode; } }

		/// <summary>
		/// Matches the exact localized text; any other string throws instead of falling back to a
		/// default.
		/// </summary>
		public static HandlingMode ConvertToMode(string localizedDisplayName)
		{
			foreach (HandlingMode handlingMode in _certificateHandlingNames.Keys)
			{
				if (_certificateHandlingNames[handlingMode] == localizedDisplayName)
				{
					return handlingMode;
				}
			}

			throw new InvalidOperationException("Failed to convert certification mode from text.");
		}

		public static HandlingMode ContertToMode(int rawMode)
		{
			if (Enum.IsDefined(typeof(HandlingMode), rawMode))
			{
				return (HandlingMode)rawMode;
			}
			else
			{
				return HandlingMode.DontAcceptAutomatically;
			}
		}

		public static void HandleCertificate(string stDeviceName, string stTargetName, CertificateHandling certificateHandling, IExecutionContext context)
		{
			if (certificateHandling.Mode == HandlingMode.DontAcceptAutomatically)
			{
				return;//by default → never accept unknown server certificate
			}
			// Checked only after the early return, so an empty target name is accepted when
			// auto-accept is off.
			if (string.IsNullOrEmpty(stTargetName))
			{
				throw new TestFailedException("No target name provided for certificate handling.");
			}

			IDeviceObject2 device = Util.GetDeviceFromPath(stDeviceName);
			if (device == null)
			{
				throw new TestFailedException(string.Format(SharedStrings.Error_DeviceNotExists, stDeviceName));
			}

			//the certificate validator only exists if the communication channel is secure
			ITlsCommunicationValidator3 valdator = SharedAPEnvironment.SecurityMgr.GetTlsCommunicationValidator(stTargetName, device.DeviceIdentification, device.MetaObject.ObjectGuid) as ITlsCommunicationValidator3;
			if (valdator != null && !string.IsNullOrEmpty(stTargetName))
			{
				// The interceptor accepts only a certificate whose common name equals this target
				// name.
				TrustCertificateByTargetNameOnce trustCertInterceptor = new TrustCertificateByTargetNameOnce(stTargetName, context.ReportHelper);
				valdator.RegisterTrustInterceptor(trustCertInterceptor);
				// Registered with test scope so it is disposed at the end of the test, which
				// unregisters it and removes the installed certificate.
				context.ScopeObjects.Add(Guid.NewGuid().ToString(), trustCertInterceptor, Scope.Test);

				switch (certificateHandling.Mode)
				{
					case HandlingMode.ConnectAndAcceptAtOnce:
						//fetch communication certificate from device
						FetchCertificateFromDevice(device);
						break;
					// Nothing is done here; the registered interceptor waits for the next
					// connection made by the test.
					case HandlingMode.AcceptWithNextConnect:
						//install communication certificate and let connect later
						break;
				}
			}
			else
			{
				throw new TestPreconditionsException(SharedStrings.Error_UnableToAutoAcceptPlcServerCert);
			}
		}

		private static void FetchCertificateFromDevice(IDeviceObject device)
		{
			IOnlineDevice3 onlDev = SharedAPEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice3;
			// The same key object must be passed to connect and disconnect so only this shared
			// connection is released.
			object key = new object();
			try
			{
				if (onlDev != null)
				{
					onlDev.SharedConnect(key);
				}
			}
			catch (Exception ex)
			{
				// Any connect failure, including a rejected certificate, is reported as a test
				// failure with the full exception text.
				throw new TestFailedException(string.Format(SharedStrings.Error_ConnectingToDevice01, device.MetaObject.Name, ex.ToString()));
			}
			finally
			{
				// The disconnect runs in both the success and failure cases, but only when a
				// connection was actually established.
				if (onlDev != null && onlDev.IsConnected)
				{
					onlDev.SharedDisconnect(key);
				}
			}
		}

	}
}
