/*
 * Builds new ladder-diagram implementation objects and generates the names of hidden implicit
 * variables for a POU. ImplVarList turns numeric ids or names into strings prefixed by the POU
 * name and keeps one hidden ImplicitVariable per distinct name. LDImplementationObjectFactory
 * creates an NWLImplementationObject that opens in "Ld" view with one network, filled according to
 * the default LD network option. The factory also reports whether LD is offered, based on an OEM
 * customization flag.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.PLCOpenXML;
namespace PELTELOR.ElreVia.NWLObject
{
	#region Implicit variable description helper
	public class ImplVarList
	{
		#region Private Attributes
		/// <summary>
		/// Keyed by the generated name, so asking twice for the same id and kind maps to one entry
		/// and the second request is rejected.
		/// </summary>
		private LDictionary<string, ImplicitVariable> _implVariables = new LDictionary<string, ImplicitVariable>();
		private string _stPOUName = string.Empty;
		#endregion
		#region Public Properties
		/// <summary>
		/// Builds a new list on every read, so changes to the returned list do not reach the stored
		/// variables.
		/// </summary>
		public LList<ImplicitVariable> List
		{
			get 
			{
				LList<ImplicitVariable> result = new LList<ImplicitVariable>();
				result.AddRange(_implVariables.Values);
				return result;
			}
		}
		#endregion
		#region Methods
		public ImplVarList(string stPouName)
		{
			_stPOUName = stPouName;
		}
		/// <summary>
		/// "__LAZY" is passed as the type whenever no concrete type is given by the caller.
		/// </summary>
		public ImplicitVariable Add(long lIdMajor, int nIdMinor)
		{
			return AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor), "__LAZY");
		}
		public ImplicitVariable Add(long lIdMajor, int nIdMinor, string stType)
		{
			return AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor), stType);
		}
		public ImplicitVariable AddEn(long Id)
		{
			return AddVariable(GetImpliciteEnVariableName(Id), "BOOL");
		}
		public ImplicitVariable AddEnEno(long Id)
		{
			return AddVariable(GetImpliciteEnEnoVariableName(Id), "BOOL");
		}
		public ImplicitVariable AddTrigger(long Id, bool bRTrig)
		{
			return AddVariable(GetImplicitTriggerVariableName(Id, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");
		}
		public ImplicitVariable AddTrigger(long IdMajor, int nIdMinor, bool bRTrig)
		{
			return AddVariable(GetImplicitTriggerVariableName(IdMajor, nIdMinor, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");
		}
		public ImplicitVariable AddBranch(int varId)
		{
			return AddVariable(GetImplicitBranchVariableName(varId), "__LAZY");
		}
		public ImplicitVariable AddLegacyBranch(string stVariable)
		{
			return AddVariable(GetImplicitLegacyBranchVariableName(stVariable), "__LAZY");
		}
		public ImplicitVariable AddParallelBranch(long Id, bool bInput)
		{
			return AddVariable(GetImplicitParallelBranchVariableName(Id, bInput), "BOOL");
		}
		public ImplicitVariable AddVerbatim(string stVariable)
		{
			return AddVariable(stVariable, "__LAZY");
		}
		/// <summary>
		/// Returns null rather than the existing variable when the name is already taken, so the
		/// first caller's type wins and later callers must check for null. Every new variable
		/// carries a "hide" attribute with a null value.
		/// </summary>
		private ImplicitVariable AddVariable(string stVarName, string stType = "__LAZY")
		{
			if(!_implVariables.ContainsKey(stVarName))
			{
				ImplicitVariable newVar = new ImplicitVariable(stVarName, stType);
				newVar.AddAttribute(new PELTELOR.ElreVia.NWLObject.Attribute("hide", null));
				_implVariables.Add(stVarName, newVar);
				return newVar;
			}
			return null;
		}
		public void RemoveAll()
		{
			_implVariables.Clear();
		}
		public ImplicitVariable GetVar(string stImplVarName)
		{
			ImplicitVariable result = null;
			if(!_implVariables.TryGetValue(stImplVarName, out result))
			{
				// does not exist instance of old POUs, this should not happen
				return null;
			}
			return result;
		}
		/// <summary>
		/// Uses the same name generator as Add(long, int), which is what lets a lookup by ids find
		/// a variable added by ids.
		/// </summary>
		public ImplicitVariable GetVar(long lIdMajor, int nIdMinor)
		{
			string stInstanceName = GetImplicitVariableName(lIdMajor, nIdMinor);
			ImplicitVariable result = null;
			if(!_implVariables.TryGetValue(stInstanceName, out result))
			{
				// does not exist instance of old POUs, this should not happen
				return null;
			}
			return result;
		}
		/// <summary>
		/// Yields an empty string instead of null when no variable has that name.
		/// </summary>
		public string GetName(string stImplVarName)
		{
			ImplicitVariable iVar = GetVar(stImplVarName);
			if (iVar != null)
				return iVar.Name;
			return string.Empty;
		}
		public string GetName(long lIdMajor, int nIdMinor)
		{
			ImplicitVariable iVar = GetVar(lIdMajor, nIdMinor);
			if (iVar != null)
				return iVar.Name;
			return string.Empty;
		}
		public bool Contains(string stImplVarName)
		{
			return _implVariables.ContainsKey(stImplVarName);
		}
		public bool Contains(long lIdMajor, int nIdMinor)
		{
			return _implVariables.ContainsKey(GetImplicitVariableName(lIdMajor, nIdMinor));
		}
		private string GetImplicitVariableName(long lIdMajor, int nIdMinor)
		{
			return GetImplicitVariableName(_stPOUName, lIdMajor, nIdMinor);
		}
		private string GetImpliciteEnVariableName(long Id)
		{
			return GetImpliciteEnVariableName(_stPOUName, Id);
		}
		private string GetImpliciteEnEnoVariableName(long Id)
		{
			return GetImpliciteEnEnoVariableName(_stPOUName, Id);
		}
		private string GetImplicitTriggerVariableName(long Id, bool bRTrig)
		{
			return GetImplicitTriggerVariableName(_stPOUName, Id, bRTrig);
		}
		private string GetImplicitTriggerVariableName(long IdMajor, int nIdMinor, bool bRTrig)
		{
			return GetImplicitTriggerVariableName(_stPOUName, IdMajor, nIdMinor, bRTrig);
		}
		private string GetImplicitBranchVariableName(int varId)
		{
			return GetImplicitBranchVariableName(_stPOUName, varId);
		}
		private string GetImplicitLegacyBranchVariableName(string stVariable)
		{
			return GetImplicitLegacyBranchVariableName(_stPOUName, stVariable);
		}
		private string GetImplicitParallelBranchVariableName(long Id, bool bInput)
		{
			return GetImplicitParallelBranchVariableName(_stPOUName, Id, bInput);
		}
		#endregion
		#region Static Methods
		/// <summary>
		/// For example "Main" gives "__Main", while a null or empty name gives no prefix at all.
		/// </summary>
		public static string GetPrefix(string stActionName)
		{
			if(!string.IsNullOrEmpty(stActionName))
				return "__" + stActionName;
			return string.Empty;
		}
		/// <summary>
		/// With action "Main", major 12 and minor 3 this gives "__Main__ImpVar12_3", and with minor
		/// 0 the suffix is dropped, giving "__Main__ImpVar12".
		/// </summary>
		public static string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
		{
			string stPrefix = GetPrefix(stActionName);
			if(nIdMinor != 0)
			{
				return string.Format("{0}__ImpVar{1}", stPrefix, lIdMajor)+"_"+nIdMinor;
			}
			return string.Format("{0}__ImpVar{1}", stPrefix, lIdMajor);
		}
		public static string GetImpliciteEnEnoVariableName(string stActionName, long Id)
		{
			return GetPrefix(stActionName) + "__ENENO" + Id;
		}
		public static string GetImpliciteEnVariableName(string stActionName, long Id)
		{
			return GetPrefix(stActionName) + "__EN" + Id;
		}
		/// <summary>
		/// With action "Main", id 5 and a rising trigger this gives "__Main__RT5", and a falling
		/// trigger gives "__Main__FT5".
		/// </summary>
		public static string GetImplicitTriggerVariableName(string stActionName, long Id, bool bRTrig)
		{
			return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + Id;
		}
		/// <summary>
		/// Unlike GetImplicitVariableName, this always appends "_" and the minor id, even when the
		/// minor id is 0.
		/// </summary>
		public static string GetImplicitTriggerVariableName(string stActionName, long IdMajor, int nIdMinor, bool bRTrig)
		{
			return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + IdMajor + "_" + nIdMinor;
		}
		public static string GetImplicitBranchVariableName(string stActionName, int varId)
		{
			return GetPrefix(stActionName) + "__B" + varId;
		}
		/// <summary>
		/// Joins with a single underscore, so "Main" and "x" give "__Main_x", which differs from
		/// the double-underscore forms above.
		/// </summary>
		public static string GetImplicitLegacyBranchVariableName(string stActionName, string stVariable)
		{
			return GetPrefix(stActionName) + "_" + stVariable;
		}
		/// <summary>
		/// With action "Main" and id 7 this gives "__Main__P_IN7" for an input and "__Main__P_OUT7"
		/// for an output.
		/// </summary>
		public static string GetImplicitParallelBranchVariableName(string stActionName, long Id, bool bInput)
		{
			return GetPrefix(stActionName) + (bInput ? "__P_IN" : "__P_OUT") + Id;
		}
		#endregion
	}
	#endregion
	[TypeGuid("{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}")]
	public class LDImplementationObjectFactory : IImplementationObjectFactory2, IImplementationObjectFactory
	{
		#region properties
		/// <summary>
		/// Reads the TypeGuid attribute through reflection on each access. Index 0 is valid because
		/// the attribute is declared on this class.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				TypeGuidAttribute gl = (TypeGuidAttribute)typeof(LDImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
				return gl.Guid;
			}
		}
		
		public string Name 
		{
			get {return Resources.LDFactoryName;}
		}
		
		public string Description
		{
			get {return Name;}
		}
		
		public Icon SmallIcon
		{
			get {return Resources.LDSmall;}
		}
		
		public Icon LargeIcon
		{
			get {return SmallIcon;}
		}

		/// <summary>
		/// Returns false only when the OEM customization defines "ImplementationDisabledLD" and its
		/// value is true. A missing entry leaves LD available.
		/// </summary>
		public bool IsAvailable
		{
			get 
			{
				if (APEnvironment.Engine.OEMCustomization.HasValue("NWL", "ImplementationDisabledLD"))
				{
					if (APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "ImplementationDisabledLD"))
						return false;
				}
				return true;
			}
		}
		#endregion
		
		/// <summary>
		/// Appends the network before choosing its content, so the result always holds one network,
		/// which stays empty when the option matches neither case.
		/// </summary>
		public IImplementationObject Create()
		{
			NWLImplementationObject newImpl = new NWLImplementationObject();
			newImpl.DefaultViewMode = "Ld";
			
			INetwork newNetwork = new NWLObject.Network();
			newImpl.AppendNetwork(newNetwork);

			// create default model for new LD implementations
			switch (OptionsHelper.DefaultLDNetworkContent)
			{
				// Seeds a single assignment tree whose input 0 is a BOOL operand and whose only
				// output is a BOOL operand, both set as Boolean.
				case (int)OptionsHelper.DefaultLDNetworkContents.Placeholders:
					BoxTreeOperand source = new BoxTreeOperand();
					source.Operand.Type = "BOOL";                     //Achtung "ANY_BOOL" geht nicht !!!!
					(source.Operand as IOperand2).Boolean = true;
					
					BoxTreeAssign boxTreeAssign = new BoxTreeAssign();

					Operand output = new Operand();
					output.Type = "BOOL";
					output.Boolean = true;
					boxTreeAssign.Outputs.AppendOutputItem(output);
					boxTreeAssign.SetInputTree(0, source);
					
					newNetwork.AppendTree(boxTreeAssign);
					
					break;
					
				// Seeds one box whose type and instance are both "???" and which has two empty
				// operand inputs.
				case (int)OptionsHelper.DefaultLDNetworkContents.BoxPlaceholders:
					BoxTreeBox boxTreeBoxWithPlaceholders = new BoxTreeBox();
					boxTreeBoxWithPlaceholders.BoxType = "???";
					boxTreeBoxWithPlaceholders.Instance.OperandExpr = "???";
					BoxTreeOperand source1 = new BoxTreeOperand();
					BoxTreeOperand source2 = new BoxTreeOperand();
					boxTreeBoxWithPlaceholders.AppendInputItem(source1);
					boxTreeBoxWithPlaceholders.AppendInputItem(source2);
					
					newNetwork.AppendTree(boxTreeBoxWithPlaceholders);
					break;
			}

		    return newImpl;
		}
	}
}
