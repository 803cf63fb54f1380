/*
 * Builds the comparison tree for an alarm group. Under an invisible root come title nodes for the
 * text list, the archiving storage and the group deactivation, followed by one node that holds a
 * subtree per alarm. Each alarm subtree shows its ID, observation type, deactivation, alarm class,
 * additional message IDs, minimum pending time, latch variables and higher-priority alarm.
 * Editable leaves are tagged with a ConfigurationEntry and an assignment description carrying the
 * alarm's index. The base class calls GetTree once per side, and its accept logic works on the
 * nodes built here.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
	/// <summary>
	/// ContentProvider für die Alarmgruppen
	/// </summary>
	internal sealed class AlarmGroupDiffContentProvider : AbstractDiffContentProvider
	{
		#region Konstruktoren
		/// <summary>
		/// Erzeugt einen neuen Diff-ContentProvider und initialisiert die Member-Variablen.
		/// </summary>
		/// <param name="nLeftProjectHandle">
		/// Das Projekthandle des "linken" Projektes
		/// </param>
		/// <param name="leftObjectGuid">
		/// Die Guid des Objektes aus dem "linken" Projekt, welches verglichen werden soll.
		/// </param>
		/// <param name="nRightProjectHandle">
		/// Das Projekthandle des "rechten" Projektes
		/// </param>
		/// <param name="rightObjectGuid">
		/// Die Guid des Objektes aus dem "rechten" Projekt, das verglichen werden soll.
		/// </param>
		internal AlarmGroupDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
			: base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
		{
		}
		#endregion

		/// <summary>
		/// Called once for the left project and once for the right, producing structurally parallel
		/// trees for the viewer to match.
		/// </summary>
		protected override PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
		{
			ImagePool.IImagePoolSearcher searcher = APEnvironment.CreateImagePoolSearcher();
			searcher.Initialize(projectHandle, objectGuid, true);
			// The searcher goes into a static property of the alarm tree table model, so each call
			// replaces the one set for the other project. After the right tree is built, it
			// belongs to the right project.
			AlarmGroup.TableModels.AlarmTreeTableModel.ImagePoolSearcher = searcher;
			// The cast throws InvalidCastException if the object read is not an alarm group.
			AlarmConfigurationObjects.IAlarmGroupObject alarmGroup = (AlarmConfigurationObjects.IAlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
			// The variable textListTitleNode is reused for every title node in this method, not
			// only for the text list.
			InvisibleRootDiffNode rootNode = new InvisibleRootDiffNode();
			TitledDiffNode textListTitleNode = new TitledDiffNode(Strings.CompareTextlist_Text, Common.Utils.GetIcon("TextListSmall"));
			rootNode.AddChild(textListTitleNode);
			EditableDiffNode textListNode = new ObjectEditableDiffNode(alarmGroup.TextList, ConfigurationEntry.TextList);
			textListTitleNode.AddChild(textListNode);
			textListTitleNode = new TitledDiffNode(Strings.CompareArchiving_Text, Common.Utils.GetIcon("AlarmStorageSmall"));
			rootNode.AddChild(textListTitleNode);
			AlarmConfigurationObjects.IAlarmStorageObject alarmStorage = alarmGroup.GetAlarmStorage(projectHandle);
			textListTitleNode.AddChild(new ObjectEditableDiffNode(alarmStorage, ConfigurationEntry.AlarmGroupAlarmStorage));
			textListTitleNode = new TitledDiffNode(Strings.DiffviewDeactivation_Text, Common.Utils.GetIcon("StopSmall"));
			rootNode.AddChild(textListTitleNode);
			textListTitleNode.AddChild(new EditableDiffNode(alarmGroup.Deactivation, ConfigurationEntry.AlarmGroupDeactivation));
			AlarmsDiffNode alarmsNode = new AlarmsDiffNode();
			rootNode.AddChild(alarmsNode);
			// With a null alarm array the alarms node stays empty.
			AlarmConfigurationObjects.IAlarm[] alarms = alarmGroup.Alarms;
			if (alarms != null)
			{
				for (int i = 0; i < alarms.Length; ++i)
				{
					// One description with index i is shared by all editable leaves of this alarm.
					// That ties each change back to the alarm's position in the array.
					IAlarmAssignmentDescription alarmAssignmentDescription = AssignmentDescriptionFactory.Instance.CreateAlarmAssignmentDescription(i);
					AlarmDiffNode alarmChildNode = new AlarmDiffNode(i, alarms[i]);
					// This attribute lets CanAcceptSingle accept a whole alarm that exists on only
					// one side, as a list insertion or deletion.
					alarmChildNode.AddAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
					alarmsNode.AddChild(alarmChildNode);
					textListTitleNode = new TitledDiffNode(Strings.CompareAlarmID_Text, Common.Utils.GetIcon("IDSmall"));
					alarmChildNode.AddChild(textListTitleNode);
					textListTitleNode.AddChild(new EditableDiffNode(alarms[i].ID, ConfigurationEntry.AlarmID, alarmAssignmentDescription));
					AlarmObservationTypeDiffNode observationTypeNode = new AlarmObservationTypeDiffNode(alarms[i].ObservationType, alarmAssignmentDescription);
					alarmChildNode.AddChild(observationTypeNode);
					textListTitleNode = new TitledDiffNode(((AlarmConfigurationObjects.IConfigurable)alarms[i].ObservationType).Name, AlarmGroup.TableModels.AlarmTreeTableModel.DetermineIcon(alarms[i].ObservationType));
					observationTypeNode.AddChild(textListTitleNode);
					// If the factory returns no builder for this observation type, its title node
					// stays without children.
					ITreeBuilder treeBuilder = TreeBuilderFactory.Instance.CreateInstance(alarms[i].ObservationType);
					if (treeBuilder != null)
					{
						treeBuilder.AddChildNodes(textListTitleNode, alarmAssignmentDescription, null);
					}
					textListTitleNode = new TitledDiffNode(Strings.CompareDeactivation_Text, Common.Utils.GetIcon("StopSmall"));
					alarmChildNode.AddChild(textListTitleNode);
					textListTitleNode.AddChild(new EditableDiffNode(alarms[i].Deactivation, ConfigurationEntry.AlarmDeactivation, alarmAssignmentDescription));
					System.Drawing.Icon alarmClassIcon = null;
					AlarmConfigurationObjects.IAlarmClassObject alarmClass = alarms[i].GetAlarmClass(projectHandle);
					// Without an alarm class a default icon is used, and the editable node below
					// is built with a null object.
					if (alarmClass == null)
					{
						alarmClassIcon = Common.Utils.GetIcon("AlarmClassSmall");
					}
					else
					{
						alarmClassIcon = AlarmGroup.TableModels.AlarmTreeTableModel.DetermineIcon(alarmClass);
					}
					textListTitleNode = new TitledDiffNode(Strings.CompareAlarmClass_Text, alarmClassIcon);
					alarmChildNode.AddChild(textListTitleNode);
					textListTitleNode.AddChild(new ObjectEditableDiffNode(alarmClass, ConfigurationEntry.AlarmAlarmClass, alarmAssignmentDescription));
					// weitere Nachrichten
					AlarmConfigurationObjects.IAlarm3 alarm = alarms[i] as AlarmConfigurationObjects.IAlarm3;
					// Additional messages and additional latch variables exist only on IAlarm3.
					// For other alarms both loops are skipped.
					if (alarm != null)
					{
						// Message IDs run from 2 up to CountMessages as non-editable nodes, which
						// CanAcceptSingle refuses. For example, CountMessages 4 gives nodes 2, 3
						// and 4, and a count below 2 gives none.
						for (int j = 2; j <= alarm.CountMessages; ++j)
						{
							textListTitleNode = new TitledDiffNode(String.Format(Strings.CompareAdditionalMessageID_Text, j), Common.Utils.GetIcon("TextListSmall"));
							alarmChildNode.AddChild(textListTitleNode);
							textListTitleNode.AddChild(new NonEditableDiffNode(alarm.GetMessageID(j)));
						}
					}
					textListTitleNode = new TitledDiffNode(Strings.CompareAlarmMinPendingTime_Text, Common.Utils.GetIcon("TimeSmall"));
					alarmChildNode.AddChild(textListTitleNode);
					textListTitleNode.AddChild(new EditableDiffNode(alarms[i].MinPendingTime, ConfigurationEntry.MinPendingTime, alarmAssignmentDescription));
					System.Drawing.Icon varIcon = Common.Utils.GetIcon("VarSmall");
					// Latch variables 1 and 2 come from fixed properties. From number 3 on they
					// are read through GetLatchVariable.
					textListTitleNode = new TitledDiffNode(String.Format(Strings.CompareAlarmLatchVar_Text, 1), varIcon);
					alarmChildNode.AddChild(textListTitleNode);
					textListTitleNode.AddChild(new EditableDiffNode(alarms[i].LatchVariable1, ConfigurationEntry.LatchVar1, alarmAssignmentDescription));
					textListTitleNode = new TitledDiffNode(String.Format(Strings.CompareAlarmLatchVar_Text, 2), varIcon);
					alarmChildNode.AddChild(textListTitleNode);
					textListTitleNode.AddChild(new EditableDiffNode(alarms[i].LatchVariable2, ConfigurationEntry.LatchVar2, alarmAssignmentDescription));
					if (alarm != null)
					{
						for (int j = 3; j <= alarm.CountLatchVariables; ++j)
						{
							// Each additional latch variable gets its own description carrying
							// both the alarm index i and the latch number j.
							ILatchVariableAssignmentDescription latchVariableAssignmentDescription = AssignmentDescriptionFactory.Instance.CreateLatchVariableAssignmentDescription(i, j);
							AdditionalLatchVariableDiffNode additionalLatchVariableNode = new AdditionalLatchVariableDiffNode(j, varIcon);
							alarmChildNode.AddChild(additionalLatchVariableNode);
							// The entry value is derived from the latch number, so j = 3 gives
							// 1003 and j = 4 gives 1004.
							ConfigurationEntry varEntry = (ConfigurationEntry)(1000 + j);
							additionalLatchVariableNode.AddChild(new EditableDiffNode(alarm.GetLatchVariable(j), varEntry, latchVariableAssignmentDescription));
						}
					}
					textListTitleNode = new TitledDiffNode(Strings.CompareAlarmHigherPrioAlarm_Text, Common.Utils.GetIcon("HigherPrioAlarmSmall"));
					alarmChildNode.AddChild(textListTitleNode);
					String alarmID = alarms[i].HigherPrioAlarm;
					System.Drawing.Icon icon = null;
					AlarmConfigurationObjects.IAlarm higherPrioAlarm = null;
					// The referenced alarm is found by a linear search over the same array using
					// string Equals on the IDs, and the first match wins. With IDs A1 and A2 and a
					// reference to A2, the loop stops at index 1.
					if (!String.IsNullOrEmpty(alarmID))
					{
						// Suche nach IAlarm mit der gewünschten ID
						Boolean bFound = false;
						Int32 index = 0;
						while (index < alarms.Length && !bFound)
						{
							if (alarmID.Equals(alarms[index].ID)) { bFound = true; }
							else { index++; }
						}
						if (bFound)
						{
							higherPrioAlarm = alarms[index];
							icon = AlarmGroup.TableModels.AlarmTreeTableModel.DetermineIcon(higherPrioAlarm.ObservationType);
						}
					}
					// An empty reference, or an ID that matches no alarm, leaves both the alarm
					// and its icon null for this node.
					textListTitleNode.AddChild(new HigherPrioAlarmEditableDiffNode(higherPrioAlarm, ConfigurationEntry.HigherPrioAlarm, alarmAssignmentDescription, icon));
				}
			}
			return rootNode;
		}
	}
}
