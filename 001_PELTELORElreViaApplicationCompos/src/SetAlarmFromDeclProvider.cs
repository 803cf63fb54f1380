/*
 * Turns alarm declarations on module instances into generated alarm entries and checks their
 * higher-priority links. Both the check and the collection walk each top-level instance and its
 * owned children, reading each instance's declaration, and FindParentAlarm resolves a
 * higher-priority ID by climbing the Parent chain. GetAlarmID gives each alarm path a sequential
 * number per application and keeps it in this provider, so the numbers depend on call order and
 * hold only within one provider instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	/// <summary>
	/// This class reads the set-alarm entries from the alarm declarations of the module instances
	/// </summary>
	public class SetAlarmFromDeclProvider : ISetAlarmProvider
	{
		/// <summary>
		/// Per application Guid, maps an upper-cased alarm path to its number; only GetAlarmID
		/// fills it and nothing clears it.
		/// </summary>
		private readonly IDictionary<Guid, IDictionary<string, int>> m_AlarmIDNumbers;

		public SetAlarmFromDeclProvider()
		{
			m_AlarmIDNumbers = new Dictionary<Guid, IDictionary<string,int>> ();
		}

		public bool CheckSetAlarms(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
		{
			// Uses &= rather than && so every top-level instance is still checked and logged after
			// one fails; an empty sequence yields true.
			bool bRet = true;
			foreach(IModuleInstance mi in toplevel)
				bRet &= CheckSetAlarmOfInstance(args, mi);
			return bRet;
		}

		private bool CheckSetAlarmOfInstance(IGeneratorArgs args, IModuleInstance mi)
		{
			bool bRet = true;

			// collect all modules recursively
			IList<IModuleInstance> listChildren = new List<IModuleInstance> ( Fun.Tuple(mi));
			// Taking from the front and appending children at the back visits instances
			// breadth-first; connections whose ownership is not OWN are not followed.
			while(listChildren.Count > 0)
			{
				IModuleInstance miCur = listChildren[0];
				listChildren.RemoveAt(0);

				IAlarmExtensionDecl dataDecl = DH.GetALGDecl(args.ProjectHandle, miCur);
				if(dataDecl != null)
				{
					foreach(ISetAlarm alarm in dataDecl.SetAlarms)
					{
						if(!string.IsNullOrEmpty(alarm.HigherPrioAlarmID)
							&& FindParentAlarm(args.ProjectHandle, miCur, alarm.HigherPrioAlarmID) == null)
						{
							bRet = false;
							// The log position carries the top-level instance mi, while the
							// message names the inner instance miCur.
							args.Logger.Log(ELogSeverity.Error,	new LPos(args.ProjectHandle, mi.InstanceGuid), 
								string.Format(Strings.Chk_Err_CannotFindParentAlarm_3,
								alarm.HigherPrioAlarmID, alarm.AlarmID, miCur.InstanceName));
						}
					}
				}
				foreach(ISlotInstance si in miCur.Slots)
				{
						foreach(IModuleConnection connChild in si.Modules)
						{
							if(connChild.Ownership == ESlotOwnership.OWN)
							{
								listChildren.Add( connChild.Target);
							}
						}
					}
				}
			return bRet;
		}

		/// <summary>
		/// Searches the starting instance first, then each Parent, and returns the instance and
		/// alarm for the first ID that matches stParent, or null. The home check runs after an
		/// instance has been searched, so the first ancestor with a different top-level home is
		/// still searched before the loop stops.
		/// </summary>
		private Tuple<IModuleInstance, ISetAlarm> FindParentAlarm(int nProj, IModuleInstance mi, string stParent)
		{
			IModuleInstance miCur = mi;

			IModuleInstanceObject moi = GH.Resolve<IModuleInstanceObject>(nProj, ACH.GetTLInstance(mi).InstanceGuid);
			Guid gdToplevel = ACH.MH.GetToplevelHome(moi);

			while(miCur != null)
			{
				IAlarmExtensionDecl dataDecl = DH.GetALGDecl(nProj, miCur);
				if(dataDecl != null)
				{
					foreach (ISetAlarm alarm in dataDecl.SetAlarms)
					{
						if(GH.StrEqIC (alarm.AlarmID, stParent))
							return new Tuple<IModuleInstance,ISetAlarm>(miCur, alarm);
					}
				}
				moi = GH.Resolve<IModuleInstanceObject>(nProj, ACH.GetTLInstance(miCur).InstanceGuid);
				Guid gdTopLvl = ACH.MH.GetToplevelHome(moi);
				if(!gdToplevel.Equals(gdTopLvl))
					break;

				miCur = miCur.Parent;
			}
			return null;
		}

		public IEnumerable<ISetAlarm> GetSetAlarms(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
		{
			List<ISetAlarm> listRet = new List<ISetAlarm> ();

			// Caches the library result per top-level home, so top-level instances that share a
			// home query it only once; that result decides whether event alarms are generated.
			IDictionary<Guid, bool> toplevelsContainAlarmingLib = new Dictionary<Guid, bool>();
			foreach(IModuleInstance mi in toplevel)
			{
				IModuleInstanceObject moi = GH.Resolve<IModuleInstanceObject>(args.ProjectHandle, mi.InstanceGuid);
				Guid gdToplevel = ACH.MH.GetToplevelHome(moi);
				if(!toplevelsContainAlarmingLib.ContainsKey(gdToplevel))
					toplevelsContainAlarmingLib.Add(gdToplevel, LibH.AlarmingLibContainsIACAlarmExtender2(gdToplevel));

				listRet.AddRange(CollectSetAlarmsAndSetIDs(args, gdToplevel, mi, toplevelsContainAlarmingLib[gdToplevel]));
			}
			return listRet;
		}

		public IEnumerable<ISetAlarm> CollectSetAlarmsAndSetIDs(IGeneratorArgs args, Guid gdApp, IModuleInstance mi, bool bCreateEventAlarms)
		{
			IList<ISetAlarm> listRet = new List<ISetAlarm> ();

			// collect all modules recursively

			IList<IModuleInstance> listChildren = new List<IModuleInstance> ( Fun.Tuple(mi));
			while(listChildren.Count > 0)
			{
				IModuleInstance miCur = listChildren[0];
				listChildren.RemoveAt(0);

				
				IAlarmExtensionDecl dataDecl = DH.GetALGDecl(args.ProjectHandle, miCur);
				if(dataDecl != null)
				{
					foreach (ISetAlarm alarmDecl in dataDecl.SetAlarms)
					{
						if(!bCreateEventAlarms)
						{
							if(alarmDecl is ISetAlarmEvent)
								continue;
						}

						// The link is looked up from the declaration; an empty ID, or a parent
						// that cannot be found, leaves it null.
						Tuple<IModuleInstance, ISetAlarm> highPrioParentAlarm = !string.IsNullOrEmpty(alarmDecl.HigherPrioAlarmID) ? FindParentAlarm(args.ProjectHandle, miCur, alarmDecl.HigherPrioAlarmID) : null;

						// For SetAlarm kinds the constructor copies the latch dictionary, so
						// rewriting set2.LatchVars below leaves the declaration unchanged.
						ISetAlarm set = (ISetAlarm)((ICloneable)alarmDecl).Clone();

						set.AppGuid = gdApp;
						set.ModuleInstanceGuid = miCur.InstanceGuid;
						// alarmDecl is passed because set.AlarmID becomes a decimal string such as
						// "3". Numbering the parent here can give it a number before its own
						// instance is visited, and that later visit reuses the same number.
						set.AlarmID = GetAlarmID(miCur, gdApp, alarmDecl).ToString ();
						set.HigherPrioAlarmID = highPrioParentAlarm != null ? GetAlarmID(highPrioParentAlarm.Item1, gdApp, highPrioParentAlarm.Item2).ToString () : null;
						set.Deactivation = EH.AddInstancePath(alarmDecl.Deactivation, miCur);

						ISetAlarm2 set2 = set as ISetAlarm2;
						ISetAlarm2 dataSetAlarm2 = alarmDecl as ISetAlarm2;
						// When both objects expose the latch dictionary, every key is carried
						// over; otherwise only LatchVar1 and LatchVar2 are.
						if(set2 != null && dataSetAlarm2 != null)
						{
							foreach(var latch in dataSetAlarm2.LatchVars)
							{
								set2.LatchVars[latch.Key] = EH.AddInstancePath(latch.Value, miCur);
							}
						}
						else
						{
							set.LatchVar1 = EH.AddInstancePath(alarmDecl.LatchVar1, miCur);
							set.LatchVar2 = EH.AddInstancePath(alarmDecl.LatchVar2, miCur);
						}

						PrepareExpressionsWithInstancePaths(args.ProjectHandle, set, miCur);

						listRet.Add(set);
					}
				}

				foreach(ISlotInstance si in miCur.Slots)
				{
					foreach(IModuleConnection connChild in si.Modules)
					{
						if(connChild.Ownership == ESlotOwnership.OWN)
						{
							listChildren.Add( connChild.Target);
						}
					}
				}
			}
			return listRet;
		}

		public int GetAlarmID(IModuleInstance mi, Guid gdApp, ISetAlarm alarm)
		{
			// Example: alarm "temp" on instance "Pump1", whose parent "Plant" has no parent, gives
			// TEMP, PUMP1, PLANT, which goes through Fun.Reversed and DPath to form the key.
			IList<string> listStrings = new List<string>(Fun.Tuple(alarm.AlarmID.ToUpperInvariant ()));
			IModuleInstance miCur = mi;
			while(miCur != null)
			{
				listStrings.Add(miCur.InstanceName.ToUpperInvariant());
				miCur = miCur.Parent;
			}
			string alarmPath = new DPath(Fun.Reversed(listStrings)).ToString("_");

			IDictionary<string, int> dictNamesForApp;
			if(!m_AlarmIDNumbers.TryGetValue(gdApp, out dictNamesForApp))
			{
				dictNamesForApp = new Dictionary<string, int>();
				m_AlarmIDNumbers[gdApp] = dictNamesForApp;
			}

			// A new path gets the current count, so an application's first path is 0 and the next
			// is 1; a repeated path, matched regardless of case, keeps its number.
			if(!dictNamesForApp.ContainsKey(alarmPath))
				dictNamesForApp[alarmPath] = dictNamesForApp.Count;

			return dictNamesForApp[alarmPath];
		}

		/// <summary>
		/// Only compare, range and change alarms are handled. Each expression is replaced only when
		/// EH.PrepareAlarmInstanceExpression returns true; otherwise it stays as it was and stErr
		/// is not used.
		/// </summary>
		public static void PrepareExpressionsWithInstancePaths(int nProj, ISetAlarm alarm, IModuleInstance mi)
		{
			string stErr = null;
			string stExpr = null;

			ISetAlarmCompare alarmCompare = alarm as ISetAlarmCompare;
			ISetAlarmRange alarmRange = alarm as ISetAlarmRange;
			ISetAlarmChange alarmChange = alarm as ISetAlarmChange;

			if(alarmCompare != null)
			{
				if(EH.PrepareAlarmInstanceExpression(nProj, alarmCompare.Expression, mi, out stExpr, out stErr))
                    alarmCompare.Expression = stExpr;
				if(EH.PrepareAlarmInstanceExpression(nProj, alarmCompare.CompareExpression, mi, out stExpr, out stErr))
                    alarmCompare.CompareExpression = stExpr;
			}
			else if(alarmRange != null)
			{
				if(EH.PrepareAlarmInstanceExpression(nProj, alarmRange.Expression, mi, out stExpr, out stErr))
                    alarmRange.Expression = stExpr;
				if(EH.PrepareAlarmInstanceExpression(nProj, alarmRange.AreaLow, mi, out stExpr, out stErr))
                    alarmRange.AreaLow = stExpr;
				if(EH.PrepareAlarmInstanceExpression(nProj, alarmRange.AreaHigh, mi, out stExpr, out stErr))
                    alarmRange.AreaHigh = stExpr;
			}
			else if(alarmChange != null)
			{
				if(EH.PrepareAlarmInstanceExpression(nProj, alarmChange.Expression, mi, out stExpr, out stErr))
                    alarmChange.Expression = stExpr;
			}
		}		
	}
}
