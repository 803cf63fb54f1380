using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    internal class EmbeddedAlarmVisu : IEmbeddedAlarmVisu, ICloneable
    {
        /// <summary>
        /// Builds a new instance so the copy never shares its priority range or filter class list
        /// with the original. The IInstanceAccess references, AppGuid and ModuleInstance are still
        /// shared.
        /// </summary>
        public Object Clone()
        {
            EmbeddedAlarmVisu eav = new EmbeddedAlarmVisu(
                this.Placeholder,
                this.VisuTemplatePath,
                this.AcknowledgeVar,
                this.AcknowledgeVisible,
                this.ShowHistory,
                this.CreateAlarmBanner,
                this.FilterCriteria,
                new PriorityRange(this.PriorityRange.Minimum, this.PriorityRange.Maximum),
                this.FilterAlarmClasses);

            // These two are not constructor arguments, so they must be copied here. Without this
            // the clone would fall back to Guid.Empty and null.
            eav.AppGuid = this.AppGuid;
            eav.ModuleInstance = this.ModuleInstance;

            return eav;
        }

        /// <summary>
        /// The alarmClasses argument must not be null, because the List constructor throws on null.
        /// </summary>
        public EmbeddedAlarmVisu(string stPlaceholder, string stVisuTemplate, IInstanceAccess ackVar, IInstanceAccess ackVisibleVar,
            IInstanceAccess showHistoryVar, bool bCreateAlarmBanner,
            EFilterCriteria filterCriteria, IPriorityRange prioRange,
            IList<string> alarmClasses)
        {
            m_placeholder = stPlaceholder;
            m_visuTemplatePath = stVisuTemplate;
            m_acknowledgeVar = ackVar;
            m_acknowledgeVisible = ackVisibleVar;
            m_showHistory = showHistoryVar;
            m_createAlarmBanner = bCreateAlarmBanner;
            m_filterCriteria = filterCriteria;
            m_priorityRange = prioRange;
            // The list is copied, so later changes to the caller's list do not affect this visu,
            // and changes here do not leak back.
            m_filterAlarmClasses = new List<string>(alarmClasses);
            // AppGuid and ModuleInstance start unassigned and must be set by the caller after
            // construction.
            m_appGuid = Guid.Empty;
            m_moduleInstance = null;
        }

        public string Placeholder { get { return m_placeholder; } }

        public string VisuTemplatePath { get { return m_visuTemplatePath; } }

        public IInstanceAccess AcknowledgeVar { get { return m_acknowledgeVar; } }

        public IInstanceAccess AcknowledgeVisible { get { return m_acknowledgeVisible; } }

        public IInstanceAccess ShowHistory { get { return m_showHistory; } }

        public bool CreateAlarmBanner { get { return m_createAlarmBanner; } }

        public EFilterCriteria FilterCriteria { get { return m_filterCriteria; } }

        public IPriorityRange PriorityRange { get { return m_priorityRange; } }

        public IList<string> FilterAlarmClasses { get { return m_filterAlarmClasses; } }

        public Guid AppGuid { get { return m_appGuid; } set { m_appGuid = value; } }

        public IModuleInstance ModuleInstance { get { return m_moduleInstance; } set { m_moduleInstance = value; } }

        string m_placeholder;
        string m_visuTemplatePath;
        IInstanceAccess m_acknowledgeVar;
        IInstanceAccess m_acknowledgeVisible;
        IInstanceAccess m_showHistory;
        bool m_createAlarmBanner;
        EFilterCriteria m_filterCriteria;
        IPriorityRange m_priorityRange;
        IList<string> m_filterAlarmClasses;
        Guid m_appGuid;
        IModuleInstance m_moduleInstance;
    }

    /// <summary>
    /// Priorities are clamped to 0..255, but only when read through PriorityRange or
    /// IPriorityRange. Range&lt;int&gt; members such as IsValid, ContainsValue and ToString still
    /// see the raw values. For example, (-10, 300) reports 0 and 255, yet ToString gives
    /// "[-10..300]".
    /// </summary>
    internal class PriorityRange : Range<int>, IPriorityRange
    {
        /// <summary>
        /// Hides the base property instead of overriding it. A Minimum above 255 is not clamped, so
        /// (300, 400) reads as Minimum 300 and Maximum 255.
        /// </summary>
        public int Minimum
        {
            get
            {
                if (base.Minimum < 0)
                    return 0;

                return base.Minimum;
            }
        }

        /// <summary>
        /// Only the upper end is clamped. A negative Maximum is returned unchanged.
        /// </summary>
        public int Maximum
        {
            get
            {
                if (base.Maximum > 255)
                    return 255;

                return base.Maximum;
            }
        }

        /// <summary>
        /// No ordering check is made, so Minimum may exceed Maximum. IsValid reports this on the
        /// raw values.
        /// </summary>
        public PriorityRange(int iMin, int iMax)
        {
            base.Minimum = iMin;
            base.Maximum = iMax;
        }
    }

    /// <summary>
    /// Class to present a range of an <see cref="IComparable"/>, e.g. a numeric range of x between 17 and 42.
    /// </summary>
    /// <typeparam name="T"><see cref="System.DateTime"/>, <see cref="System.String"/>, <see cref="System.Int32"/>, ...</typeparam>
    internal abstract class Range<T> where T : IComparable<T>
    {
        #region Properties

        /// <summary>
        /// lower boundary of a range
        /// </summary>
        public T Minimum { get; protected set; }

        /// <summary>
        /// upper boundary of a range
        /// </summary>
        public T Maximum { get; protected set; }

        #endregion

        /// <summary>
        /// Short info about the values of the range, e.g. for debugging purpose.
        /// </summary>
        /// <returns>Something like "[<i>Minimum</i>..<i>Maximum</i>]"</returns>
        public override string ToString()
        {
            return string.Format("[{0}..{1}]", Minimum, Maximum);
        }

        /// <summary>
        /// Check if the range is valid, means that e.g. lower boundary is not greater than upper boundary
        /// </summary>
        /// <returns>if true then it's a valid range, otherwise it's a invalid range (who know'd?)</returns>
        public bool IsValid()
        {
            // Equal bounds count as valid, since a range of a single value is allowed.
            return Minimum.CompareTo(Maximum) <= 0;
        }

        /// <summary>
        /// Checks if value is inside the defined range.
        /// </summary>
        /// <param name="value">the value you are looking for</param>
        /// <returns>true if <c>value</c> is inside range, otherwise false</returns>
        public bool ContainsValue(T value)
        {
            return (Minimum.CompareTo(value) <= 0) && (value.CompareTo(Maximum) <= 0);
        }

        /// <summary>
        /// Determines if this instance is inside the given range.
        /// </summary>
        /// <param name="range">Range to check against</param>
        /// <returns>Is true when this is completely inside range</returns>
        public bool IsInsideRange(Range<T> range)
        {
            // Returns false if either range is invalid, even when the bounds would otherwise
            // compare as inside.
            return (IsValid() && range.IsValid() && range.ContainsValue(Minimum) && range.ContainsValue(Maximum));
        }

        /// <summary>
        /// Determines if this instance contains all values of the given range
        /// </summary>
        /// <param name="range">Range to check against</param>
        /// <returns>Is true when range is parts of this instance</returns>
        public bool ContainsRange(Range<T> range)
        {
            return (IsValid() && range.IsValid() && ContainsValue(range.Minimum) && ContainsValue(range.Maximum));
        }
    }
}
