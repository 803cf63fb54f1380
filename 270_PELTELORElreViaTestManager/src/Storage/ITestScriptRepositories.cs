using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>
    /// Signature for ElementAdded and ElementRemoved on ITestScriptSequence. nIndex is the
    /// element's position in that sequence.
    /// </summary>
    [ReleasedDelegate()]
	public delegate void SequenceElementEventHandler(object sender, ITestScriptSequenceElement element, int nIndex);

	/// <summary>
	/// Signature for WhenAdded and WhenRemoved on ITestScriptWhens. nIndex is the branch's position
	/// in that list.
	/// </summary>
	[ReleasedDelegate()]
	public delegate void WhenEventHandler(object sender, ITestScriptWhen when, int nIndex);

    /// <summary>
    /// Supplies the content of a report from its summary. Stream is IDisposable, so whoever
    /// receives the returned stream has to dispose of it.
    /// </summary>
    [ReleasedDelegate()]
    public delegate Stream OpenReportStream(ITestReportSummary reportSummary);

    /// <summary>
    /// Supplies the content of a file that a test report refers to. Both the report and the
    /// reference are passed, so the same reference can resolve differently per report.
    /// </summary>
    [ReleasedDelegate()]
    public delegate Stream OpenFileStream(ITestReport testReport, IFileReference fileReference);

    /// <summary>
    /// Supplies the script definition for the given script information as a Stream, which the
    /// receiver must dispose of.
    /// </summary>
    [ReleasedDelegate()]
    public delegate Stream OpenScriptDefinitionStream(ITestScriptInformation scriptInfo);

    /// <summary>
	/// A filter to be applied to get child ITestCategories of an ITestCategory
	/// </summary>
	[Flags()]
	public enum TestCategoryFilter
	{
		/// <summary>
		/// Filter for TestScripts
		/// </summary>
        [ReleasedEnumMember()]
        TestScripts = 0x0001,
		/// <summary>
		/// Filter for TestReports
		/// </summary>
        [ReleasedEnumMember()]
        TestReports = 0x0004,

		/// <summary>
		/// Never use this
		/// </summary>
        [ReleasedEnumMember()]
		TestCases = 0x0002,

		/// <summary>
		/// Everything
		/// Don't use "All", use "TestScripts | TestReports" instead 
		/// </summary>
        [ReleasedEnumMember()]
        All = 0x7FFFFFFF,

		/// <summary>
		/// Every category, whatever it holds (the same as All)
		/// </summary>
        [ReleasedEnumMember()]
        Any = All,

	}

    /// <summary>
    /// All repositories for a test repository
    /// </summary>
    public enum TestRepositoryPart
    {
        /// <summary>
        /// Do not use any more
        /// </summary>
        [Obsolete("Do not use any more")]
        [ReleasedEnumMember()]
        TestCases = 0,
        /// <summary>
        /// Is TestScripts
        /// </summary>
        [ReleasedEnumMember()]
        TestScripts = 1,
        /// <summary>
        /// Is TestReports
        /// </summary>
        [ReleasedEnumMember()]
        TestReports = 2

    };

	/// <summary>
	/// A Repository for ITestScripts
	/// </summary>
	[ReleasedInterface()]
	public interface ITestScriptRepository : IEnumerable<ITestScript>
	{
		/// <summary>
		/// Adds a new test script to the repository by dublicating the given script.
		/// <para>The category specified by <see cref="ITestScriptInformation.FullName"/> has to exist.</para>
		/// </summary>
		/// <param name="testScript">The test script to be installed</param>
		/// <returns>A copy of the installed test script</returns>
		ITestScript Install(ITestScript testScript);

		/// <summary>
		/// Adds a new test script to the repository from a given file
		/// <para>The category specified by <see cref="ITestScriptInformation.FullName"/> has to exist.</para>
		/// </summary>
		/// <param name="stTestScriptFile">The full name of the TestScript file (xml) to be installed</param>
		/// <returns>A ITestScript object with the informations of the installed TestScript</returns>
		ITestScript Install(string stTestScriptFile);

		/// <summary>
		/// Creates a new empty test script
		/// </summary>
		/// <returns>a new ITestScript object, Category and Version is not set jet.</returns> 
		ITestScript CreateTestScript();

		/// <summary>
		/// Returns the test script to be modified.
		/// - If the passed test script is an instance of ITestScriptModifiable, the passed script is returned
		/// - Otherwise it returns a copy of the param script (using <see cref="Install(ITestScript)"/>)
		/// </summary>
		/// <param name="testscript">The test script to check</param>
		/// <returns>An ITestScriptModifiable object</returns>
        ITestScript GetTestScriptToModify(ITestScript testscript);



		/// <summary>
		/// Removes a test script from the repository. 
		/// Only there is only one test script installed with the given name, this test script is removed.
		/// </summary>
		/// <param name="stFullName">The full Name of the test script to be removed</param>
        void Uninstall(string stFullName, Version version);

        /// <summary>
		/// Exports a given test script to a file
		/// </summary>
        void Export(string stFullName, Version version, string stTestScriptFile);

		/// <summary>
		/// returns the number of all TestScripts in this repository
		/// </summary>
		int Count { get; }

        /// <summary>
        /// Get the given test scripts.
        /// </summary>
        ITestScript[] this[string stFullName] { get; }
        

		/// <summary>
		/// Retrieves the first ITestScript with the specified name and version
		/// </summary>
        ITestScript this[string stFullName, Version version] { get; }

		/// <summary>
		/// Gets all Test Scripts of a given Category
		/// </summary>
		/// <exception cref="ArgumentNullException">if category is null</exception>
		/// <exception cref="ArgumentException">If the given category is not part of this test script Repository</exception>
		ITestScript[] GetTestScripts(ITestCategory category);


		/// <summary>
		/// Specifies if an ITestScript (with the given Name) is referenced by other TestScripts in this repository
		/// </summary>
		/// <param name="stFullName">The full name of the test script (file!)</param>
        /// <param name="version">The version to search for</param>
        /// <param name="bIgnoreUnversioned">WSpecifies if unversioned references should be ignored. Otherwise null versions match everything</param>
		/// <returns>true if there are references is found</returns>
        bool IsReferenced(string stFullName, Version version, bool bIgnoreUnversioned);

		/// <summary>
		/// Finds all references to a TestScript
		/// </summary>
		/// <param name="stFullName">The full name of the test script (file!)</param>
        /// <param name="version">The version to search for</param>
        /// <param name="bIgnoreUnversioned">Specifies if unversioned references should be ignored. Otherwise null versions match everything</param>
		/// <returns>all ITestScriptCalls that call the test with the given name</returns>
        ITestScript[] FindAllScriptReferences(string stFullName, Version version, bool bIgnoreUnversioned);

		/// <summary>
		/// Finds all references to a TestScript
		/// </summary>
		/// <param name="stFullName">The full name of the test script (file!)</param>
        /// <param name="version">The version to search for</param>
		/// <returns>all ITestScriptCalls that call the test with the given name</returns>
        ITestReport[] FindAllReportReferences(string stFullName, Version version);


		/// <summary>
		/// Gets raised after a TestScript has been installed
		/// </summary>
		event EventHandler<TestScriptEventArgs> Installed;


		/// <summary>
		/// Gets raised after a TestScript has been removed
		/// </summary>
		event EventHandler<TestScriptEventArgs> Uninstalled;

        
	}

    /// <summary>
    /// TestScriptRepository version 2
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptRepository2 : ITestScriptRepository
    {
        /// <summary>
        /// Returns the references for all scripts matching the given name and version. References that
        /// refer to a foreign script, that hide a script with a different name, that are currently invalid
        /// (script is missing) or that are not versioned (don't specify a version) are included too.
        /// </summary>
        /// <param name="stFullName">The full name of the test script (file!)</param>
        /// <param name="version">The version to search for</param>
        /// <returns>All ITestScriptCalls that call the test script with the given name and version</returns>
        IList<ITestScriptReference> CollectAllScriptReferences(string stFullName, Version version);

    }

    /// <summary>
    /// TestScriptRepository version 3
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptRepository3 : ITestScriptRepository2
    {
        /// <summary>
        /// Changes the category of a test script. Use this method instead of <see cref="ITestScriptRepository.Uninstall(string, Version)"/> 
        /// and <see cref="ITestScriptRepository.Install(ITestScript)"/> in order to ensure that references and testscript
        /// ids are updated properly.
        /// </summary>
        /// <param name="script">The script to modify, won't be updated</param>
        /// <returns>An ITestScriptModifiable object that represents the new target script, any changes made to this object will
        /// be discarded in the repository, e.g. you have to call once Update to be able to commit your changes.</returns>
        ITestScript Move(ITestScript script, ITestCategory category);

        /// <summary>
        /// Renames a test script. Use this method instead of <see cref="ITestScriptRepository.Uninstall(string, Version)"/> 
        /// and <see cref="ITestScriptRepository.Install(ITestScript)"/> in order to ensure that references and testscript
        /// ids are updated properly.
        /// </summary>
        /// <param name="script">The script to rename, won't be updated</param>
        /// <param name="stNewName">The new name for that script</param>
        /// <param name="newVersion">The new version for that script</param>
        /// <returns>An ITestScriptModifiable object that represents the new target script, any changes made to this object will
        /// be discarded in the repository, e.g. you have to call once Update to be able to commit your changes.</returns>
        ITestScript Rename(ITestScript script, string stNewName, Version newVersion);

        /// <summary>
        /// Renames a test script. Use this method instead of <see cref="ITestScriptRepository.Uninstall(string, Version)"/> 
        /// and <see cref="ITestScriptRepository.Install(ITestScript)"/> in order to ensure that references and testscript
        /// ids are updated properly.
        /// </summary>
        /// <param name="script">The new name and version are specified by the new name and version of the specified script.
        /// If the script is to overwrite an already existing script the changes are discarded, script
        /// won't be updated, the new name and version are specified by the old name and version.
        /// </param>
        /// <param name="stOldName">The old name of that script</param>
        /// <param name="oldVersion">The old version of that script</param>
        /// <returns>An ITestScriptModifiable object that represents the new target script, any changes made to this object will
        /// be discarded in the repository, e.g. you have to call once Update to be able to commit your changes.</returns>
        ITestScript Rename(string stOldName, Version oldVersion, ITestScript script);
    }

    /// <summary>
    /// A sequence of IScriptTestSequenceElements
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptSequence : ITestScriptAcceptor, IEnumerable<ITestScriptSequenceElement>
    {
		/// <summary>
		/// Count of elements in this sequence
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets an element by index
		/// </summary>
		ITestScriptSequenceElement this[int nIndex]{ get; }


		/// <summary>
        /// Adds a new ITestScriptTestCase as specified sequence element to the <see cref="ITestScriptSequence"/> object.
		/// </summary>
        /// <param name="nIndex">The position in this sequence where the element shall be added</param>
		/// <param name="stTitle">The title of the ITestScriptTestCase</param>
		/// <returns> The newly created ITestScriptTestCase object </returns>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
		ITestScriptTestCase AddTestCase(int nIndex, string stTitle);

		/// <summary>
		/// Adds a new ITestScriptCall as sequence element to the <see cref="ITestScriptSequence"/> object.
		/// </summary>
		/// <param name="nIndex">The position in this sequence where the element shall be added</param>
		/// <param name="stName">The name of the script to call</param>
        /// <param name="version">The the version of the script to call</param>
		/// <returns> The newly created ITestScriptCall object </returns>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
        ITestScriptCall AddCall(int nIndex, string stName, Version version);

		/// <summary>
		/// Adds a new ITestScriptChoose as sequence element to the <see cref="ITestScriptSequence"/> object.
		/// </summary>
		/// <param name="nIndex">The position in this sequence where the element shall be added</param>
		/// <returns> The newly created ITestScriptChoose object </returns>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
		ITestScriptChoose AddChoose(int nIndex);

		/// <summary>
		/// Adds a new ITestScriptGroup as sequence element to the <see cref="ITestScriptSequence"/> object.
		/// </summary>
		/// <param name="nIndex">The position in this sequence where the element shall be added</param>
		/// <returns> The newly created ITestScriptGroup object </returns>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
		ITestScriptGroup AddGroup(int nIndex);

        /// <summary>
        /// Adds a new ITestScriptRepeat as sequence element to the <see cref="ITestScriptSequence"/> object.
        /// </summary>
        /// <param name="nIndex">The position in this sequence where the element shall be added</param>
        /// <returns> The newly created ITestScriptRepeat object </returns>
        /// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
        ITestScriptRepeat AddRepeat(int nIndex);

        /// <summary>
        /// Adds a new <see cref="ITestScriptAssign"/> as sequence element to the <see cref="ITestScriptSequence"/> object.
        /// </summary>
        /// <param name="nIndex">The position in this sequence where the element shall be added</param>
        /// <returns> The newly created ITestScriptAssign object </returns>
        /// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
        ITestScriptAssign AddAssign(int nIndex);

		/// <summary>
		/// Adds a given element to this sequence
		/// </summary>
		/// <param name="nIndex">The position in this sequence where the element shall be inserted</param>
		/// <param name="element">The element to add</param>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range:</exception>
		void Add(int nIndex, ITestScriptSequenceElement element);


        /// <summary>
        /// Moves a sequence element within this sequence to another position
        /// </summary>
        /// <param name="nSourceIndex">The index where the element currently is</param>
        /// <param name="nDestinationIndex">The index where the element shall move to</param>
        void Move(int nSourceIndex, int nDestinationIndex);
		/// <summary>
		/// Gets the index of an element in this sequence
		/// </summary>
		/// <param name="element">The element to check</param>
		/// <returns>The index of the element or -1 if it's not a part of this sequence</returns>
		int IndexOf(ITestScriptSequenceElement element);

		/// <summary>
		/// Removes an element from this sequence
		/// </summary>
		/// <param name="element">The element to remove</param>
		/// <exception cref="ArgumentOutOfRangeException">if the element is not part of this sequence</exception>
		void Remove(ITestScriptSequenceElement element);

		/// <summary>
		/// Removes an element by index
		/// </summary>
		/// <param name="nIndex">The index of the element to remove</param>
        /// <exception cref="ArgumentOutOfRangeException">if index is out of range:</exception>
		void RemoveAt(int nIndex);

		/// <summary>
		/// Removes all elements from this sequence
		/// </summary>
		void Clear();

		/// <summary>
		/// Gets raised after an element has been added to this sequence
		/// </summary>
		event SequenceElementEventHandler ElementAdded;

		/// <summary>
		/// Gets raised after an element has been removed from this sequence
		/// </summary>
		event SequenceElementEventHandler ElementRemoved;
    }

    /// <summary>
    /// Version 2
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptSequence2 : ITestScriptSequence
    {
        /// <summary>
        /// Adds an element chosen by its runtime Type rather than through a dedicated AddX method.
        /// nIndex is a position in this sequence, as in the other Add methods, and the new element
        /// is returned.
        /// </summary>
        ITestScriptSequenceElement Add(int nIndex, Type typeElement);
    }

    /// <summary>
    /// Version 2 of a sequence element, which adds writing itself to XML.
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptSequenceElement2:ITestScriptSequenceElement
    {
        /// <summary>
        /// The caller supplies the parent node, so the element is written under whatever node it is
        /// given and does not pick its own place in the document.
        /// </summary>
        void Save(XmlElement parentElement);
    }
    /// <summary>
	///The ITestScriptTestCase interface represents a test case in the file system. 
	///These objects are owned by ITestScript objects. Creating one of them 
	///requires a ITestScript object, which provides a Add method for creating 
	///ITestScriptTestCase objects.
	/// </summary>
	[ReleasedInterface()]
    public interface ITestScriptTestCase : ITestScriptSequenceElement
    {
		/// <summary>
		/// The ITestCaseInformation Interface represents the information of a Test Case
		/// </summary>
		ITestCaseInformation Information { get; }

		/// <summary>
		/// The input parameters of this script file
		/// </summary>
		ITestScriptParameters Inputs { get; }

		/// <summary>
		/// The output parameters of this script file
		/// </summary>
		ITestScriptParameters Outputs { get; }

		/// <summary>
		/// The test case actions 
		/// </summary>
		ITestActions Actions { get; }
	}

	/// <summary>
	/// Represents a list of test cases, this could be either in a <see cref="ITestScript"/> or a <see cref="ITestScriptGroup"/>
	/// </summary>
	[ReleasedInterface()]
	public interface ITestScriptTestCases : IEnumerable<ITestScriptTestCase>
	{
		/// <summary>
		/// Count of test cases in this list
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets a test case by index
		/// </summary>
		ITestScriptTestCase this[int nIndex] {get;}

		/// <summary>
		/// Adds a new ITestScriptTestCase as specified sequence element to the <see cref="ITestScript"/> object.
		/// </summary>
		/// <param name="nIndex">The index in the list</param>
		/// <param name="stTitle">The title of the ITestScriptTestCase</param>
		/// <returns> The newly created ITestScriptTestCase object</returns>
		/// <exception cref="ArgumentException">if the test case title is not a valid XML element name
		/// <para>An XML element name must start with a alphabetic character and may contain only alphabetic characters, digits, '-', '_', '.', '$' and ':'.</para></exception>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range: </exception>
		ITestScriptTestCase AddTestCase(int nIndex, string stTitle);

        /// <summary>
        /// Moves a test case within the list to another position
        /// </summary>
        /// <param name="nSourceIndex">The index where the test case currently is</param>
        /// <param name="nDestinationIndex">The index where thhe test case shall move to</param>
        void Move(int nSourceIndex, int nDestinationIndex);

		/// <summary>
		/// Gets the index of a test case in the list
		/// </summary>
		/// <param name="test">The test case to check</param>
		/// <returns>The index of the test case or -1 if it's not part of this list</returns>
        int IndexOf(ITestScriptTestCase test);

		/// <summary>
		/// Removes a test case from the list
		/// </summary>
		/// <param name="test">The test case to remove</param>
		/// <exception cref="ArgumentException">If the test case does not belong to this script</exception>
        /// <exception cref="ArgumentOutOfRangeException">if the new index is out of range:</exception>
		void Remove(ITestScriptTestCase test);

		/// <summary>
		/// Removes a test case by index
		/// </summary>
		/// <param name="nIndex">The index to the element in this seqeuence to remove</param>
		/// <exception cref="ArgumentOutOfRangeException">if index is out of range</exception>
		void RemoveAt(int nIndex);
	}

    /// <summary>
    /// Interface for visiting a ITestScriptSequence (or ITestScript)
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptVisitor
    {
        /// <summary>
        /// Adding or removing a member on this interface breaks every implementer, including
        /// ITestScriptValidator implementations, which inherit it. Overloads are chosen by the
        /// argument's compile-time type, so a reference typed only as a base interface binds to the
        /// overload for that type, or to none.
        /// </summary>
        void Visit(ITestScriptSequence sequence);
        /// <summary>
        /// Called for a test case element. Its Inputs, Outputs and Actions are reachable from the
        /// argument; the visitor itself decides whether to descend into them.
        /// </summary>
        void Visit(ITestScriptTestCase test);
        /// <summary>
        /// Called for a call to another script by name and version.
        /// </summary>
        void Visit(ITestScriptCall call);
        /// <summary>
        /// Called for a choose element. Its branches are ITestScriptWhens and ITestScriptOtherwise,
        /// each with an overload of its own below.
        /// </summary>
        void Visit(ITestScriptChoose choose);
        /// <summary>
        /// Called for a group element.
        /// </summary>
        void Visit(ITestScriptGroup group);
        /// <summary>
        /// Called for a repeat element.
        /// </summary>
        void Visit(ITestScriptRepeat repeat);
        /// <summary>
        /// Called for a single test action. This is the only entry point here for ITestAction;
        /// there is no separate overload for the ITestActions list.
        /// </summary>
        void Visit(ITestAction action);
        /// <summary>
        /// ITestScriptWhens is itself an ITestScriptAcceptor, so the list of branches is visited
        /// once as a whole, in addition to each of its ITestScriptWhen entries.
        /// </summary>
        void Visit(ITestScriptWhens whens);
        /// <summary>
        /// Called for one branch. Its Condition is a plain string that this interface never
        /// evaluates, and its body is an ITestScriptSequence with its own overload.
        /// </summary>
        void Visit(ITestScriptWhen when);
        /// <summary>
        /// Called for an assign element.
        /// </summary>
        void Visit(ITestScriptAssign assign);
        /// <summary>
        /// Called for the otherwise branch of a choose.
        /// </summary>
        void Visit(ITestScriptOtherwise otherwise);
        /// <summary>
        /// This member has a different name from Visit, so overload resolution never picks it. A
        /// caller holding an ITestScriptAcceptor of no listed type must call it explicitly.
        /// </summary>
        void VisitElse(ITestScriptAcceptor elem);

    }

    /// <summary>
    /// A when statement
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptWhen : ITestScriptAcceptor
    {
        /// <summary>
        /// The condition
        /// </summary>
        string Condition { get; set; }

        /// <summary>
        /// The sequence to execute if the condtion evaulates to true
        /// </summary>
        ITestScriptSequence Sequence { get; }
    }

    /// <summary>
    /// List of when statements
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptWhens : ITestScriptAcceptor, IEnumerable<ITestScriptWhen>
    {
        /// <summary>
        /// Count of elements
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets an element
        /// </summary>
        /// <param name="nIndex">The index, starting at zero</param>
        /// <returns>The element at that index</returns>
        ITestScriptWhen this[int nIndex] { get; }

        /// <summary>
        /// Adds a new ITestScriptWhen at the specified position
        /// </summary>
        /// <param name="nIndex">Position to add the element at, starting at zero</param>
        /// <returns>The new ITestScriptWhen element</returns>
        ITestScriptWhen Add(int nIndex);

        /// <summary>
        /// Adds a ITestScriptWhen at the specified position
        /// </summary>
        /// <param name="nIndex">Position to add the element at, starting at zero</param>
        /// <param name="when">The ITestScriptWhen element to insert</param>
        void Add(int nIndex, ITestScriptWhen when);

        /// <summary>
        /// Gets the index of an element in this list
        /// </summary>
        /// <param name="when">The element to find</param>
        /// <returns>The index of that element or -1 if it is not in this list</returns>
        int IndexOf(ITestScriptWhen when);

        /// <summary>
        /// Removes an element from this list
        /// </summary>
        /// <param name="when">The element to remove</param>
        /// <exception cref="ArgumentException">If the element is not part of this list</exception>
        void Remove(ITestScriptWhen when);

        /// <summary>
        /// Removes an element from this list at a specified position
        /// </summary>
        /// <param name="nIndex">Index of the element to remove, starting at zero</param>
        void RemoveAt(int nIndex);

        /// <summary>
        /// Gets raised after an element has been added
        /// </summary>
        event WhenEventHandler WhenAdded;

        /// <summary>
        /// Gets raised after an element has been removed
        /// </summary>
        event WhenEventHandler WhenRemoved;
    }

    /// <summary>
    /// A list of test report versions
    /// This list is used to control, which application was used to create the report 
    /// etc.
    /// </summary>
    [ReleasedInterface()]
    public interface ITesteeVersionInformations : IEnumerable<ITesteeVersionInformation>
    {
        /// <summary>
        /// Gets the number of elements in this list
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Adds a new element to this list
        /// </summary>
        /// <param name="stTesteeName">The name of the testee</param>
        /// <param name="stVersionInfo">The version information for the testee</param>
        /// <exception cref="ArgumentNullException">If the testee name or version info is null</exception>
        ITesteeVersionInformation Add(string stTesteeName, string stVersionInfo);

        /// <summary>
        /// Gets an element at a specified position
        /// </summary>
        /// <param name="nIndex">Index of the element to select, starting at zero</param>
        /// <returns>The element at that position</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the index is out of range</exception>
        ITesteeVersionInformation this[int nIndex] { get; }


        /// <summary>
        /// Removes an element from this list
        /// </summary>
        /// <param name="versioninfo">The element to remove</param>
        /// <exception cref="ArgumentException">If the element was not part of this list</exception>
        void Remove(ITesteeVersionInformation versioninfo);


        /// <summary>
        /// Removes an element from this list
        /// </summary>
        /// <param name="stTesteeName">The name of the testee whos entry shall be removed from this list</param>
        void Remove(string stTesteeName);

        /// <summary>
        /// Removes an element from this list at a specified position
        /// </summary>
        /// <param name="nIndex">Index position of the element to remove, starting at zero</param>
        /// <exception cref="ArgumentOutOfRangeException">If the index is out of range</exception>
        void RemoveAt(int nIndex);

    }

    /// <summary>
    /// This interfacee is for describing a testee that was used in a test report
    /// as well as its version information and if it was unsaved by the time the 
    /// test report was generated.
    /// </summary>
    [ReleasedInterface()]
    public interface ITesteeVersionInformation
    {
        /// <summary>
        /// Gets or sets the test application name
        /// </summary>
        string TesteeName { get; set; }

        /// <summary>
        /// Gets or sets the test application version information
        /// </summary>
        string VersionInfo { get; set; }

        /// <summary>
        /// Indicates if this information is valid. The debugee is considered invalid, because its modified. The VersionInformation
        /// reflects the version of the debugee last supporting this functionality.
        /// </summary>
        bool IsUnsaved { get; }
    }

    /// <summary>
    /// Version 2 of ITestesteeVersionInformations
    /// </summary>
    [ReleasedInterface()]
    public interface ITesteeVersionInformations2 : ITesteeVersionInformations
    {
        /// <summary>
        /// Specifies if this list contains an element for the given testee
        /// </summary>
        /// <param name="stTesteeName">Name of the testee</param>
        /// <returns>true if there is this testee has been installed, false otherwise</returns>
        bool Contains(string stTesteeName);

        /// <summary>
        /// Returns all entries for the given testee
        /// </summary>
        /// <param name="stTesteeName">Name of the testee</param>
        ITesteeVersionInformation[] this[string stTesteeName] { get; }
    }

    /// <summary>
    /// This interface is used for handling timing information in all elements of a TestScript if 
    /// that specific element supports timing information (like ITestScriptTestCase or ITestScriptCall oder ITestActions)
    /// </summary>
    [ReleasedInterface()]
    public interface ITiming
    {
        /// <summary>
        /// Gets the DateTime object, the StartTime of ...
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the DateTime object, the EndTime of ...
        /// </summary>
        DateTime EndTime { get; }

        /// <summary>
        /// Gets the Duration of ...
        /// </summary>
        TimeSpan Duration { get; }
    }

    /// <summary>
    /// The result state of a test
    /// </summary>
    public enum TestState
    {
        /// <summary>
        /// Enumeration element: Succeeded
        /// </summary>
        [ReleasedEnumMember()]
        Succeeded = 0,
        /// <summary>
        /// Enumeration element: Failed
        /// </summary>
        [ReleasedEnumMember()]
        Failed = 1,
        /// <summary>
        /// Enumeration element: Skipped
        /// </summary>
        [ReleasedEnumMember()]
        Skipped = 2,
        /// <summary>
        /// Enumeration element: InitFailed
        /// </summary>
        [ReleasedEnumMember()]
        InitFailed = 3,
        /// <summary>
        /// Enumeration element: CommentedOut
        /// Marker for TestScript Editor if this test case is commented out.
        /// Will store this information in TestReport.
        /// </summary>
        [ReleasedEnumMember()]
        CommentedOut = 4,
        /// <summary>
        /// Enumeration element: Canceled (the run was canceled before the test case ran)
        /// </summary>
        [ReleasedEnumMember()]
        Canceled = 5,
        /// <summary>
        /// Enumeration element: Passed (the name 258 uses for Succeeded)
        /// </summary>
        [ReleasedEnumMember()]
        Passed = Succeeded,
        /// <summary>
        /// Enumeration element: Error (the name 258 uses for Failed)
        /// </summary>
        [ReleasedEnumMember()]
        Error = Failed,

    }


    /// <summary>
    /// The reason why a TestScript is uninstalled
    /// </summary>
    public enum UninstallReason
    {
        /// <summary>
        /// The script is uninstalled because an existing item will be overwritten by another one
        /// </summary>
        [ReleasedEnumMember()]
        Install,

        /// <summary>
        /// The script is uninstalled because it is going to be removed from the system
        /// </summary>
        [ReleasedEnumMember()]
        Delete,

        /// <summary>
        /// The script is uninstalled because it is going to be renamed
        /// </summary>
        [ReleasedEnumMember()]
        Rename,

        /// <summary>
        /// The script is uninstalled because it is going to be moved
        /// </summary>
        [ReleasedEnumMember()]
        Move
    }
}
