// Written for this build: part of 101's own code that was not shipped (the kinds of notifiable of a notification action).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public abstract class NotifiableBase : GenericObject2, IAlarmNotifiable, ICloneable
    {
        public abstract string Name { get; }

        public abstract string Details { get; }

        public IAlarmNotifiable NewInstance
        {
            get { return (IAlarmNotifiable)Activator.CreateInstance(GetType()); }
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [TypeGuid("{4B0D7E25-A9C3-4F61-8E1B-67F2D03C9A84}")]
    public class MessageNotifiable : NotifiableBase, IMessageNotifiable
    {
        public override string Name { get { return "Message"; } }

        [DefaultSerialization("Message")]
        public string Message { get; set; }

        public override string Details
        {
            get { return Message ?? string.Empty; }
        }
    }

    /// <summary>Details "lvalue := rvalue".</summary>
    [TypeGuid("{E82C1A47-5F90-4B3D-96D8-0A4E7B1F25C6}")]
    public class VariableNotifiable : NotifiableBase, IVariableNotifiable
    {
        public override string Name { get { return "Variable"; } }

        [DefaultSerialization("LValue")]
        public string LValue { get; set; }

        [DefaultSerialization("RValue")]
        public string RValue { get; set; }

        public override string Details
        {
            get
            {
                if (string.IsNullOrEmpty(LValue))
                    throw new IncompleteConfigurationException("Variable: no variable to write");
                return LValue + " := " + (RValue ?? string.Empty);
            }
        }
    }

    /// <summary>Details: the program and its parameters, separated by blanks.</summary>
    [TypeGuid("{3D6A9F18-B274-4E0C-A5F9-D81C46E2B07A}")]
    public class ExecuteNotifiable : NotifiableBase, IExecuteNotifiable
    {
        public override string Name { get { return "Execute"; } }

        [DefaultSerialization("Executable")]
        public string Executable { get; set; }

        [DefaultSerialization("Parameters")]
        public string[] Parameters { get; set; } = new string[0];

        public override string Details
        {
            get
            {
                if (string.IsNullOrEmpty(Executable))
                    throw new IncompleteConfigurationException("Execute: no program");
                return string.Join(" ", new[] { Executable }.Concat(Parameters ?? new string[0]));
            }
        }

        public override object Clone()
        {
            ExecuteNotifiable clone = (ExecuteNotifiable)base.Clone();
            clone.Parameters = Parameters == null ? null : (string[])Parameters.Clone();
            return clone;
        }
    }

    /// <summary>Details: the function block instance. The additional parameters are the components of a structure, each assigned an expression.</summary>
    [TypeGuid("{A17F3C92-60E5-4D28-B8B1-F5C90E4D7A36}")]
    public class CallNotifiable : NotifiableBase, ICallNotifiable
    {
        const string ATTRIBUTE_MANDATORY = "AlarmManagerMandatoryParameter";

        public override string Name { get { return "Call"; } }

        [DefaultSerialization("FunctionblockInstance")]
        public string FunctionblockInstance { get; set; }

        [DefaultSerialization("AdditionalParameterStructure")]
        public string AdditionalParameterStructure { get; set; }

        [DefaultSerialization("StructureComponents")]
        public IStructureComponentAssignment[] StructureComponents { get; set; }

        public override string Details
        {
            get
            {
                if (string.IsNullOrEmpty(FunctionblockInstance))
                    throw new IncompleteConfigurationException("Call: no function block instance");
                return FunctionblockInstance;
            }
        }

        public IStructureComponentAssignment[] CreateStructureComponentAssignments(ISignature structure)
        {
            if (structure == null)
                throw new ArgumentNullException("structure");
            if (structure.POUType != Operator.KTypeDecl || structure.GetFlag(SignatureFlag.EnumType))
                throw new InvalidPOUException(structure);
            var assignments = new List<IStructureComponentAssignment>();
            foreach (IVariable variable in structure.All ?? new IVariable[0])
                assignments.Add(new StructureComponentAssignment(variable.OrgName, variable.Type == null ? TypeClass.UserDefined : variable.Type.Class, variable.HasAttribute(ATTRIBUTE_MANDATORY)));
            return assignments.ToArray();
        }

        /// <summary>The elementary types (numbers, bits, strings, times and dates).</summary>
        public bool IsSupportedType(TypeClass type)
        {
            return (type >= TypeClass.Word && type <= TypeClass.TOD) || type == TypeClass.BIT || type == TypeClass.LTime;
        }

        public override object Clone()
        {
            CallNotifiable clone = (CallNotifiable)base.Clone();
            clone.StructureComponents = StructureComponents == null ? null : StructureComponents.Select(c => (IStructureComponentAssignment)c.Clone()).ToArray();
            return clone;
        }
    }

    [TypeGuid("{C6E50B3D-1A87-4F29-9D74-B20E8F6A3C15}")]
    public class StructureComponentAssignment : GenericObject2, IStructureComponentAssignment
    {
        public StructureComponentAssignment()
        {
        }

        public StructureComponentAssignment(string stLValue, TypeClass type, bool bMandatory)
        {
            LValue = stLValue;
            Type = type;
            Mandatory = bMandatory;
        }

        [DefaultSerialization("LValue")]
        public string LValue { get; set; }

        public TypeClass Type { get; set; }

        [DefaultSerialization("Type")]
        int StoredType { get { return (int)Type; } set { Type = (TypeClass)value; } }

        [DefaultSerialization("Mandatory")]
        public bool Mandatory { get; set; }

        [DefaultSerialization("RValue")]
        public string RValue { get; set; }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }

    [TypeGuid("{0F8D2A64-C5B9-4E37-A16E-9B3F7D05E248}")]
    public class AlarmNotifiableFactory : IAlarmNotifiableFactory
    {
        public IAlarmNotifiable[] SupportedInstances
        {
            get { return new IAlarmNotifiable[] { new MessageNotifiable(), new VariableNotifiable(), new ExecuteNotifiable(), new CallNotifiable() }; }
        }
    }
}
