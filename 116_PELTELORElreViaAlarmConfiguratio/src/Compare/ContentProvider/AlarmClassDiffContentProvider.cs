/*
 * Builds a tree of diff nodes for one side of an alarm class object, so that a generic diff viewer
 * can show two sides next to each other and merge them. GetTree runs once per project side. It
 * reads the object and hangs sections under an invisible root: priority, archiving, acknowledge
 * method, acknowledge separately, notification actions, and display options for three alarm
 * states. It also overwrites the static AlarmTreeTableModel.ImagePoolSearcher on every call.
 * CanAcceptSingle adds one rule: a relevant-transition change can be accepted alone only when the
 * acknowledge-method nodes found in the viewer hold equal values on both sides.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
	/// <summary>
	/// Type <see cref="AlarmClassDiffContentProvider"/> provides differencial tree nodes for this objects.
	/// </summary>
	internal sealed class AlarmClassDiffContentProvider : AbstractDiffContentProvider
	{
		#region Constructors

		/// <summary>
		/// Passes both project handles and object guids to the base class and keeps no state of its
		/// own.
		/// </summary>
		internal AlarmClassDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid)
			: base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
		{ }
		#endregion
		#region AbstractDiffContentProvider Members

		/// <summary>
		/// The direct cast of the read object throws if the guid names something other than an
		/// IAlarmClassObject.
		/// </summary>
		protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
		{
			// The searcher is built for this project and object and then stored in a static
			// property, so each later call replaces the searcher of the one before.
			IImagePoolSearcher imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
			imagePoolSearcher.Initialize(projectHandle, objectGuid, true);
			AlarmTreeTableModel.ImagePoolSearcher = imagePoolSearcher;


			IAlarmClassObject alarmClass = (IAlarmClassObject)APEnvironment.ObjectMgr.
				GetObjectToRead(projectHandle, objectGuid).Object;

			InvisibleRootDiffNode root = new InvisibleRootDiffNode();

			#region Priority
			// Title nodes that get null have no icon; only archiving, deactivation and similar
			// sections pass an icon.
			TitledDiffNode node = new TitledDiffNode(Strings.CompareAlarmClassPriority_Text, null);
			root.AddChild(node);
			{
				EditableDiffNode priortyEditableNode = new EditableDiffNode(
					alarmClass.Priority, ConfigurationEntry.AlarmClassPriority);
				node.AddChild(priortyEditableNode);
			}
			#endregion
			#region Archiving
			node = new TitledDiffNode(Strings.CompareAlarmClassArchiving_Text,
				Common.Utils.GetIcon("AlarmStorageSmall"));
			root.AddChild(node);
			{
				BoolEditableDiffNode archivingEditableNode = new BoolEditableDiffNode(
					alarmClass.Archiving, ConfigurationEntry.AlarmClassArchiving);
				node.AddChild(archivingEditableNode);
			}
			#endregion
			#region AcknowledgeMethod
			node = new TitledDiffNode(Strings.CompareAlarmClassAcknowledgmentMethod_Text, null);
			root.AddChild(node);
			{
				EditableDiffNode acknowledgeMethodEditableNode = new EditableDiffNode(
					alarmClass.AcknowledgeMethod, ConfigurationEntry.AlarmClassAcknowledgeMethod);
				// This attribute is what CanAcceptSingle looks for through ParentViewer.FindNodes,
				// so removing it disables the transition check there.
				acknowledgeMethodEditableNode.AddAttribute(NodeUtilities.ATTRIBUTE_ACKNOWLEDGE_METHOD);
				node.AddChild(acknowledgeMethodEditableNode);
			}
			#endregion
			#region AcknowledgeSeparately
			node = new TitledDiffNode(Strings.CompareAlarmClassAcknowledgeSeparately_Text, null);
			root.AddChild(node);
			{
				BoolEditableDiffNode acknowledgeSeparatelyEditableNode = new BoolEditableDiffNode(
					alarmClass.AcknowledgeSeparately, ConfigurationEntry.AlarmClassAcknowledgeSeparately);
				node.AddChild(acknowledgeSeparatelyEditableNode);
			}
			#endregion
			#region NotificationActions
			AlarmNotificationActionsDiffNode notificationActionsDiffNode = new AlarmNotificationActionsDiffNode();
			root.AddChild(notificationActionsDiffNode);
			{
				IAlarmNotificationAction[] notificationActions = alarmClass.NotificationActions;
				// A null action array leaves the notification container empty instead of failing.
				if (notificationActions != null)
				{
					for (int i = 0; i < notificationActions.Length; i++)
					{
						// The assignment description is created from the array index alone, so
						// child nodes identify their action by position; for example the third
						// action uses index 2.
						INotificationActionAssignmentDescription mpAssignDescriptionNotificationAction =
							AssignmentDescriptionFactory.Instance.CreateNotificationActionAssignmentDescription(i);
						AlarmNotificationActionDiffNode alarmNotificationActionDiffNode = new AlarmNotificationActionDiffNode(
							i, notificationActions[i]);
						// Marks each action node as one that may be inserted or deleted as a
						// whole.
						alarmNotificationActionDiffNode.AddAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
						notificationActionsDiffNode.AddChild(alarmNotificationActionDiffNode);

						TitledDiffNode actionDiffNodeStateGraph = new TitledDiffNode(Strings.CompareAlarmClassExecutedDuring_Text, null);
						alarmNotificationActionDiffNode.AddChild(actionDiffNodeStateGraph);
						// Each transition of the action's state graph gets a title node named
						// after it, holding a bool node whose value is IsRelevantTransition for
						// that transition.
						foreach (AlarmStateTransition transition in notificationActions[i].StateGraph.Transitions)
						{
							IAlarmStateTransitionAssignmentDescription mpAssignDescriptionTransition =
								AssignmentDescriptionFactory.Instance.CreateAlarmStateTransitionAssignmentDescription(i, transition);
							// This flag only tests that the transition is not None; whether the
							// action reacts to the transition is the value of the bool node below.
							bool isRelevantTransition = AlarmStateTransition.None != transition;
							TitledDiffNode stateDiffNode = new TitledDiffNode(Common.Utils.GetAlarmStateTransitionName(transition), null);
							actionDiffNodeStateGraph.AddChild(stateDiffNode);
							var relevantTransitionNode = 
								new BoolEditableDiffNode(notificationActions[i].IsRelevantTransition(transition), ConfigurationEntry.RelevantTransition, mpAssignDescriptionTransition);
							stateDiffNode.AddChild(relevantTransitionNode);
							// Both the title node and the bool node get the relevant-transition
							// attribute, so CanAcceptSingle applies its rule whichever of them is
							// selected.
							if (isRelevantTransition)
							{
								stateDiffNode.AddAttribute(NodeUtilities.ATTRIBUTE_RELEVANT_TRANSITION);
								relevantTransitionNode.AddAttribute(NodeUtilities.ATTRIBUTE_RELEVANT_TRANSITION);
							}
						}

						TitledDiffNode actionDiffNodeDeactivation = new TitledDiffNode(
							Strings.CompareDeactivation_Text,
							Common.Utils.GetIcon("StopSmall"));
						alarmNotificationActionDiffNode.AddChild(actionDiffNodeDeactivation);
						{
							// Deactivation reuses the action-level assignment description, not a
							// per-transition one.
							EditableDiffNode deactivationEditableNode = new EditableDiffNode(notificationActions[i].Deactivation,
								ConfigurationEntry.NotificationActionDeactivation, mpAssignDescriptionNotificationAction);
							actionDiffNodeDeactivation.AddChild(deactivationEditableNode);
						}

						AlarmNotifiableTypeDiffNode actionDiffNodeNotifiable = new AlarmNotifiableTypeDiffNode(
							notificationActions[i].Executable, mpAssignDescriptionNotificationAction);
						alarmNotificationActionDiffNode.AddChild(actionDiffNodeNotifiable);

						// The factory returns null for executables it has no builder for; the
						// notifiable node then stays without children.
						var builder = TreeBuilder.TreeBuilderFactory.Instance.CreateInstance(notificationActions[i].Executable);
						if (builder != null)
						{
							builder.AddChildNodes(actionDiffNodeNotifiable, mpAssignDescriptionNotificationAction, null);
						}
					}
				}
			}
			#endregion
			#region DisplayOptions
			#region Container
			DisplayOptionsDiffNode displayOptionsDiffNode = new DisplayOptionsDiffNode();
			root.AddChild(displayOptionsDiffNode);
			// Display options are listed in this fixed order, and a state whose GetDisplayOptions
			// returns null is skipped with no node at all.
			AlarmState[] states = new AlarmState[] {
				AlarmState.ActiveNotAcknowledged, AlarmState.ActiveAcknowledged, AlarmState.NotActive};
			for (int i = 0; i < states.Length; i++)
			{
				IDisplayOptions displayOptions = alarmClass.GetDisplayOptions(states[i]);
				if (displayOptions != null)
				{
					// The state itself is the key of the assignment description, so all font,
					// background and bitmap nodes of one state share it.
					IAlarmStateAssignmentDescription mpAssignDescriptionDisplayOption =
						AssignmentDescriptionFactory.Instance.CreateAlarmStateAssignmentDescription(states[i]);
					DisplayOptionDiffNode displayOptionDiffNode = new DisplayOptionDiffNode(states[i], displayOptions);
					displayOptionDiffNode.AddAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
					displayOptionsDiffNode.AddChild(displayOptionDiffNode);
					#region Font
					TitledDiffNode actionDiffNodeFont = new TitledDiffNode(Strings.CompareDisplayOptionsFont_Text, null);
					displayOptionDiffNode.AddChild(actionDiffNodeFont);
					{
						node = new TitledDiffNode(Strings.CompareDisplayOptionsFontName_Text, null);
						actionDiffNodeFont.AddChild(node);
						{
							NullableValueEditableDiffNode displayOptionsFontEditableNode = new NullableValueEditableDiffNode(displayOptions.FontName, displayOptions.FontName,
								ConfigurationEntry.FontName, mpAssignDescriptionDisplayOption);
							node.AddChild(displayOptionsFontEditableNode);
						}
						node = new TitledDiffNode(Strings.CompareDisplayOptionsFontSize_Text, null);
						actionDiffNodeFont.AddChild(node);
						{
							NullableValueEditableDiffNode displayOptionsFontSizeEditableNode = new NullableValueEditableDiffNode(displayOptions.FontSize, displayOptions.FontName,
								ConfigurationEntry.FontSize, mpAssignDescriptionDisplayOption);
							node.AddChild(displayOptionsFontSizeEditableNode);
						}
						node = new TitledDiffNode(Strings.CompareDisplayOptionsFontStyle_Text, null);
						actionDiffNodeFont.AddChild(node);
						{
							NullableValueEditableDiffNode displayOptionsFontEditableNode = new NullableValueEditableDiffNode(displayOptions.Style, displayOptions.FontName,
								ConfigurationEntry.FontStyle, mpAssignDescriptionDisplayOption);
							node.AddChild(displayOptionsFontEditableNode);
						}
						node = new TitledDiffNode(Strings.CompareDisplayOptionsFontColor_Text, null);
						actionDiffNodeFont.AddChild(node);
						{
							NullableValueEditableDiffNode displayOptionsForeColorEditableNode = new NullableValueEditableDiffNode(displayOptions.FontColor, displayOptions.FontName,
								ConfigurationEntry.FontColor, mpAssignDescriptionDisplayOption,
								NullableColorEditableDiffNode.MakeCompletelyFilledIcon(displayOptions.FontColor, 16));
							node.AddChild(displayOptionsForeColorEditableNode);
						}
					}
					#endregion
					#region Background
					node = new TitledDiffNode(Strings.CompareDisplayOptionsBackgroundColor_Text, null);
					displayOptionDiffNode.AddChild(node);
					{
						System.Drawing.Color displayOptionsBackColor = displayOptions.BackgroundColor;
						NullableColorEditableDiffNode displayOptionsBackColorEditableNode = new NullableColorEditableDiffNode(displayOptions.BackgroundColor,
							ConfigurationEntry.BackgroundColor, mpAssignDescriptionDisplayOption);
						node.AddChild(displayOptionsBackColorEditableNode);
					}
					#endregion
					#region Bitmap
					TitledDiffNode actionDiffNodeBitmap = new TitledDiffNode(Strings.CompareDisplayOptionsBitmap_Text, null);
					displayOptionDiffNode.AddChild(actionDiffNodeBitmap);
					{
						node = new TitledDiffNode(Strings.CompareDisplayOptionsBitmapID_Text, null);								
						actionDiffNodeBitmap.AddChild(node);
						{
							// DetermineIcon runs after the image pool searcher was set at the top
							// of this method.
							var dodn = new NullableValueEditableDiffNode(displayOptions.BitmapID, displayOptions.BitmapID, ConfigurationEntry.BitmapID, mpAssignDescriptionDisplayOption,
								AlarmTreeTableModel.DetermineIcon(displayOptions));
							node.AddChild(dodn);
						}
						node = new TitledDiffNode(Strings.CompareDisplayOptionsBitmapTransparent_Text, null);
						actionDiffNodeBitmap.AddChild(node);
						{
							// An empty BitmapID is passed as null, so "" and null are treated
							// alike here.
							BoolEditableDiffNode displayOptionsTransparentEditableNode = new BoolEditableDiffNode(displayOptions.Transparent,
								(string.IsNullOrEmpty(displayOptions.BitmapID)) ? null : displayOptions.BitmapID,
								ConfigurationEntry.Transparent, mpAssignDescriptionDisplayOption);
							node.AddChild(displayOptionsTransparentEditableNode);
						}
						node = new TitledDiffNode(Strings.CompareDisplayOptionsBitmapTransparentColor_Text, null);
						actionDiffNodeBitmap.AddChild(node);
						{
							NullableColorEditableDiffNode displayOptionsTransparentColorEditableNode = new NullableColorEditableDiffNode(displayOptions.TransparentColor,
								ConfigurationEntry.TransparentColor, mpAssignDescriptionDisplayOption);
							node.AddChild(displayOptionsTransparentColorEditableNode);
						}
					}
					#endregion
				}
			}
			#endregion
			#endregion

			return root;
		}

		public override bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			// A pair with nothing on either side can never be accepted.
			if (selection.Left == null && selection.Right == null) 
			{ return false; }

			GetFirstNode(selection);
			// A one-sided selection, such as an action that exists only on the right, is left to
			// the base class.
			if (selection.Left == null)
			{ return base.CanAcceptSingle(selection); }
			if (selection.Right == null)
			{ return base.CanAcceptSingle(selection); }

			// Only nodes tagged as relevant transitions are checked against the acknowledge
			// method.
			if (selection.Left is IDiffGenericNodeWithAttribute &&
				((IDiffGenericNodeWithAttribute) selection.Left).HasAttribute(NodeUtilities.ATTRIBUTE_RELEVANT_TRANSITION))
			{
				var pairs = ParentViewer.FindNodes(NodeUtilities.ATTRIBUTE_ACKNOWLEDGE_METHOD);
				if (pairs != null)
				{
					// The loop ends at the first pair whose sides are both simple-value nodes. For
					// example, with methods 1 and 2 the result is false; with no such pair the
					// base class decides.
					foreach (var pair in pairs)
					{
						var la1 = pair.Left as IDiffGenericNodeWithSimpleValue;
						var la2 = pair.Right as IDiffGenericNodeWithSimpleValue;
						if (la1 != null && la2 != null)
						{ return la1.Value.Equals(la2.Value); }
					}
				}
			}

			return base.CanAcceptSingle(selection);
		}
		#endregion
	}
}
