/*
 * Binds format-check reporting and compiler-version checks to one project and object. Initialize
 * stores the handle and Guid, and every warning then carries them into MessageStorage under the
 * format-check category. Before Initialize, the handle is -1 and the Guid is empty.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.NWLObject
{
	internal class AdapterFormatCheck : IAdapterFormatCheck
	{
		private int _nProjectHandle = -1;
		private Guid _guidObj = Guid.Empty;

		public void Initialize(int nProjectHandle, Guid guidObj)
		{
			_nProjectHandle = nProjectHandle;
			_guidObj = guidObj;
		}

		public bool IsFlagsFixed(IFlags flags)
		{
			return (flags as Flags).Fixed;
		}

		public void ReportFormatCheckWarning(long lPosition, string stMessage, long lItemId, long IParentItemId, int nIndexInParent, GuessAction guessAction, string stHint)
		{
			RepairContext data = new RepairContext(lItemId, IParentItemId, nIndexInParent, guessAction, stHint);
			NWLFormatCheckMessage message = new NWLFormatCheckMessage(_nProjectHandle, _guidObj, lPosition, stMessage, Severity.Warning, data);
			APEnvironment.MessageStorage.AddMessage(NWLSystemInterface.s_formatCheckMessageCategory, message);
		}

		public bool ProcessCompilerVersion()
		{
			 System.Version value;
			 // Returns true when the project's stored version lies outside range A, or when it
			 // lies inside A while the compiler version is in range B, which also sets
			 // CompilerVersionChangeover. A missing or null entry gives false.
			 if (NWLSystemInterface.ProjectVersions.TryGetValue(_nProjectHandle, out value))
			 {
				 if (value == null)
				 {
					 return false;
				 }
				 if (!Common.InVersionsRangeA(value))
				 {
					 return true;
				 }
				 if (Common.CompilerVersionInVersionsRangeB())
				 {
					 NWLSystemInterface.CompilerVersionChangeover = true;
					 return true;
				 }
			 }
			 return false;
		}

		public void SetCriticalWarning(bool bValue)
		{
			NWLSystemInterface.CriticalWarning = bValue;
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
