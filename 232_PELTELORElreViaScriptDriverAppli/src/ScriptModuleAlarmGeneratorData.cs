/*
 * Wraps an alarm extension declaration and its set-alarm entries in objects that the script engine
 * can read. ScriptModuleAlarmGeneratorData builds its list of alarms afresh from the declaration
 * each time it is read. It passes the project number to every ScriptModuleSetAlarm, which needs it
 * to look up message text. Each ScriptModuleSetAlarm turns the fields of the change, compare and
 * range alarm kinds into one flat set of strings, flags and numbers. Fields that a kind lacks, or
 * that are null, come back as empty strings, false or zero.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ApplicationComposerAlarmGenerator;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{   
    /// <summary>
    /// Read-only adapter over one IAlarmExtensionDecl; equality goes by the wrapped declaration,
    /// not by this wrapper.
    /// </summary>
    public class ScriptModuleAlarmGeneratorData : IScriptModuleAlarmGeneratorData
    {
        #region implementation

        /// <summary>
        /// The declaration whose SetAlarms list is exposed; it is never replaced after
        /// construction.
        /// </summary>
        private IAlarmExtensionDecl m_Decl;
        /// <summary>
        /// Project number handed on to every alarm wrapper so each one can resolve its message text
        /// in the right project.
        /// </summary>
        private int m_nProj;

        #endregion

        #region constructors

        public ScriptModuleAlarmGeneratorData(IAlarmExtensionDecl decl, int nProj)
        {
            m_Decl = decl;
            m_nProj = nProj;
        }

        #endregion

        #region IScriptModuleAlarmGeneratorData Members

        public IList<IScriptModuleSetAlarm> set_alarms
        {
            get 
            { 
                // A new ScriptModuleSetAlarm is made for every entry on each read, so two reads
                // give different wrapper instances; compare them with Equals, which matches by
                // underlying alarm.
                return SDH.CreatePythonListOfTpye<IScriptModuleSetAlarm>(
                    Fun.Map<ISetAlarm, ScriptModuleSetAlarm>(alarm => new ScriptModuleSetAlarm(alarm, m_nProj), m_Decl.SetAlarms));
            }
        }

        #endregion

        #region IEquatable<IScriptModuleAlarmGeneratorData> Members

        /// <summary>
        /// Returns false for any other implementation of the interface, including null, because the
        /// is-check fails before the field is touched.
        /// </summary>
        public bool Equals(IScriptModuleAlarmGeneratorData other)
        {
            if (!(other is ScriptModuleAlarmGeneratorData))
                return false;

            return (other as ScriptModuleAlarmGeneratorData).m_Decl.Equals(m_Decl);
        }

        #endregion
    }
    
    /// <summary>
    /// Script view of one ISetAlarm; the getters below test the runtime kind of the alarm in the
    /// order change, compare, range, and fall back to empty values for any other kind.
    /// </summary>
    public class ScriptModuleSetAlarm : IScriptModuleSetAlarm2
    {
        #region implementation

        private ISetAlarm m_Alarm;
        /// <summary>
        /// The -1 initializer is always overwritten by the only constructor.
        /// </summary>
        private int m_nProj = -1;

        #endregion

        #region constructors

        public ScriptModuleSetAlarm(ISetAlarm alarm, int nProj)
        {
            m_Alarm = alarm;
            m_nProj = nProj;
        }

        #endregion

        #region IScriptModuleSetAlarm Members

        public string alarm_id
        {
            get 
            {
                return m_Alarm.AlarmID;
            }
        }

        public string module_call_flags
        {
            get 
            {
                return m_Alarm.ModuleCallFlags.ToString();
            }
        }

        public string message
        {
            get 
            {
                // Message holds a text-list key rather than the text itself, so it is resolved
                // against the stored project number on every read.
                return SDH.GetTextListEntry(m_nProj, m_Alarm.Message);
            }
        }

        public string alarm_class
        {
            get 
            {
                return m_Alarm.Class;
            }
        }

        /// <summary>
        /// This and the next four getters turn a null field into string.Empty, so scripts get an
        /// empty string instead of None.
        /// </summary>
        public string latch_var_1
        {
            get
            {
                if (m_Alarm.LatchVar1 == null)
                    return string.Empty;
                else
                    return m_Alarm.LatchVar1;
            }
        }

        public string latch_var_2
        {
            get
            {
                if (m_Alarm.LatchVar2 == null)
                    return string.Empty;
                else
                    return m_Alarm.LatchVar2;
            }
        }

        public string deactivation
        {
            get
            {
                if (m_Alarm.Deactivation == null)
                    return string.Empty;
                else
                    return m_Alarm.Deactivation;
            }
        }

        public string pending_time
        {
            get
            {
                if (m_Alarm.PendingTime == null)
                    return string.Empty;
                else
                    return m_Alarm.PendingTime;
            }
        }

        public string higher_prio_alarm_id
        {
            get
            {
                if (m_Alarm.HigherPrioAlarmID == null)
                    return string.Empty;
                else
                    return m_Alarm.HigherPrioAlarmID;
            }
        }

        /// <summary>
        /// All three alarm kinds carry their own Expression; the value comes from whichever kind
        /// matches first, with null mapped to empty, and an alarm of no known kind yields empty.
        /// </summary>
        public string expression
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    if ((m_Alarm as ISetAlarmChange).Expression == null)
                        return string.Empty;
                    else
                        return (m_Alarm as ISetAlarmChange).Expression;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    if ((m_Alarm as ISetAlarmCompare).Expression == null)
                        return string.Empty;
                    else
                        return (m_Alarm as ISetAlarmCompare).Expression;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    if ((m_Alarm as ISetAlarmRange).Expression == null)
                        return string.Empty;
                    else
                        return (m_Alarm as ISetAlarmRange).Expression;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Only compare alarms have a comparer; its value is returned as its ToString text, and
        /// change and range alarms give empty.
        /// </summary>
        public string comparer
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    return string.Empty;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    return (m_Alarm as ISetAlarmCompare).Comparer.ToString();
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The meaning of the first limit depends on the kind: for a compare alarm it is
        /// CompareExpression, for a range alarm it is AreaLow, for example a range from "10" to
        /// "20" gives "10" here and "20" in limit_expression_2.
        /// </summary>
        public string limit_expression_1
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    return string.Empty;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    if ((m_Alarm as ISetAlarmCompare).CompareExpression == null)
                        return string.Empty;
                    else
                        return (m_Alarm as ISetAlarmCompare).CompareExpression;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    if ((m_Alarm as ISetAlarmRange).AreaLow == null)
                        return string.Empty;
                    else
                        return (m_Alarm as ISetAlarmRange).AreaLow;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Only range alarms have a second limit (AreaHigh); compare alarms have just one limit, so
        /// they give empty here.
        /// </summary>
        public string limit_expression_2
        {
            get 
            {
               if (m_Alarm is ISetAlarmChange)
                {
                    return string.Empty;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    return string.Empty;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    if ((m_Alarm as ISetAlarmRange).AreaHigh == null)
                        return string.Empty;
                    else
                        return (m_Alarm as ISetAlarmRange).AreaHigh;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Tells whether the lower range border counts as inside the range; false for every kind
        /// but range, so false alone does not mean an exclusive border.
        /// </summary>
        public bool include_limit_1
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    return false;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    return false;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    return (m_Alarm as ISetAlarmRange).LowIncludeBorder;
                }
                return false;
            }
        }

        public bool include_limit_2
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    return false;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    return false;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    return (m_Alarm as ISetAlarmRange).HighIncludeBorder;
                }
                return false;
            }
        }

        /// <summary>
        /// True or false as stored on a range alarm; other kinds always give false.
        /// </summary>
        public bool inside_range
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    return false;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    return false;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    return (m_Alarm as ISetAlarmRange).InsideRange;
                }
                return false;
            }
        }

        /// <summary>
        /// Compare and range alarms each carry a hysteresis; change alarms and unknown kinds give
        /// 0.
        /// </summary>
        public double hysteresis
        {
            get 
            {
                if (m_Alarm is ISetAlarmChange)
                {
                    return 0;
                }
                else if (m_Alarm is ISetAlarmCompare)
                {
                    return (m_Alarm as ISetAlarmCompare).Hysteresis;
                }
                else if (m_Alarm is ISetAlarmRange)
                {
                    return (m_Alarm as ISetAlarmRange).Hysteresis;
                }
                return 0;
            }
        }

        /// <summary>
        /// Only ISetAlarm2 alarms carry the latch variable map, which is handed back as stored;
        /// older alarms get a new empty dictionary on each read.
        /// </summary>
        public IDictionary<int, string> latch_vars
        {
            get 
            {
                if (m_Alarm is ISetAlarm2)
                    return (m_Alarm as ISetAlarm2).LatchVars;
                else
                    return new Dictionary<int, string>();
            }
        }
        #endregion

        #region IEquatable<IScriptModuleSetAlarm> Members

        /// <summary>
        /// Equal only to another ScriptModuleSetAlarm that wraps an equal ISetAlarm; the project
        /// number is not compared.
        /// </summary>
        public bool Equals(IScriptModuleSetAlarm other)
        {
            if (!(other is ScriptModuleSetAlarm))
                return false;

            return (other as ScriptModuleSetAlarm).m_Alarm.Equals(m_Alarm);
        }

        #endregion
    }
}
