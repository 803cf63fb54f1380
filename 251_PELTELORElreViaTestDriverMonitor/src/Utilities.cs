/*
 * Small helpers for the monitoring code. They choose a small icon for a resolved identifier, read
 * a configured string with placeholder substitution, pick the polling interval of an online
 * application, and split an instance path into the application and the remainder.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	static class Utilities
	{
		public static System.Drawing.Icon GetIcon(IIdentifierInfo iii)
		{
			if (iii == null)
				throw new ArgumentNullException("iii");

			// The variable flag is tested first, so an identifier carrying both flags gets a
			// variable icon. One with neither flag gets null.
			if ((iii.Flags & IdentifierFlags.Variable) != 0)
				return GetIcon(iii.Variable);
			if ((iii.Flags & IdentifierFlags.Signature) != 0)
				return GetIcon(iii.Signature);

			return null;
		}

		private static System.Drawing.Icon GetIcon(ISignature signature)
		{
			if (signature == null)
				return null;

			IPreCompileContext precompile;
			SystemInstances.LanguageModelMgr.FindSignature(signature.ObjectGuid, out precompile);

			if (precompile == null)
			 return null;

			int projectHandle = -1;
			string stLibPath = precompile.LibraryPath;
			// An empty library path means the signature belongs to the primary project. Otherwise
			// the library's project is found by a case-insensitive Id match, and if none matches
			// the handle stays -1.
			if (stLibPath == null || stLibPath.Length == 0)
			{
				projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
			}
			else
			{
				foreach (IProject prj in SystemInstances.Engine.Projects.Projects)
				{
					if (string.Compare(prj.Id, stLibPath, StringComparison.OrdinalIgnoreCase) == 0)
					{
						projectHandle = prj.Handle;
						break;
					}
				}
			}

			// Any exception from the object manager or the frame is swallowed and the method
			// returns null. It also returns null when the object does not exist.
			try
			{
				if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, signature.ObjectGuid))
				{
					IMetaObjectStub metaObj = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
					System.Drawing.Icon icon = SystemInstances.Engine.Frame.GetIconForObject(metaObj, false);
					if (icon == null)
					{
						icon = SystemInstances.Engine.Frame.GetIconForObject(metaObj, true);
					}

					return icon;
				}
			}
			catch
			{
				// who cares
			}
			return null;
		}

		private static System.Drawing.Icon GetIcon(IVariable variable)
		{
			if (variable == null)
				return null;

			// Flags are tested in this order, so a variable with several flags gets the icon of
			// the first match. Variables with none of these flags fall through to VarSmall.
			if (variable.GetFlag(VarFlag.Input))
				return Resources.VarInputSmall;
			if (variable.GetFlag(VarFlag.Output))
				return Resources.VarOutputSmall;
			if (variable.GetFlag(VarFlag.InOut))
				return Resources.VarInOutSmall;
			if (variable.GetFlag(VarFlag.Static))
				return Resources.VarStatSmall;
			if (variable.GetFlag(VarFlag.Temp))
				return Resources.VarTempSmall;
			if (variable.GetFlag(VarFlag.EnumInit))
				return Resources.EnumSmall;

			return Resources.VarSmall;
		}

		public static string ReadStringSubstituted(ITestDataAccess data, string stParam, string stDefault, ITestCaseInputArguments args)
		{
			string stDirectory = data.ReadString(stParam, stDefault);
			// A null read result is returned as is, and when args is null the text comes back
			// without substitution.
			if(stDirectory != null && args != null)
			{
				// we replace all placeholders with the values of the original arguments
				stDirectory = Helpers.Arguments.SubstitutePlaceHolders(stDirectory, args, stParam);
			}
			return stDirectory;
		}

		internal static int GetMonitoringInterval(IOnlineApplication app)
		{
			int? milliseconds = IOnlineDevice15Wrapper.TryGetTimeout(app.OnlineDevice);
			// Falls back to 200 milliseconds when the device yields no timeout.
			return milliseconds ?? 200;
		}

		/// <devdoc>
		/// Extract the application from a given instance path string.
		/// Finds the longest matching namespace by checking longer namespaces first.
		/// </devdoc>
		/// <param name="stInstancePath">The instance path, whose namespaces will be checked</param>
		/// <param name="applGuid">The found application guid</param>
		/// <returns>The part of the instance path after the matching application namespace, or the full instance path if no application matched</returns>
		internal static string ParseInstancePath(string stInstancePath, out Guid applGuid)
		{
			string[] stInstancePathSplitted = stInstancePath.Split(new char[] { '.' });
			applGuid = new Guid();

			// The last segment is never tried as part of the application name. Example:
			// "App.PLC.Prg.x" tries "App.PLC.Prg", then "App.PLC", then "App". If "App.PLC" is
			// known, cnt stays 2, applGuid is its guid and "Prg.x" is returned. If none is known,
			// cnt ends at 0, applGuid stays Guid.Empty and the whole path comes back.
			int cnt = stInstancePathSplitted.Length - 1;
			while (Guid.Empty == applGuid && cnt > 0)
			{
				StringBuilder sbApplInstancePath = new StringBuilder();
				for (int i = 0; i < cnt; i++)
				{
					if (0 < i) sbApplInstancePath.Append(".");
					sbApplInstancePath.Append(stInstancePathSplitted[i]);
				}
				string stApplInstancePath = sbApplInstancePath.ToString();
				applGuid = SystemInstances.LanguageModelMgr.GetApplicationGuidByName(stApplInstancePath);

				if (Guid.Empty == applGuid)
				{
					cnt--;
				}
			}

			StringBuilder sb = new StringBuilder();
			bool isFirst = true;
			for (int i = cnt; i < stInstancePathSplitted.Length; i++)
			{
				if (!isFirst) sb.Append(".");
				isFirst = false;

				sb.Append(stInstancePathSplitted[i]);
			}

			return sb.ToString(); // may be zero-length
		}
	}
}
