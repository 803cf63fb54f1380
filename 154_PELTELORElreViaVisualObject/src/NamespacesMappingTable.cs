/*
 * Finds the namespaces of referenced projects through a NamespacesSearcher, keeps only the
 * projects that contribute more than one namespace, and turns them into IEC 61131-3 style
 * declaration text for a runtime namespace table. Both mapping tables take projects through
 * AddProject and produce a NamespacesLanguageModelInfo from GetLMInfoForAmbigousLibs.
 * NamespacesMappingTableOld searches each project as soon as it is added. NamespacesMappingTable
 * only records handles, then runs one batched search on its first query and caches the result.
 * NamespacesLanguageModelInfo splits namespaces into tokens, reuses equal tokens and token
 * sequences, numbers projects by their sorted project Id, and writes the declarations in
 * DeclareVariables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{





/// <summary>
/// Eager variant: each AddProject call runs its own search at once, and the results are kept per
/// project handle.
/// </summary>
class NamespacesMappingTableOld : INamespacesMappingTable
{
	readonly NamespacesSearcher _searcher;
    /// <summary>
    /// Maps a searched project handle to its namespaces. The first add of a handle wins; later adds
    /// of the same handle are ignored.
    /// </summary>
    readonly Dictionary<int, List<Namespace>> _projectHandle2Namespaces = new Dictionary<int, List<Namespace>>();

    internal NamespacesMappingTableOld(NamespacesSearcher optSearcher)
    {
    	if (optSearcher == null)
    		optSearcher = new NamespacesSearcher();
    	_searcher = optSearcher;
    }

    /// <summary>
    /// Skips the root project itself and any handle that has already been searched, so each
    /// referenced project is searched at most once.
    /// </summary>
    public void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
    {
    	if (rootProjectHandle == projectHandleToSearchFor)
    		return;

        if (_projectHandle2Namespaces.ContainsKey(projectHandleToSearchFor))
            return;

        IEnumerable<Namespace> enumNS = DeriveAllNamespaces(rootProjectHandle, searchApplication, projectHandleToSearchFor);

        if (enumNS != null)
        {
            // The LINQ query is deferred, so the search actually runs here, when the list is
            // filled.
            _projectHandle2Namespaces.Add(projectHandleToSearchFor, new List<Namespace>(enumNS));
        }
    }

	/// <summary>
	/// Each string from the searcher is split on '.' into a Namespace.
	/// </summary>
	private IEnumerable<Namespace> DeriveAllNamespaces(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
    {
        return from st in _searcher.GetAllNamespacesFromProject(rootProjectHandle, searchApplication, projectHandleToSearchFor)
               select new Namespace(st);
    }

    /// <summary>
    /// Gets the language model info for all projects that hold more than one namespace.
    /// </summary>
    public NamespacesLanguageModelInfo GetLMInfoForAmbigousLibs()
    {
    	List<KeyValuePair<Namespace, int>> listNamespace2ProjectHandle = new List<KeyValuePair<Namespace, int>>();
    	foreach (KeyValuePair<int, List<Namespace>> byProjHandle in _projectHandle2Namespaces)
    	{
    		// Projects with zero or one namespace add nothing. For example, project 7 holding
    		// "A.B" and "A.C" yields (A.B,7) and (A.C,7), while project 8 holding only "X" yields
    		// nothing.
    		if (byProjHandle.Value.Count > 1)
    		{
	    		foreach (Namespace ns in byProjHandle.Value)
	    		{
	    			listNamespace2ProjectHandle.Add(new KeyValuePair<Namespace, int>(ns, byProjHandle.Key));
	    		}
    		}
    	}
    	return new NamespacesLanguageModelInfo(listNamespace2ProjectHandle);
    }
} // class NamespacesMappingTableOld















/// <summary>
/// Lazy variant: AddProject only records handles, and all namespaces are fetched in one searcher
/// call on the first GetLMInfoForAmbigousLibs.
/// </summary>
class NamespacesMappingTable : INamespacesMappingTable
{
	/// <summary>
	/// Stays null until the first query and is then reused. Projects added after that query do not
	/// change it.
	/// </summary>
	Dictionary<int, List<Namespace>> _allDerivedNamespaces;
	readonly NamespacesSearcher _searcher;
	/// <summary>
	/// Handles to search, in the order they were added. Duplicates are rejected by a linear
	/// Contains.
	/// </summary>
	readonly List<int> _projectHandles2ToSearchFor = new List<int>();
	/// <summary>
	/// -1 means no root has been recorded yet.
	/// </summary>
	int _rootProjectHandle = -1;
	Guid _searchApplication = Guid.Empty;

	internal NamespacesMappingTable(NamespacesSearcher optSearcher)
	{
		if (optSearcher == null)
			optSearcher = new NamespacesSearcher();
		_searcher = optSearcher;
	}

	public void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
	{
		// Compares with the root recorded by earlier calls. While that is still -1, only a handle
		// of -1 matches here.
		if (_rootProjectHandle == projectHandleToSearchFor)
			return;
		if (_projectHandles2ToSearchFor.Contains(projectHandleToSearchFor))
			return;

		_projectHandles2ToSearchFor.Add(projectHandleToSearchFor);

		// In debug builds, asserts that every call uses the same root and search application.
		// Otherwise the latest values simply overwrite the stored ones.
		Debug.Assert(_rootProjectHandle == -1 || _rootProjectHandle == rootProjectHandle, "_rootProjectHandle == -1 || rootProjectHandle == rootProjectHandle");
		_rootProjectHandle = rootProjectHandle;

		Debug.Assert(_searchApplication == Guid.Empty || _searchApplication == searchApplication, "_searchApplication == Guid.Empty || _searchApplication == searchApplication");
		_searchApplication = searchApplication;
	}

	Dictionary<int, List<Namespace>> DeriveAllNamespaces(int rootProjectHandle, Guid searchApplication, List<int> projectHandlesToSearchFor)
	{
		return _searcher.GetAllNamespacesFromProjects(rootProjectHandle, searchApplication, projectHandlesToSearchFor);
	}

    /// <summary>
    /// Gets the language model info for all projects that hold more than one namespace.
    /// The namespaces are derived on first use.
    /// </summary>
    public NamespacesLanguageModelInfo GetLMInfoForAmbigousLibs()
    {
    	List<KeyValuePair<Namespace, int>> listNamespace2ProjectHandle = new List<KeyValuePair<Namespace, int>>();
    	// If no project was added, the search still runs, with -1, Guid.Empty and an empty list.
    	if (_allDerivedNamespaces == null)
    	{
    		_allDerivedNamespaces = DeriveAllNamespaces(_rootProjectHandle, _searchApplication, _projectHandles2ToSearchFor);
    	}
    	foreach (KeyValuePair<int, List<Namespace>> byProjHandle in _allDerivedNamespaces)
    	{
    		if (byProjHandle.Value.Count > 1)
    		{
	    		foreach (Namespace ns in byProjHandle.Value)
	    		{
	    			listNamespace2ProjectHandle.Add(new KeyValuePair<Namespace, int>(ns, byProjHandle.Key));
	    		}
    		}
    	}
    	return new NamespacesLanguageModelInfo(listNamespace2ProjectHandle);
    }
} // class NamespacesMappingTable









/// <summary>
/// A namespace held as its ordered name parts.
/// </summary>
class Namespace
{
	string[] _accessTokens;

	internal Namespace(string[] tokens)
	{
		Debug.Assert(tokens != null, "tokens != null");
		_accessTokens = tokens;
	}

	/// <summary>
	/// Splits on '.'. "A.B.C" gives ["A","B","C"], and "A..B" keeps an empty middle part.
	/// </summary>
	internal Namespace(string st)
		: this(st.Split('.'))
	{
	}

	internal IEnumerable<string> Tokens { get { return _accessTokens; } }
}





/// <summary>
/// Builds the runtime namespace table: shared tokens, unique token sequences, and pairs that link
/// each sequence to a project ident.
/// </summary>
class NamespacesLanguageModelInfo
{
	/// <summary>
	/// Case-insensitive lookup from token to its index in _namespaceTokens. "Foo" and "foo" share
	/// one index, and the spelling seen first is the one emitted.
	/// </summary>
	readonly Dictionary<string, int> _dictNamespaceToken2Index = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
	readonly List<string> _namespaceTokens = new List<string>();
	/// <summary>
	/// Unique token-index sequences. The position in this list is the N used in ns_N and
	/// nsContent_N.
	/// </summary>
	readonly List<NamespaceInfo> _namespaces = new List<NamespaceInfo>();

	/// <summary>
	/// One (namespace index, runtime project ident) pair per input pair, in input order. The same
	/// namespace index may be paired with several projects.
	/// </summary>
	readonly List<KeyValuePair<int, int>> _namespaces2projectidents = new List<KeyValuePair<int, int>>();

	internal NamespacesLanguageModelInfo(IEnumerable<KeyValuePair<Namespace, int>> namespace2projectHandles)
	{
		Debug.Assert(namespace2projectHandles != null, "namespace2projectHandles != null");

		// Idents are built first because every pair needs its project's ident.
		Dictionary<int, int> projectHandle2ident = BuildProjectHandleToRuntimeIdentTable(namespace2projectHandles);
		Debug.Assert(projectHandle2ident != null, "projectHandle2ident != null");

		foreach (var entry in namespace2projectHandles)
		{
			int nsIdx = AddNamespace(entry.Key);

			int projectIdent;
			// Every input handle was registered by BuildProjectHandleToRuntimeIdentTable, so this
			// lookup is expected to succeed. The ident must also fit in a 16-bit signed range.
			Trace.Assert(projectHandle2ident.TryGetValue(entry.Value, out projectIdent), "projectHandle2ident.TryGetValue(entry.Value, out projectIdent)");
			Trace.Assert(projectIdent <= short.MaxValue, "projectIdent <= short.MaxValue");
			_namespaces2projectidents.Add(new KeyValuePair<int, int>(nsIdx, projectIdent)); // store kvp<nsIdx, projectIdent>
		}
	}

	/// <summary>
	/// Emits token strings, the token pointer array, each namespace's index array and struct, the
	/// pair array, and finally the table instance. Example: A.B and A.C of one project give
	/// nsTok_0..2 = A,B,C, nsContent_0 := [0,1], nsContent_1 := [0,2], and nsproj :=
	/// [(ns_0,0),(ns_1,0)].
	/// </summary>
	internal void DeclareVariables(StringBuilder sb, ILibraryIdentifiers idents)
	{
		Debug.Assert(sb != null, "sb != null");
		Debug.Assert(idents != null, "idents != null");

		for (int i = 0; i < _namespaceTokens.Count; i++)
		{
			sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_BLOBINITCONST));
			// The STRING length is the token's character count, so each string is declared exactly
			// as long as its text.
			sb.AppendLine(string.Format("nsTok_{0} : STRING({1}) := '{2}';", i, _namespaceTokens[i].Length, _namespaceTokens[i]));
		}

		sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_BLOBINITCONST));
		// Arrays are zero-based, so the upper bound is the element count minus one.
		sb.AppendFormat("arrToks : ARRAY[0..{0}] OF POINTER TO STRING := [", _namespaceTokens.Count - 1);
		for (int i = 0; i < _namespaceTokens.Count; i++)
		{
			sb.AppendFormat(string.Format("ADR(nsTok_{0})", i));
			if (i < _namespaceTokens.Count - 1)
				sb.Append(",");
		}
		sb.AppendLine("];");

		for (int i = 0; i < _namespaces.Count; i++)
		{
			sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_BLOBINITCONST));
			sb.AppendFormat("nsContent_{0} : ARRAY[0..{1}] OF INT := [", i, _namespaces[i].TokenIndices.Length - 1);
			for (int j = 0; j < _namespaces[i].TokenIndices.Length; j++)
			{
				sb.Append(_namespaces[i].TokenIndices[j].ToString());
				if (j < _namespaces[i].TokenIndices.Length - 1)
					sb.Append(",");
			}
			sb.AppendLine("];");

			sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_BLOBINITCONST));
			// Each namespace struct points at its index array and carries that array's length.
			sb.AppendLine(string.Format("ns_{0} : {1} := (pTokens := ADR(nsContent_{0}), numTokens := {2});", i, idents.VisuStructNamespace, _namespaces[i].TokenIndices.Length));
		}

		sb.AppendLine(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_BLOBINITCONST));
		sb.AppendFormat("nsproj : ARRAY[0..{0}] OF {1} := [", _namespaces2projectidents.Count - 1, idents.VisuStructNamespaceProjectIdent);
		for (int i = 0; i < _namespaces2projectidents.Count; i++)
		{
			// The key is a namespace index, so pairs that share a namespace point at the same
			// ns_N.
			sb.AppendFormat("(pNamespace := ADR(ns_{0}), iProjectIdent := {1})", _namespaces2projectidents[i].Key, _namespaces2projectidents[i].Value);
			if (i < _namespaces2projectidents.Count - 1)
				sb.Append(",");
		}
		sb.AppendLine("];");

		// Initializing _registrationDummy calls VisuElems.VisuRegistrationHelpDuringDecl with
		// VisuElems.g_pOptNamespaceTable and the table's address while the declaration is being
		// initialized.
		sb.AppendLine(string.Format("nstable : {0} := (_pNamespaceTokens := ADR(arrToks), _iNamespaceTokensCount := {1}, _pNamespaces := ADR(nsproj), _iNamespacesCount := {2}, _registrationDummy := VisuElems.VisuRegistrationHelpDuringDecl(VisuElems.g_pOptNamespaceTable, ADR(nsTable)));",
			idents.VisuFbNamespaceTable,
			_namespaceTokens.Count,
			_namespaces2projectidents.Count));
	}

	/// <summary>
	/// True when at least one project contributed more than one namespace.
	/// </summary>
	internal bool SomethingToDeclare { get { return _namespaces2projectidents.Count > 0; } }

    /// <summary>
    /// Determines, for each unique project handle, a unique identifier that is used at runtime.
    /// </summary>
    /// <param name="namespace2projectHandles">Ready-to-use collection obtained from <see cref="INamespacesMappingTable.GetLMInfoForAmbigousLibs"/>.</param>
    /// <returns>Table of unique projectHandles and the corresponding unique runtime identifier. The runtime identifiers are assigned in the order of the project ids.
    /// The key of the returned table are the project handles, the values are the runtime identifiers (a ordinal counter for the unique project ids).</returns>
    static Dictionary<int, int> BuildProjectHandleToRuntimeIdentTable(IEnumerable<KeyValuePair<Namespace, int>> namespace2projectHandles)
    {
        // The HashSet skips repeated handles, and the SortedDictionary orders projects by Id,
        // ignoring case. Handle 7 (Id "Lib_b") and handle 3 (Id "lib_A") give 3→0 and 7→1,
        // whatever the input order.
        var uniqueProjectHandles = new HashSet<int>();
        var projectid2projectHandle = new SortedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        foreach (var entry in namespace2projectHandles)
        {
            if (uniqueProjectHandles.Contains(entry.Value))
                continue;

            AddRuntimeProjectIdent(projectid2projectHandle, entry.Value);

            uniqueProjectHandles.Add(entry.Value);
        }

        int projectIndex = 0;
        var result = new Dictionary<int, int>();
        // Idents are consecutive from 0 in sorted Id order.
        foreach (KeyValuePair<string, int> entry in projectid2projectHandle)
        {
            result.Add(entry.Value, projectIndex);
            projectIndex ++;
        }

        return result;
    }

    private static void AddRuntimeProjectIdent(SortedDictionary<string, int> projectid2projectHandle, int projectHandle)
    {
        Debug.Assert(projectid2projectHandle != null, "projectid2projectHandle != null");

        // Resolves the handle to a project to get its Id. Two projects whose Ids differ only in
        // case make SortedDictionary.Add throw ArgumentException.
        var pro = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
        Debug.Assert(pro != null, "pro != null");

        projectid2projectHandle.Add(pro.Id, pro.Handle);
    }

    /// <summary>
    /// Reuses token indices and whole sequences. Only a namespace made entirely of known tokens can
    /// match an existing sequence, so the scan is skipped as soon as a new token appears. For
    /// example, "a.b" after "A.B" gives [0,1] and returns 0.
    /// </summary>
    private int AddNamespace(Namespace ns)
    {
        Debug.Assert(ns != null, "ns != null");

        bool allTokensAlreadyKnown = true;
        List<int> newTokIndices = new List<int>();
        foreach (string tok in ns.Tokens)
        {
            int iTokIndex;
            if (!_dictNamespaceToken2Index.TryGetValue(tok, out iTokIndex))
            {
                _namespaceTokens.Add(tok);
                iTokIndex = _namespaceTokens.Count - 1;
                _dictNamespaceToken2Index.Add(tok, iTokIndex);
                allTokensAlreadyKnown = false;
            }
            newTokIndices.Add(iTokIndex);
        }

        if (allTokensAlreadyKnown)
        {
            // Maybe we know this exact combination already? Search sequentially for it...
            for (int i = 0; i < _namespaces.Count; i++)
            {
                NamespaceInfo nsinfo = _namespaces[i];
                if (nsinfo.TokenIndices.Length == newTokIndices.Count)
                {
                    bool equal = true;
                    for (int j = 0; j < newTokIndices.Count; j++)
                    {
                        if (nsinfo.TokenIndices[j] != newTokIndices[j])
                        {
                            equal = false;
                            break;
                        }
                    }

                    if (equal)
                    {
                        return i; // yai. found one. Use it!
                    }
                }
            }
        }

        // Not known -> insert it
        _namespaces.Add(new NamespaceInfo(newTokIndices.ToArray()));
        // The new sequence's index is its position at the end of the list.
        return _namespaces.Count - 1;
    }

	/// <summary>
	/// The token indices of one unique namespace, in name order.
	/// </summary>
	class NamespaceInfo
	{
		int[] _namespaceTokenIndices;

		internal NamespaceInfo(int[] tokenIndices)
		{
			Debug.Assert(tokenIndices != null, "tokenIndices != null");
			_namespaceTokenIndices = tokenIndices;
		}

		internal int[] TokenIndices { get { return _namespaceTokenIndices; } }
	}






} // class NamespacesLanguageModelInfo










/// <summary>
/// Callers add each referenced project, then request the language model info for projects with
/// several namespaces.
/// </summary>
interface INamespacesMappingTable
{
	void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor);
	NamespacesLanguageModelInfo GetLMInfoForAmbigousLibs();
}

} // namespace
