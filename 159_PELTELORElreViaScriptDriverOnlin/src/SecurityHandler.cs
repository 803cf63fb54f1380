/*
 * Adapts a script callback to the TLS trust interceptor interface and supplies the key that
 * identifies one interceptor registration. TlsCommunicationTrustInterceptor forwards each
 * certificate check to the callback. When disposed, it unregisters itself from its
 * CommunicationValidator if one is set. TrustCertInterceptorKey combines node name, device
 * identification and object guid.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
	internal class TlsCommunicationTrustInterceptor : ITlsCommunicationTrustInterceptor, IEquatable<TlsCommunicationTrustInterceptor>, IDisposable
	{
		private readonly TrustsCertificateCallback _callback;

		internal TlsCommunicationTrustInterceptor(TrustsCertificateCallback callback)
		{
			_callback = callback;
		}

		public bool Equals(TlsCommunicationTrustInterceptor other)
		{
			// Two interceptors are equal when both hold the same validator and equal callback
			// delegates; delegate equality compares target and method.
			return other != null && CommunicationValidator == other.CommunicationValidator && _callback == other._callback;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TlsCommunicationTrustInterceptor);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public ITlsCommunicationValidator3 CommunicationValidator
		{
			get;
			set;
		}

		/// <summary>
		/// Returns false when no callback is stored, and otherwise the callback's answer.
		/// </summary>
		public bool TrustsCertificate(X509Certificate2 certificate, X509Chain chain, string stNodeName)
		{
			return _callback != null && _callback(certificate, chain, stNodeName);
		}

		#region IDisposable Support
		private bool disposedValue = false; // To detect redundant calls

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// Removes this interceptor from the validator that holds it; with no validator
					// set, nothing is unregistered.
					CommunicationValidator?.UnregisterTrustInterceptor(this);
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}

	internal class TrustCertInterceptorKey
	{
		internal TrustCertInterceptorKey(string nodeName, IDeviceIdentification deviceId, Guid objectGuid)
		{
			NodeName = nodeName;
			DeviceId = deviceId;
			ObjectGuid = objectGuid;
		}

		public string NodeName { get; }

		public IDeviceIdentification DeviceId { get; }

		public Guid ObjectGuid { get; }

		public override bool Equals(object obj)
		{
			if (obj is TrustCertInterceptorKey)
			{
				TrustCertInterceptorKey other = (TrustCertInterceptorKey)obj;
				// Keys are equal when guid and node name match and both refer to the same device
				// identification object.
				return ObjectGuid == other.ObjectGuid && NodeName == other.NodeName && DeviceId == other.DeviceId;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// Hashes one text built from node name, guid and the device identification's Id, Type
			// and Version.
			return string.Format("{0},{1},{2},{3},{4}", 
				this.NodeName, this.ObjectGuid, 
				this.DeviceId.Id, this.DeviceId.Type, this.DeviceId.Version).GetHashCode();
		}
	}
}
