/*
 * Splits a device's sorted physical slots or subslots into runs that accept the same module
 * references. A subclass fills physicalSlots and moduleRefs and then calls Init, which buckets the
 * refs into ModuleRefGroup objects by identical allowed, used and fixed slot lists. GetSlotConfig2
 * walks the slots, opening a new SlotConfig2 whenever the allowed groups or the fixed/slot type
 * change, then trims and retypes the last run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class ConnectorDef
	{
		public SlotType slotType;
		internal List<ushort> slots = new List<ushort>();
	}

	internal class SlotConfig2
	{
		public SlotType slotType;
		internal List<ushort> slots = new List<ushort>();
		internal List<ModuleRefGroup> refGroups = new List<ModuleRefGroup>();

		/// <summary>
		/// True only when every own group other than other itself has exactly other's module ID
		/// keys (equal count plus containment); empty refGroups gives true.
		/// </summary>
		internal bool MatchPossibleModules(ModuleRefGroup other)
		{
			foreach (ModuleRefGroup own in this.refGroups)
			{
				if (own != other)
				{
					if ((own.moduleRefs.Count != other.moduleRefs.Count))
					{
						return false;
					}
					foreach (string key in own.moduleRefs.Keys)
					{
						if (!other.moduleRefs.ContainsKey(key))
						{
							return false;
						}
					}


				}
			}

			return true;
		}



		/// <summary>
		/// ModuleRefGroup has no Equals override here, so this checks that both lists hold the same
		/// group objects, in any order.
		/// </summary>
		internal bool MatchAllowedGroups(List<ModuleRefGroup> allowedGroups)
		{
			if (refGroups.Count == allowedGroups.Count)
			{
				foreach (ModuleRefGroup group in refGroups)
				{
					if (!allowedGroups.Contains(group))
					{
						return false;
					}
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unions the module IDs of all groups, a later group's ModuleRef replacing an earlier one
		/// for the same ID, and returns the IDs sorted.
		/// </summary>
		internal List<string> CreateModuleList()
		{
			Dictionary<string, ModuleRef> possibleModules = new Dictionary<string, ModuleRef>();
			foreach (ModuleRefGroup group in this.refGroups)
			{
				foreach (KeyValuePair<string, ModuleRef> modEntry in group.moduleRefs)
				{
					possibleModules[modEntry.Key] = modEntry.Value;
				}
			}
			List<string> possibleModukeIds = new List<string>(possibleModules.Keys);
			possibleModukeIds.Sort();
			return possibleModukeIds;
		}
	}

	internal class SubslotManager : SlotManagerBase
	{
		private GSDML.ModuleItemT moduleItem;
		private GSDML.ISO15745Profile gsd;
		public GSDML.ISO15745Profile Gsd
		{
			get { return gsd; }
		}

		public SubslotManager(GSDML.ModuleItemT moduleItem, GSDML.ISO15745Profile gsd)
		{
			this.moduleItem = moduleItem;
			this.gsd = gsd;
			ValueList<ushort> subslotValueList = ValueList<ushort>.Create(moduleItem.PhysicalSubslots, System.TypeCode.UInt16);
			// Sorted so GetSlotConfig2 walks the subslots in ascending order.
			physicalSlots = new List<ushort>(subslotValueList.GetValues(new Increment<ushort>((input) => ++input)));
			physicalSlots.Sort();

			if (moduleItem.UseableSubmodules != null)
			{
				foreach (GSDML.UseableSubmodulesTSubmoduleItemRef item in moduleItem.UseableSubmodules)
				{
					ModuleRef modRef = new ModuleRef(item);
					moduleRefs.Add(modRef);
				}
			}

			// Runs last, since it only groups the refs already in moduleRefs.
			Init();
		}
	}

	internal class ModuleRefGroup
	{
		internal ValueList<ushort> allowedInSlots;
		internal ValueList<ushort> usedInSlots;
		internal ValueList<ushort> fixedInSlots;
		internal Dictionary<string, ModuleRef> moduleRefs = new Dictionary<string, ModuleRef>();
	}

	internal class SlotManagerBase
	{
		protected List<ushort> physicalSlots;
		public List<ushort> PhysicalSlots
		{
			get { return physicalSlots; }
		}

		protected List<ModuleRef> moduleRefs = new List<ModuleRef>();
		protected List<ModuleRefGroup> groups = new List<ModuleRefGroup>();

		internal SlotManagerBase()
		{
		}

		protected void Init()
		{
			foreach (ModuleRef modRef in this.moduleRefs)
			{
				ModuleRefGroup foundGroup = null;
				foreach (ModuleRefGroup group in this.groups)
				{
					// The first group whose three slot lists all equal the ref's is reused.
					if (modRef.allowedInSlots.IsEqual(group.allowedInSlots) && modRef.usedInSlots.IsEqual(group.usedInSlots) && modRef.fixedInSlots.IsEqual(group.fixedInSlots))
					{
						foundGroup = group;
						break;
					}
				}
				if (foundGroup == null)
				{
					foundGroup = new ModuleRefGroup();
					foundGroup.allowedInSlots = modRef.allowedInSlots;
					foundGroup.usedInSlots = modRef.usedInSlots;
					foundGroup.fixedInSlots = modRef.fixedInSlots;

					this.groups.Add(foundGroup);
				}
				// Keyed by moduleItemTarget, so a later ref with the same target replaces the
				// earlier one.
				foundGroup.moduleRefs[modRef.moduleItemTarget] = modRef;
			}
		}

		public List<SlotConfig2> GetSlotConfig2()
		{
			List<SlotConfig2> slotConfigs = new List<SlotConfig2>();

			if (this.groups.Count > 0)
			{
				SlotConfig2 cfg = null;
				foreach (ushort slot in PhysicalSlots)
				{
					// Cleared when a group of the current run is limited to slots excluding this
					// one; an empty allowedInSlots means allowed everywhere.
					bool bMatch = true;
					ModuleRefGroup fixedGroup = null;
					if (cfg != null)
					{
						foreach (ModuleRefGroup group in cfg.refGroups)
						{
							if (group.fixedInSlots.Contains(slot))
							{
								fixedGroup = group;
							}
							if (!group.allowedInSlots.Empty && !group.allowedInSlots.Contains(slot))
							{
								bMatch = false;
								break;
							}
						}
					}
					List<ModuleRefGroup> allowedGroups = new List<ModuleRefGroup>();
					foreach (ModuleRefGroup group in this.groups)
					{
						if (fixedGroup == null)
						{
							if (group.fixedInSlots.Contains(slot))
							{
								fixedGroup = group;
							}
						}
						if (group.allowedInSlots.Empty || group.allowedInSlots.Contains(slot))
						{
							allowedGroups.Add(group);
						}
					}
					// Example: group A allowed and fixed in slot 0, group B allowed in 1 and 2:
					// slot 0 opens a Fixed run [A], slot 1 fails bMatch and opens a Slot run [B],
					// slot 2 joins it.
					SlotType slotType = fixedGroup != null ? SlotType.Fixed : SlotType.Slot;

					if ((cfg != null) && bMatch && cfg.MatchAllowedGroups(allowedGroups) && (cfg.slotType == slotType))
					{
						cfg.slots.Add(slot);
					}
					else
					{
						cfg = new SlotConfig2();
						cfg.slots.Add(slot);
						cfg.slotType = slotType;
						cfg.refGroups = allowedGroups;
						slotConfigs.Add(cfg);
					}

				}
			}

			if (slotConfigs.Count > 0)
			{
				SlotConfig2 lastCfg = slotConfigs[slotConfigs.Count - 1];
				// Only a trailing run with no allowed groups is dropped.
				if (lastCfg.refGroups.Count == 0)
				{
					slotConfigs.Remove(lastCfg);
				}
			}

			// evaluate ConfigType.Variable (DAP3031-3-0-x)
			if (slotConfigs.Count > 0)
			{
				SlotConfig2 lastCfg = slotConfigs[slotConfigs.Count - 1];
				if (lastCfg.slotType != SlotType.Fixed)
				{
					bool bVar = false;
					List<ushort> lstFoundSlots = new List<ushort>();
					// i > lstFoundSlots.Count means a used slot follows an unused one. Example:
					// run 3,4,5 used in 3,4 becomes Var; used only in 4 stops at i = 1 and stays
					// Slot; no used slot at all also gives Var.
					for (int i = 0; i < lastCfg.slots.Count; ++i)
					{
						ushort slot = lastCfg.slots[i];
						foreach (ModuleRefGroup group in lastCfg.refGroups)
						{
							if (group.usedInSlots.Contains(slot))
							{
								if (i > lstFoundSlots.Count)
								{
									bVar = true;
									break;
								}
								else
								{
									lstFoundSlots.Add(slot);
								}
							}
						}
						if (bVar)
						{
							break;
						}
					}

					if (!bVar)
					{
						lastCfg.slotType = SlotType.Var; 
					}
				}
			}

			bool bHasSlotConfig = false;
			foreach (SlotConfig2 cfg in slotConfigs)
			{
				if (cfg.slotType == SlotType.Slot)
				{
					bHasSlotConfig = true;
				}
			}

			if (slotConfigs.Count > 0 && bHasSlotConfig)
			{
				// A one-slot Var run at the end reverts to Slot when another run is of type Slot.
				SlotConfig2 lastCfg = slotConfigs[slotConfigs.Count - 1];
				if ((lastCfg.slotType == SlotType.Var) && (lastCfg.slots.Count == 1))
				{
					lastCfg.slotType = SlotType.Slot;
				}
			}

			return slotConfigs;
		}
	}
}
