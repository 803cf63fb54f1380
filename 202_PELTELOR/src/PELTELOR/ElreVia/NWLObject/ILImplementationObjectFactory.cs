/*
 * Factory for IL implementation objects: it supplies the display name and icons, decides
 * availability from an OEM setting or the options, and builds a new NWL implementation object in
 * IL view mode holding one IL-activated network. The option DefaultILNetworkContent picks the
 * starting lines.
 */
using PELTELOR.ElreVia.ImplementationObject;
using System;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Summary description for ILImplementationObjectFactory.
	/// </summary>
	[TypeGuid("{7CED0289-1A1E-4049-AFC8-6B798C73F499}")]
	public class ILImplementationObjectFactory: IImplementationObjectFactory2
	{
		#region IImplementationObjectFactory2 Members

		/// <summary>
		/// Read from the TypeGuid attribute on this class, so it always matches the attribute
		/// value.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				return ((TypeGuidAttribute)typeof(ILImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		public string Name
		{
			get
			{
				return Resources.ILFactoryName;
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
				return global::PELTELOR.ElreVia.NWLObject.Resources.ILSmall;
			}
        }

		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// An OEM setting, when present, overrides the option: true disables IL and false enables
		/// it even if the option is off.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
                if (APEnvironment.Engine.OEMCustomization.HasValue("NWL", "ImplementationDisabledIL"))
                {
                    if (APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "ImplementationDisabledIL"))
                        return false;
                    else
                        return true;
                }

                return OptionsHelper.EnableIL;
			}
        }

		public IImplementationObject Create()
		{
			NWLImplementationObject impl = new NWLImplementationObject();
			impl.DefaultViewMode = "Il";
			INetworkWithIL inw = new Network();
			inw.ActivateIL(Guid.Empty);
			IILStatement is1 = null;
			IILStatement is2 = null;
            // Content 1 seeds an LD/ST pair with placeholder operands, 2 seeds a single CAL with
            // an empty operand, and any other value seeds one empty statement.
            switch (OptionsHelper.DefaultILNetworkContent)
            {
                case 1:
                    is1 = new ILStatement();
                    is1.Operator = "LD";
                    // Id -1 is the value GeneralNWLChecker skips when IgnoreFreeIDs is set.
                    is1.Id = -1;
                    is1.Operand = new Operand();
                    is1.Operand.OperandExpr = "???";
                    is1.PostFix = "";
                    is1.PreFix = "";
                    is2 = new ILStatement();
                    is2.Operator = "ST";
                    is2.Id = -1;
                    is2.Operand = new Operand();
                    is2.Operand.OperandExpr = "???";
                    is2.PostFix = "";
                    is2.PreFix = "";
                    inw.AppendILLine(is1);
                    inw.AppendILLine(is2);
                    break;
                case 2:
                    is1 = new ILStatement();
                    is1.Operator = "CAL";
                    is1.Id = -1;
                    is1.Operand = new Operand();
                    is1.Operand.OperandExpr = "";
                    is1.PostFix = "";
                    is1.PreFix = "";
                    inw.AppendILLine(is1);
                    break;
                default:
                    is1 = new ILStatement();
                    is1.Operator = "";
                    is1.Id = -1;
                    is1.Operand = new Operand();
                    is1.Operand.OperandExpr = "";
                    is1.PostFix = "";
                    is1.PreFix = "";
                    inw.AppendILLine(is1);
                    break;
            }
			impl.AppendNetwork(inw);
			return impl;
        }
        #endregion
    }
}
