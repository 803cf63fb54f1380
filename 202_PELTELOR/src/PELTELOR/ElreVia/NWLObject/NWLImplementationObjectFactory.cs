/*
 * Offers a creatable implementation kind that produces a network-list implementation object in FBD
 * view. Its name, description and both icons come from resources, and an OEM customization value
 * can make it unavailable. Create seeds the object with one network whose starting content depends
 * on a user option.
 */
using System;
using System.Drawing; 
using PELTELOR.ElreVia.Core.Components; 
using PELTELOR.ElreVia.ImplementationObject; 

namespace PELTELOR.ElreVia.NWLObject 
{ 
	[TypeGuid("{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}")] 
	public class NWLImplementationObjectFactory: IImplementationObjectFactory2
	{ 
		/// <summary>
		/// Reads the GUID from the TypeGuid attribute on this class; taking index 0 relies on the
		/// attribute declared above the class.
		/// </summary>
		public static Guid Guid 
		{
			get
			{
				return (typeof(NWLImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid;
			}
		}

		#region IImplementationObjectFactory Members 
		
		public string Name 
		{ 
			get
			{
				return Resources.FBDFactoryName;

			}
		}

		public string Description 
		{ 
			get
			{
				return Name;
			}
		}

		public Icon SmallIcon 
		{ 
			get
			{
				return Resources.NWLSmall;
			}
		}

		public Icon LargeIcon 
		{ 
			get
			{
				return SmallIcon;
			}
		}

		public bool IsAvailable
		{
			get 
			{
				var oem = APEnvironment.Engine.OEMCustomization;
				// The factory becomes unavailable only when the NWL section has
				// ImplementationDisabledFBD present and set to true; a missing value leaves it
				// available.
				if (oem.HasValue("NWL", "ImplementationDisabledFBD") && oem.GetBoolValue("NWL", "ImplementationDisabledFBD"))
				{
					return false;
				}
				return true;
			}
		}
		
		public IImplementationObject Create() 
		{
			NWLImplementationObject nwlImplObj = new NWLImplementationObject();
			nwlImplObj.DefaultViewMode = "Fbd";
			INetwork network = new Network();
			nwlImplObj.AppendNetwork(network);
			
			// With option value 1 the network gets an assignment with an empty operand as input
			// and one empty output, and with value 2 a box with placeholder type and instance text
			// and two empty inputs. Any other value leaves the network empty.
			int nFBDContentBoxType = OptionsHelper.DefaultFBDNetworkContent;
			switch (nFBDContentBoxType)
			{
				case 1:
				{
					IBoxTreeOperand boxTreeOperand1 = new BoxTreeOperand();
					IBoxTreeAssign boxTreeAssign1 = new BoxTreeAssign();
					IOperand outputOperand1 = new Operand();
					boxTreeAssign1.Outputs.AppendOutputItem(outputOperand1);
					boxTreeAssign1.SetInputTree(0, boxTreeOperand1);
					network.AppendTree(boxTreeAssign1);
					break;
				}
				case 2:
				{
					IBoxTreeBox boxTreeBox1 = new BoxTreeBox();
					boxTreeBox1.BoxType = "???";
					boxTreeBox1.Instance.OperandExpr = "???";
					IBoxTreeOperand boxTreeOperand1 = new BoxTreeOperand();
					IBoxTreeOperand boxTreeOperand2 = new BoxTreeOperand();
					boxTreeBox1.AppendInputItem(boxTreeOperand1);
					boxTreeBox1.AppendInputItem(boxTreeOperand2);
					network.AppendTree(boxTreeBox1);
					break;
				}
			}

			return (IImplementationObject)nwlImplObj;
		} 
		
		#endregion
	} 
} 
