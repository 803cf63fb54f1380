/*
 * Holds the data of one alarm: an abstract base with identity, class, messages, latch variables,
 * deactivation, pending time and a higher-priority link, plus four kinds that add trigger data
 * (comparison, range, change and event). Each kind's Clone rebuilds the object through its own
 * constructor. The base constructor copies the message and latch dictionaries, so a clone's latch
 * entries can be rewritten without touching the source. The provider clones a declared alarm and
 * then overwrites its IDs, Guids, deactivation, latch variables and expressions through the
 * setters.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	/// <summary>
	/// Base for every alarm kind; each subclass implements Clone so the copy also carries its own
	/// trigger fields.
	/// </summary>
	public abstract class SetAlarm : ISetAlarm2, ICloneable
	{
		private Guid m_gdApp;
		private Guid m_gdInst;
		private EModuleAlarmCallFlags m_CallFlags;
		private string m_stAlarmID;
		private string m_stClass;
		private int m_nProjModule;
		/// <summary>
		/// Messages are keyed by number, and key 1 is the entry that Message returns.
		/// </summary>
		private IDictionary<int, ITextRef> m_messagesDict;
		private string m_Deactivation;
		private string m_PendingTime;
		private string m_stHighPrioAlarmID;
		/// <summary>
		/// Keys 1 and 2 back LatchVar1 and LatchVar2; any other key can be reached only through
		/// LatchVars.
		/// </summary>
		private Dictionary<int, string> m_latchVars; 
		
		public abstract object Clone();

		/// <summary>
		/// Both dictionaries are copied into new Dictionary instances, so later changes to the
		/// caller's dictionaries are not seen here. Passing null for either one throws
		/// ArgumentNullException. nProjClass is stored as the module project handle.
		/// </summary>
		public SetAlarm(Guid gdApp, Guid gdInst, EModuleAlarmCallFlags callFlags, 
			string stAlarmID, string stClass, int nProjClass, 
            IDictionary<int, ITextRef> messagesDict, IDictionary<int,string> latchVars, string deactivation, 
			string PendingTime, string stHighPrioAlarmID)
		{
			m_gdApp = gdApp;
			m_gdInst = gdInst;
			m_CallFlags = callFlags;
			m_stAlarmID = stAlarmID;
            // The copy is shallow: the ITextRef values are shared with the source dictionary.
            m_messagesDict = new Dictionary<int, ITextRef>(messagesDict);
			m_stClass = stClass;
			m_nProjModule = nProjClass;
			m_Deactivation = deactivation;
			m_PendingTime = PendingTime;
			m_stHighPrioAlarmID = stHighPrioAlarmID;
			m_latchVars = new Dictionary<int, string>(latchVars);
		}

		public string AlarmID
		{
			get { return m_stAlarmID; }
			set { m_stAlarmID = value; }
		}

		public string Class
		{
			get { return m_stClass; }
		}

		public int ModuleProjectHandle
		{
			get { return m_nProjModule; }
		}

		public ITextRef Message
		{
			get 
            {
                ITextRef ret;
                // Yields null when there is no key 1, for example when only key 2 was supplied.
                if (m_messagesDict.TryGetValue(1, out ret))
                    return ret;
                return null;
            }
		}

        /// <summary>
        /// Returns the live internal dictionary; Clone hands it to the constructor, which copies
        /// it.
        /// </summary>
        public IDictionary<int,ITextRef> Messages
        {
            get
            {
                return m_messagesDict;
            }
        }

		public string LatchVar1
		{
			get 
			{
                string ret;
                if (m_latchVars.TryGetValue(1, out ret))
                    return ret;
                return null;
			}
			set 
			{
				// The indexer adds or overwrites key 1; assigning null stores a null entry, so the
				// getter returns null while LatchVars still contains key 1.
				m_latchVars[1] = value; 
			}
		}
		public string LatchVar2
		{
			get 
			{
                string ret;
                if (m_latchVars.TryGetValue(2, out ret))
                    return ret;
                return null;
			}
			set 
			{
                m_latchVars[2] = value; 
			}
		}
		public string Deactivation
		{
			get { return m_Deactivation; }
			set { m_Deactivation = value; }
		}
		public string PendingTime
		{
			get { return m_PendingTime; }
		}
		public string HigherPrioAlarmID
		{
			get { return m_stHighPrioAlarmID; }
			set { m_stHighPrioAlarmID = value; }
		}
		public Guid AppGuid 
		{
			get { return m_gdApp; }
			set { m_gdApp = value; }

		}
		public Guid ModuleInstanceGuid
		{
			get { return m_gdInst; }
			set { m_gdInst = value; }
		}
		
		public EModuleAlarmCallFlags ModuleCallFlags
		{
			get { return m_CallFlags; }
		}

		/// <summary>
		/// The live dictionary; writing through it changes this alarm directly.
		/// </summary>
		public IDictionary<int, string> LatchVars 
		{
			get { return m_latchVars; }
		}
	}

	/// <summary>
	/// Adds an expression, an operator, a comparison expression and a hysteresis value; of these
	/// only the two expression strings can be reassigned.
	/// </summary>
	public class SetAlarmCompare : SetAlarm, ISetAlarmCompare
	{
		private string m_stExpression;
		private Operator m_Comparer;
		private string m_stCompareExpression;
		private double m_Hysteresis;
		public SetAlarmCompare(Guid gdApp, Guid gdInst, EModuleAlarmCallFlags callFlags, 
			string stAlarmID, string stClass, int nProjClass, 
            IDictionary<int, ITextRef> messagesDict, 
			IDictionary<int,string> latchVars, string deactivation, 
			string pendingTime, string stHighPrioAlarmID, 
			string stExpr, Operator comp, string stCompExpr, double hyst)
			: base(gdApp, gdInst, callFlags, stAlarmID, stClass, nProjClass, messagesDict, latchVars, deactivation, pendingTime, stHighPrioAlarmID)
		{
			m_stExpression = stExpr;
			m_Comparer = comp;
			m_stCompareExpression = stCompExpr;
			m_Hysteresis = hyst;
		}

		public string Expression
		{
			get { return m_stExpression; }
			set { m_stExpression = value; }
		}
		public Operator Comparer
		{
			get { return m_Comparer; }
		}
		public string CompareExpression
		{
			get { return m_stCompareExpression; }
			set { m_stCompareExpression = value; }
		}
		public double Hysteresis
		{
			get { return m_Hysteresis; }
		}

		/// <summary>
		/// Clone reads the current property values, so anything already rewritten through the
		/// setters is copied in its rewritten form.
		/// </summary>
		public override object Clone()
		{
			return new SetAlarmCompare(this.AppGuid, this.ModuleInstanceGuid, this.ModuleCallFlags,
				this.AlarmID, this.Class, this.ModuleProjectHandle,
				this.Messages, this.LatchVars, 
				this.Deactivation, this.PendingTime, this.HigherPrioAlarmID,
				this.Expression, this.Comparer, this.CompareExpression, this.Hysteresis);
		}
	}
	
	/// <summary>
	/// Adds an expression, an inside flag, and a low and a high bound stored as strings, each with
	/// its own include-border flag.
	/// </summary>
	public class SetAlarmRange : SetAlarm, ISetAlarmRange
	{
		private string m_stExpression;
		private bool m_bInside;
		private string m_stAreaLow;
		private bool m_bIncludeLow;
		private string m_stAreaHigh;
		private bool m_bIncludeHigh;
		private double m_Hysteresis;

		public SetAlarmRange(Guid gdApp, Guid gdInst, EModuleAlarmCallFlags callFlags, 
			string stAlarmID, string stClass, int nProjClass, 
			IDictionary<int, ITextRef> messagesDict, IDictionary<int,string> latchVars, 
            string deactivation, string pendingTime, string stHighPrioAlarmID, 
			string stExpr, bool bInside, string stLow, bool bInclLow, string stHigh, bool bInclHigh, double hyst)
			: base(gdApp, gdInst, callFlags, stAlarmID, stClass, nProjClass, messagesDict, latchVars, deactivation, pendingTime, stHighPrioAlarmID)
		{
			m_stExpression = stExpr;
			m_bInside =bInside;
			m_stAreaLow = stLow;
			m_bIncludeLow =bInclLow;
			m_stAreaHigh= stHigh;
			m_bIncludeHigh =bInclHigh;
			m_Hysteresis =hyst;
		}
		public string Expression
		{
			get { return m_stExpression; }
			set { m_stExpression = value; }
		}

		public bool InsideRange
		{
			get { return m_bInside; }
		}

		public string AreaLow
		{
			get { return m_stAreaLow; }
			set { m_stAreaLow = value; }
		}

		public bool LowIncludeBorder
		{
			get { return m_bIncludeLow; }
		}
		public string AreaHigh
		{
			get { return m_stAreaHigh; }
			set { m_stAreaHigh = value; }
		}
		public bool HighIncludeBorder
		{
			get { return m_bIncludeHigh; }
		}
		public double Hysteresis
		{
			get { return m_Hysteresis; }
		}

		/// <summary>
		/// Same as the other kinds: the current values are read back through the properties, and
		/// the base constructor copies the dictionaries.
		/// </summary>
		public override object Clone()
		{
			return new SetAlarmRange(this.AppGuid, this.ModuleInstanceGuid, this.ModuleCallFlags,
				this.AlarmID, this.Class, this.ModuleProjectHandle,
				this.Messages, this.LatchVars, 
				this.Deactivation, this.PendingTime, this.HigherPrioAlarmID,
				this.Expression, this.InsideRange, this.AreaLow, this.LowIncludeBorder, this.AreaHigh, this.HighIncludeBorder, this.Hysteresis);
		}
	}

	/// <summary>
	/// Adds only a single expression string on top of the base data.
	/// </summary>
	public class SetAlarmChange : SetAlarm, ISetAlarmChange
	{
		private string m_stExpression;
		
		public SetAlarmChange(Guid gdApp, Guid gdInst, EModuleAlarmCallFlags callFlags, 
			string stAlarmID, string stClass, int nProjClass, 
            IDictionary<int, ITextRef> messagesDict, IDictionary<int,string> latchVars, 
            string deactivation, string pendingTime, string stHighPrioAlarmID, 
			string stExpr)
			: base(gdApp, gdInst, callFlags, stAlarmID, stClass, nProjClass, messagesDict, latchVars, deactivation, pendingTime, stHighPrioAlarmID)
		{
			m_stExpression = stExpr;
		}
		public string Expression
		{
			get { return m_stExpression; }
			set { m_stExpression = value; }
		}

		public override object Clone()
		{
			return new SetAlarmChange(this.AppGuid, this.ModuleInstanceGuid, this.ModuleCallFlags,
				this.AlarmID, this.Class, this.ModuleProjectHandle,
				this.Messages, this.LatchVars, 
				this.Deactivation, this.PendingTime, this.HigherPrioAlarmID,
				this.Expression);
		}
	}

	/// <summary>
	/// Adds a target string instead of an expression.
	/// </summary>
	public class SetAlarmEvent : SetAlarm, ISetAlarmEvent
	{
		private string m_stTarget;

		public SetAlarmEvent(Guid gdApp, Guid gdInst, EModuleAlarmCallFlags callFlags,
			string stAlarmID, string stClass, int nProjClass,
            IDictionary<int, ITextRef> messagesDict, IDictionary<int,string> latchVars, 
            string deactivation, string pendingTime, string stHighPrioAlarmID,
			string stTarget)
			: base(gdApp, gdInst, callFlags, stAlarmID, stClass, nProjClass, messagesDict, latchVars, deactivation, pendingTime, stHighPrioAlarmID)
		{
			m_stTarget = stTarget;
		}

		public string Target
		{
			get { return m_stTarget; }
			set { m_stTarget = value; }
		}

		public override object Clone()
		{
			return new SetAlarmEvent(this.AppGuid, this.ModuleInstanceGuid, this.ModuleCallFlags,
				this.AlarmID, this.Class, this.ModuleProjectHandle,
				this.Messages, this.LatchVars,
				this.Deactivation, this.PendingTime, this.HigherPrioAlarmID,
				this.Target);
		}
	}
}
