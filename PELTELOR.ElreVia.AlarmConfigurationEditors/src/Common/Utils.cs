// Written for this build: part of 116's own code that was not shipped: the helpers its editors, commands and compare share.
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    internal static class Utils
    {
        /// <summary>The picture of that name (manifest resource PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.&lt;name&gt;.ico); null when the part has none.</summary>
        internal static Icon GetIcon(string stName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), Properties.Resources.Prefix + stName + ".ico");
        }

        internal static Guid GetTypeGuid(Type type)
        {
            TypeGuidAttribute attribute = TypeGuidAttribute.FromType(type);
            return attribute == null ? Guid.Empty : attribute.Guid;
        }

        /// <summary>
        /// The first of the operators in the text: <paramref name="nFirst"/> is where it begins, <paramref name="nSecond"/>
        /// where it ends. Of operators found at the same place the longest counts. False when none is in the text.
        /// </summary>
        internal static bool FindOperator(string stText, out int nFirst, out int nSecond, string[] operators)
        {
            nFirst = nSecond = -1;
            if (string.IsNullOrEmpty(stText) || operators == null)
                return false;
            foreach (string stOperator in operators)
            {
                int nIndex = stText.IndexOf(stOperator, StringComparison.Ordinal);
                if (nIndex < 0)
                    continue;
                if (nFirst < 0 || nIndex < nFirst || (nIndex == nFirst && nIndex + stOperator.Length > nSecond))
                {
                    nFirst = nIndex;
                    nSecond = nIndex + stOperator.Length;
                }
            }
            return nFirst >= 0;
        }

        /// <summary>The columns of the alarm group's table for an alarm with the alarm's numbers of messages and latch variables.</summary>
        internal static IAlarmColumnLookup2 GetAlarmColumnLookup(IAlarm alarm)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            return alarm3 == null ? new AlarmTableColumns(1, 2) : new AlarmTableColumns(alarm3.CountMessages, alarm3.CountLatchVariables);
        }

        /// <summary>The columns of the table of the alarm group editor in front (without one: one message, two latch variables).</summary>
        internal static IAlarmColumnLookup2 AlarmColumnLookup
        {
            get
            {
                AlarmGroupObjectEditorController controller = GetAlarmGroupObjectEditorController();
                return controller == null ? new AlarmTableColumns(1, 2) : new AlarmTableColumns(controller.CountMessages, controller.CountLatchVariables);
            }
        }

        /// <summary>The controller of the alarm group editor in front; null when the editor in front is none.</summary>
        internal static AlarmGroupObjectEditorController GetAlarmGroupObjectEditorController()
        {
            if (APEnvironment.Engine.Frame == null)
                return null;
            AlarmGroupObjectEditorView view = APEnvironment.Engine.Frame.EditorViewInFront as AlarmGroupObjectEditorView;
            return view == null ? null : view.GetController();
        }

        /// <summary>The text list id of message <paramref name="nWhichMessage"/> (from 2) of the alarm of that id.</summary>
        internal static string GetAdditionalTextID(string stAlarmID, int nWhichMessage)
        {
            return string.Format("{0}_{1}", stAlarmID, nWhichMessage);
        }

        internal static string GetAdditionalTextID(IAlarm alarm, int nWhichMessage)
        {
            return GetAdditionalTextID(alarm.ID, nWhichMessage);
        }

        /// <summary>An alarm id is also a text list id and a cell of the import file: not empty, no blanks around it, no control characters and no ';'.</summary>
        internal static bool IsValidAlarmID(string stID)
        {
            if (string.IsNullOrEmpty(stID) || stID.Trim() != stID)
                return false;
            foreach (char c in stID)
                if (char.IsControl(c) || c == ';')
                    return false;
            return true;
        }

        internal static string GetAlarmStateName(AlarmState state)
        {
            return Strings.GetString("AlarmState_" + state) ?? state.ToString();
        }

        internal static string GetAlarmStateTransitionName(AlarmStateTransition transition)
        {
            return Strings.GetString("AlarmStateTransition_" + transition) ?? transition.ToString();
        }

        /// <summary>Pixels (as the display options store the font size) to points, at 96 pixels per inch.</summary>
        internal static float FontSizePx2Pt(float fSizePx)
        {
            float fPoints = fSizePx * 72f / 96f;
            return fPoints > 0 ? fPoints : 8.25f;
        }
    }
}
