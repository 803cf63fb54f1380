namespace PELTELOR.ElreVia.NWLObject
{
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Implicit variables stored by generated name, so different ids that give the same name share
	/// one entry.
	/// </summary>
	public class ImplicitVariablesList
	{
		/// <summary>
		/// Conversion to LList
		/// </summary>
		public LList<ImplicitVariable> List 
		{
			// Returns a new list on each read; changing it does not change this collection.
			get 
			{
				LList<ImplicitVariable> l = new LList<ImplicitVariable>();
				l.AddRange(_implVariables.Values);
				return l;
			}
		}


		/// <summary>
		/// Add
		/// </summary>
		/// <param name="stActionName">Name of action</param>
		/// <param name="lIdMajor">Major id</param>
		/// <param name="nIdMinor">Minor id</param>
		public void Add(string stActionName, long lIdMajor, int nIdMinor)
		{
			string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);

			// Adding an id twice keeps the first entry.
			if (!_implVariables.ContainsKey(stImplVarName))
			{
				_implVariables.Add(stImplVarName, new ImplicitVariable(stImplVarName));
			}
		}


		/// <summary>
		/// Removes all entries
		/// </summary>		
		public void RemoveAll()
		{
			_implVariables.Clear();
		}


		/// <summary>
		/// Returns named variable by explicit implicit variable name
		/// </summary>
		/// <param name="stImplVarName">Implicit var name</param>
		/// <returns>Var</returns>
		public ImplicitVariable GetVar(string stImplVarName)
		{
			ImplicitVariable var = null;
			if (!_implVariables.TryGetValue(stImplVarName, out var))
			{
				return null;
			}
			return var;
		}


		/// <summary>
		/// Returns named variable by action and ids of NWL item
		/// </summary>
		/// <param name="stActionName">Action name</param>
		/// <param name="lIdMajor">Major item id</param>
		/// <param name="nIdMinor">Minor item id</param>
		/// <returns>Var</returns>
		public ImplicitVariable GetVar(string stActionName, long lIdMajor, int nIdMinor)
		{
			string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);

			ImplicitVariable var = null;
			if (!_implVariables.TryGetValue(stImplVarName, out var))
			{
				return null;
			}
			return var;
		}


		/// <summary>
		/// Returns name of variable
		/// </summary>
		/// <param name="stImplVarName">Explicit implicit name</param>
		/// <returns>Name</returns>
		public string GetName(string stImplVarName)
		{
			ImplicitVariable var = GetVar(stImplVarName);
			if (var != null)
			{
				return var.Name;
			}
			// Unknown names give an empty string, never null.
			return string.Empty;
		}


		/// <summary>
		/// Returns name of variable by by ids of NWL item
		/// </summary>
		/// <param name="stActionName">Action name</param>
		/// <param name="lIdMajor">Major item id</param>
		/// <param name="nIdMinor">Minor item id</param>
		/// <returns>Var</returns>
		public string GetName(string stActionName, long lIdMajor, int nIdMinor)
		{
			ImplicitVariable var = GetVar(stActionName, lIdMajor, nIdMinor);
			if (var != null)
			{
				return var.Name;
			}
			return string.Empty;
		}


		/// <summary>
		/// Checks if the implicit variable name already exists
		/// </summary>
		/// <param name="stImplVarName">Explicit implicit var name</param>
		/// <returns></returns>
		public bool Contains(string stImplVarName)
		{
			return _implVariables.ContainsKey(stImplVarName);
		}


		/// <summary>
		/// Checks if the implicit variable name already exists
		/// </summary>
		/// <param name="stActionName">Action name</param>
		/// <param name="lIdMajor">Major id</param>
		/// <param name="nIdMinor">Minor id</param>
		/// <returns></returns>
		public bool Contains(string stActionName, long lIdMajor, int nIdMinor)
		{
			string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
			return _implVariables.ContainsKey(stImplVarName);
		}


		/// <summary>
		/// Returns name of implicit variable
		/// </summary>
		/// <param name="stActionName">Name of containing action</param>
		/// <param name="lIdMajor">Major id</param>
		/// <param name="nIdMinor">Minor id</param>
		/// <returns>Name of variable</returns>
		private string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
		{
			string stName = (stActionName != null) ? (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)) ? ("__" + stActionName) : (stActionName + "__") : (string.Empty);

			// naming convention active since 3.4.4.0
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
			{
				return (nIdMinor == 0) ? string.Format("{0}__ImpVar{1}", stName, lIdMajor) :
					   string.Format("{0}__ImpVar{1}_{2}", stName, lIdMajor, nIdMinor);
			}

			// naming convention before 3.4.4.0
			return (nIdMinor == 0) ? string.Format("{0}ImpVar__{1}", stName, lIdMajor) :
				   string.Format("{0}ImpVar__{1}_{2}", stName, lIdMajor, nIdMinor);
		}


		/// <summary>
		/// List with implicit variables
		/// </summary>
		private LDictionary<string, ImplicitVariable> _implVariables = new LDictionary<string, ImplicitVariable>();
	}
}
