/*
 * Holds the settings of an IEC unit test step in a test script: libraries, excluded and selected
 * categories and functions, title, device read timeout, single application mode, login retries and
 * a description. Save writes them as one IecUnitTest XML element under a given parent, and
 * LoadFromXml reads such an element back. The XML constructor and CreateClone both go through
 * LoadFromXml. The element returns the shared TestScriptSequenceElementFactory as its Factory, and
 * that factory also runs it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Factories;
using System.Drawing;
using System.Xml;
using PELTELOR.ElreVia.TestManager;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript
{
	[StorageVersion("3.4.1.30-3.4.1.9999;3.4.3.0")]
	[TypeGuid("446D1498-D389-4882-9248-05C9F2535190")]
	public class TestScriptIecUnitTest : TestScriptSequenceElement, ITestScriptIecUnitTest4, ITestScriptIecUnitTest3, ITestScriptIecUnitTest2, ITestScriptIecUnitTest
	{
		/// <summary>
		/// Never null through the Description setter, which maps null to an empty string. An empty
		/// value is left out of the saved XML.
		/// </summary>
		private string _stDescription;
		// Constructors.
		public TestScriptIecUnitTest()
			: base()
		{
			Title = "";
            _stDescription = "";
			// These defaults survive loading whenever the XML lacks the matching child, because
			// the XML constructor runs this constructor first.
			DeviceReadTimeout = 5000;
            _libraries = new List<ILibraryReference>();
            _excludedCategories = new List<string>();
            _excludedFunctions = new List<string>();
            _selectedCategories = new List<string>();
            _selectedFunctions = new List<string>();
            LoginRetries = 3;
		}

		internal TestScriptIecUnitTest(XmlElement iecUnitTestElem) : this()
		{
			// Runs after this(), so every list already exists and absent XML children keep the
			// defaults.
			LoadFromXml(iecUnitTestElem);
		}

        // Interface methods.
        public override void Accept(ITestScriptVisitor visitor)
        {
            // Only VisitElse is called, so a visitor must handle this element there.
            visitor.VisitElse(this);
        }

        public override void Save(XmlElement parentElement)
        {
            // The element name must stay equal to the factory's TagName, because
            // CreateElement(XmlElement) refuses any other name.
            XmlElement iecUnitTestElem = parentElement.OwnerDocument.CreateElement(TAG_IECUNITTEST);
            parentElement.AppendChild(iecUnitTestElem);

            // Libraries and both excluded lists are always written, even when empty. Each library
            // keeps its name, version and company as attributes, which LoadFromXml passes back to
            // the library reference factory.
            XmlElement librariesElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_LIBRARIES);
            librariesElem.RemoveAll();
            foreach (var library in _libraries)
            {
                var libraryElem = librariesElem.OwnerDocument.CreateElement(TAG_LIBRARY);
                libraryElem.SetAttribute(TAG_NAME, library.Name);
                libraryElem.SetAttribute(TAG_VERSION, library.Version);
                libraryElem.SetAttribute(TAG_COMPANY, library.Company);
                librariesElem.AppendChild(libraryElem);
            }
            iecUnitTestElem.AppendChild(librariesElem);

            XmlElement excludedCategoriesElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_EXCLUDEDCATEGORIES);
            excludedCategoriesElem.RemoveAll();
            foreach (var excludedCategory in _excludedCategories)
            {
                var excludedCategoryElem = excludedCategoriesElem.OwnerDocument.CreateElement(TAG_CATEGORY);
                excludedCategoryElem.InnerText = excludedCategory;
                excludedCategoriesElem.AppendChild(excludedCategoryElem);
            }
            iecUnitTestElem.AppendChild(excludedCategoriesElem);

            XmlElement excludedFunctionsElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_EXCLUDEDFUNCTIONS);
            excludedFunctionsElem.RemoveAll();
            foreach (var excludedFunction in _excludedFunctions)
            {
                var excludedFunctionElem = excludedFunctionsElem.OwnerDocument.CreateElement(TAG_FUNCTION);
                excludedFunctionElem.InnerText = excludedFunction;
                excludedFunctionsElem.AppendChild(excludedFunctionElem);
            }
            iecUnitTestElem.AppendChild(excludedFunctionsElem);

            // Selected categories and functions are written only when non-empty. On loading, a
            // missing element leaves the list as it was.
            if (_selectedCategories.Count > 0)
            {
                XmlElement selectedCategoriesElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_SELECTEDCATEGORIES);
                selectedCategoriesElem.RemoveAll();
                foreach (var selectedCategory in _selectedCategories)
                {
                    var selectedCategoryElem = selectedCategoriesElem.OwnerDocument.CreateElement(TAG_CATEGORY);
                    selectedCategoryElem.InnerText = selectedCategory;
                    selectedCategoriesElem.AppendChild(selectedCategoryElem);
                }
                iecUnitTestElem.AppendChild(selectedCategoriesElem);
            }

            if (_selectedFunctions.Count > 0)
            {
                XmlElement selectedFunctionsElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_SELECTEDFUNCTIONS);
                selectedFunctionsElem.RemoveAll();
                foreach (var selectedFunction in _selectedFunctions)
                {
                    var selectedFunctionElem = selectedFunctionsElem.OwnerDocument.CreateElement(TAG_FUNCTION);
                    selectedFunctionElem.InnerText = selectedFunction;
                    selectedFunctionsElem.AppendChild(selectedFunctionElem);
                }
                iecUnitTestElem.AppendChild(selectedFunctionsElem);
            }

            XmlElement titleElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_TITLE);
            titleElem.InnerText = Title;
            iecUnitTestElem.AppendChild(titleElem);

            XmlElement deviceTimeocutElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_DEVICEREADTIMEOUT);
            // Values are written with ToString so that Convert.ToInt32 and Convert.ToBoolean in
            // LoadFromXml can read them back, for example 5000 and True.
            deviceTimeocutElem.InnerText = DeviceReadTimeout.ToString();
            iecUnitTestElem.AppendChild(deviceTimeocutElem);

            XmlElement singleApplicationTestElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_SINGLEAPPLICATIONMODE);
            singleApplicationTestElem.InnerText = SingleApplicationMode.ToString();
            iecUnitTestElem.AppendChild(singleApplicationTestElem);

            XmlElement loginRetriesElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_LOGIN_RETRIES);
            loginRetriesElem.InnerText = LoginRetries.ToString();
            iecUnitTestElem.AppendChild(loginRetriesElem);

            //Add desctiption
            if (!string.IsNullOrEmpty(_stDescription))
            {
                var descriptionElem = iecUnitTestElem.OwnerDocument.CreateElement(TAG_DESCIPTION);
                descriptionElem.InnerText = _stDescription;
                iecUnitTestElem.AppendChild(descriptionElem);
            }
        }
        private List<ILibraryReference> _libraries;
        /// <summary>
        /// Exposed only as an explicit interface member, so callers need an ITestScriptIecUnitTest
        /// reference to reach the libraries.
        /// </summary>
        List<ILibraryReference> ITestScriptIecUnitTest.Libraries
        {
            get { return _libraries; }
        }

        private List<string> _excludedCategories;
        /// <summary>
        /// Returns the live list, so callers edit it in place. LoadFromXml swaps in a new list, so
        /// a reference taken before a reload no longer belongs to this element.
        /// </summary>
        public List<string> ExcludedCategories
        {
            get { return _excludedCategories; }
        }
        
        private List<string> _excludedFunctions;
        public List<string> ExcludedFunctions
        {
            get { return _excludedFunctions; }
        }
        
        // Properties.
        public string Title { get; set; }
        
        public int DeviceReadTimeout { get; set; }

        public bool SingleApplicationMode { get; set; }

        public int LoginRetries { get; set; }

        /// <summary>
        /// Readonly and never replaced, unlike the excluded lists, so LoadFromXml appends to it
        /// instead of starting from an empty list.
        /// </summary>
        private readonly List<string> _selectedCategories;
        public List<string> SelectedCategories
        {
            get { return _selectedCategories; }
        }

        private readonly List<string> _selectedFunctions; 
        public List<string> SelectedFunctions
        {
            get { return _selectedFunctions; }
        }
		
        // Override methods.
        protected override TestScriptSequenceElement CreateClone(XmlElement elem)
        {
            // Goes through the XML constructor, so the clone gets fresh lists and the defaults
            // before the XML is applied.
            return new TestScriptIecUnitTest(elem);
        }
		
        protected override void LoadFromXml(XmlElement elem)
        {
            // Resets the values the XML may set, but leaves LoginRetries and both selected lists
            // untouched. On a fresh instance these still hold 3 and empty lists.
            Title = "";
            _stDescription = "";
            DeviceReadTimeout = 5000;
            _libraries = new List<ILibraryReference>();
            _excludedCategories = new List<string>();
            _excludedFunctions = new List<string>();
            SingleApplicationMode = false;

            if (elem.HasChildNodes)
            {
                // The foreach casts every child node to XmlElement, so a text or comment node
                // directly under the element throws. Children whose names match no tag are
                // ignored.
                foreach (XmlElement childElem in elem.ChildNodes)
                {
                    if (childElem.Name.Equals(TAG_LIBRARIES))
                    {
                        foreach (XmlElement childLib in childElem.ChildNodes)
                        {
                            var name = childLib.GetAttribute(TAG_NAME);
                            var version = childLib.GetAttribute(TAG_VERSION);
                            var company = childLib.GetAttribute(TAG_COMPANY);
                            // GetAttribute returns an empty string for a missing attribute, and
                            // that empty string is passed on unchanged.
                            var library = APEnvironment.LibraryReferenceFactory.CreateLibraryReference(name, version, company);
                            _libraries.Add(library);
                        }
                    }
                    else if (childElem.Name.Equals(TAG_EXCLUDEDCATEGORIES))
                    {
                        foreach (XmlElement childCategories in childElem.ChildNodes)
                        {
                            _excludedCategories.Add(childCategories.InnerText);
                        }
                    }
                    else if (childElem.Name.Equals(TAG_EXCLUDEDFUNCTIONS))
                    {
                        foreach (XmlElement childFunctions in childElem.ChildNodes)
                        {
                            _excludedFunctions.Add(childFunctions.InnerText);
                        }
                    }
                    else if (childElem.Name.Equals(TAG_SELECTEDCATEGORIES))
                    {
                        foreach (XmlElement childCategories in childElem.ChildNodes)
                        {
                            _selectedCategories.Add(childCategories.InnerText);
                        }
                    }
                    else if (childElem.Name.Equals(TAG_SELECTEDFUNCTIONS))
                    {
                        foreach (XmlElement childFunctions in childElem.ChildNodes)
                        {
                            _selectedFunctions.Add(childFunctions.InnerText);
                        }
                    }
                    else if (childElem.Name.Equals(TAG_TITLE))
                    {
                        Title = childElem.InnerText;
                    }
                    else if (childElem.Name.Equals(TAG_DEVICEREADTIMEOUT))
                    {
                        // Convert.ToInt32 throws on non-numeric text. As with the other
                        // conversions here, a throw leaves the fields read so far already set.
                        DeviceReadTimeout = Convert.ToInt32(childElem.InnerText);
                    }
                    else if (childElem.Name.Equals(TAG_SINGLEAPPLICATIONMODE))
                    {
                        // Convert.ToBoolean accepts the True or False text that Save writes,
                        // regardless of case.
                        SingleApplicationMode = Convert.ToBoolean(childElem.InnerText);
                    }
                    else if (childElem.Name.Equals(TAG_LOGIN_RETRIES))
                    {
                        LoginRetries = Convert.ToInt32(childElem.InnerText);
                    }
                    else if (childElem.Name.Equals(TAG_DESCIPTION))
                    {
                        _stDescription = childElem.InnerText;
                    }
                }
            }
        }
        
    	// IExternalTestScriptSequenceElement Members.
        public System.Drawing.Icon Icon
        {
            get
            {
                return Resources.Icon_IecUnitTest;
            }
        }
		
        public ITestScriptSequenceElementFactory Factory
        {
            get
            {
                // Returns the shared factory, which also serves as this element's runner.
                return TestScriptSequenceElementFactory.Instance;
            }
        }
        public string Description
        {
            get { return _stDescription; }
            set { _stDescription = value ?? ""; }
        }
        
        // Constants.        
        private const string TAG_IECUNITTEST = "IecUnitTest";
        /// <summary>
        /// These tag names make up the saved XML format. Renaming one stops XML written with the
        /// old name from loading into that field.
        /// </summary>
        private const string TAG_LIBRARIES = "Libraries";
        private const string TAG_LIBRARY = "Library";
        private const string TAG_NAME = "Name";
        private const string TAG_VERSION = "Version";
        private const string TAG_COMPANY = "Company";
        private const string TAG_EXCLUDEDCATEGORIES = "ExcludedCategories";
        private const string TAG_EXCLUDEDFUNCTIONS = "ExcludedFunctions";
        private const string TAG_CATEGORY = "Category";
        private const string TAG_FUNCTION = "Function";
        private const string TAG_SELECTEDCATEGORIES = "SelectedCategories";
        private const string TAG_SELECTEDFUNCTIONS = "SelectedFunctions";
        private const string TAG_TITLE = "Title";
        private const string TAG_DEVICEREADTIMEOUT = "DeviceReadTimeout";
        private const string TAG_SINGLEAPPLICATIONMODE = "SingleApplicationMode";
        private const string TAG_LOGIN_RETRIES = "LoginRetries";
        private const string TAG_DESCIPTION = "Description";

	}
}
