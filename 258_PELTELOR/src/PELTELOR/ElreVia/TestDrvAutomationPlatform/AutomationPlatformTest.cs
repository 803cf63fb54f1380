/*
 * Holds the settings of one automation platform test inside a test script sequence: a title, a
 * list of assembly names, a list of category names and two category filter flags. Both
 * constructors go through SetDefaults. The XML constructor then reads values over those defaults
 * in LoadFromXml, while Save writes the same layout back, so the two must change together.
 * Visitors reach it through VisitElse, and its icon and factory come from shared static instances.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvAutomationPlatform.Properties;
using System.Drawing;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    [StorageVersion("4.0.0.0")]
    [TypeGuid("{11955b03-5ca4-4cc5-a89d-3ed00c7ad861}")]
    public class AutomationPlatformTest : GenericObject2, ITestScriptAutomationPlatformTest
    {
        #region Fields

        /// <summary>
        /// Never null after construction, because every write goes through the Title setter.
        /// </summary>
        private string _title;

        /// <summary>
        /// The lists are readonly, so their identity never changes; SetDefaults clears them instead
        /// of replacing them, and the Assemblies and Categories properties hand out these same
        /// instances.
        /// </summary>
        [DefaultSerialization("Assemblies")]
        [StorageVersion("4.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private readonly List<string> _assemblies = new List<string>();


        [DefaultSerialization("Categories")]
        [StorageVersion("4.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private readonly List<string> _categories = new List<string>();

        #endregion Fields

        #region Constructors

        public AutomationPlatformTest(XmlElement element)
        {
            LoadFromXml(element);
        }

        public AutomationPlatformTest()
        {
            SetDefaults();
        }

        /// <summary>
        /// Clearing first matters when called from LoadFromXml. It also sets Title to the resource
        /// default, which stays in place if the XML carries no Title attribute.
        /// </summary>
        private void SetDefaults()
        {
            _categories.Clear();
            _assemblies.Clear();

            CategoryFilterEnabled = IncludeEmptyCategory = false;

            Title = Resources.DefaultTitle;
        }
        #endregion Constructors

        #region AutomationPlatformTest Properties

        [DefaultSerialization("Title")]
        [StorageVersion("4.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public string Title
        {
            get { return _title; }
            set
            {
                // no exchange to null!
                _title = value ?? "";
            }
        }

        /// <summary>
        /// Returns the live list, so callers add or remove assembly names directly, and Save writes
        /// whatever the list then holds.
        /// </summary>
        public IList<string> Assemblies
        {
            get
            {
                return _assemblies;
            }
        }

        [DefaultSerialization("CategoryFilterEnabled")]
        [StorageVersion("4.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        public bool CategoryFilterEnabled { get; set; }

        public IList<string> Categories
        {
            get
            {
                return _categories;
            }
        }

        [DefaultSerialization("IncludeEmptyCategory")]
        [StorageVersion("4.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        public bool IncludeEmptyCategory { get; set; }


        #endregion AutomationPlatformTest Properties

        #region ITestScriptSequenceElement Members

        public Icon Icon
        {
            get { return Common.AP_TEST_ICON; }
        }

        public ITestScriptSequenceElementFactory Factory
        {
            get { return AutomationPlatformTestScriptSequenceElementFactory.Instance; }
        }
        #endregion

        #region ISaveInTestFile Members

        /// <summary>
        /// Appends one element named by the factory's tag to parentElement, with Title as an
        /// attribute; an owner document is required because every new node is created from it.
        /// </summary>
        public void Save(XmlElement parentElement)
        {
            XmlDocument doc = parentElement.OwnerDocument;
            if (doc == null)
            {
                throw new InvalidOperationException("parentElement has no owner document!");
            }
            XmlElement element = doc.CreateElement(Factory.TagName);
            element.SetAttribute("Title", Title ?? "");
            parentElement.AppendChild(element);

            //Assemblies.
            if (_assemblies.Count > 0)
            {

                // The Assemblies section is written only when at least one name exists, and each
                // name becomes an Assembly child with a Name attribute.
                XmlElement assemblies = doc.CreateElement("Assemblies");

                element.AppendChild(assemblies);

                foreach (string assembly in _assemblies)
                {
                    XmlElement ass = doc.CreateElement("Assembly");
                    ass.SetAttribute("Name", assembly);
                    assemblies.AppendChild(ass);
                }
            }
            //Categories.
            if ((_categories.Count > 0) 
                || CategoryFilterEnabled || IncludeEmptyCategory)
            {
                // The filter section is written if any category exists or either flag is set; e.g.
                // one category "Smoke" with both flags false gives a CategoryFilter with
                // Enabled="False", IncludeEmptyCategory="False" and one Category child. Boolean
                // ToString yields "True" or "False", which Boolean.Parse reads back in
                // LoadFromXml.
                XmlElement category = doc.CreateElement("CategoryFilter");
                category.SetAttribute("Enabled", CategoryFilterEnabled.ToString());
                category.SetAttribute("IncludeEmptyCategory", IncludeEmptyCategory.ToString());
                element.AppendChild(category);

                foreach (string cate in _categories)
                {
                    XmlElement ctg = doc.CreateElement("Category");
                    ctg.SetAttribute("Name", cate);
                    category.AppendChild(ctg);
                }
            }
        }
        #endregion
        #region IAcceptor Members

        public void Accept(ITestScriptVisitor visitor)
        {
            visitor.VisitElse(this);
        }

        #endregion

        /// <summary>
        /// Throws on a root whose name differs from the factory tag and on any child other than
        /// Assemblies or CategoryFilter. Child nodes are cast to XmlElement, so the loops expect
        /// element children only.
        /// </summary>
        private void LoadFromXml(XmlElement element)
        {
            SetDefaults();
            if (element.Name != Factory.TagName)
            {
                throw new InvalidOperationException("Unknown xml element " + element.Name);
            }
            if (element.HasAttribute("Title"))
            {
                Title = element.GetAttribute("Title");
            }

            foreach (XmlElement subElement in element.ChildNodes)
            {
                // Repeated Assemblies sections all append to the same list, since it was cleared
                // only once in SetDefaults.
                if (subElement.Name == "Assemblies")
                {
                    foreach (XmlElement assembly in subElement.ChildNodes)
                    {
                        if (assembly.Name == "Assembly" && assembly.HasAttribute("Name"))
                        {

                            _assemblies.Add(assembly.GetAttribute("Name"));
                        }
                        else
                        {
                            throw new InvalidTestElementNameException("Unknown or invalid XML Eleemnt " + assembly.Name);
                        }

                    }
                }
                else if (subElement.Name == "CategoryFilter")
                {
                    // A missing attribute leaves the flag false from SetDefaults; a value that is
                    // not boolean text makes Boolean.Parse throw FormatException.
                    if (subElement.HasAttribute("Enabled"))
                    {
                        CategoryFilterEnabled = Boolean.Parse(subElement.GetAttribute("Enabled"));
                    }

                    if (subElement.HasAttribute("IncludeEmptyCategory"))
                    {
                        IncludeEmptyCategory = Boolean.Parse(subElement.GetAttribute("IncludeEmptyCategory"));
                    }
                    foreach (XmlElement category in subElement.ChildNodes)
                    {
                        if (category.Name == "Category"
                            && category.HasAttribute("Name"))
                        {

                            _categories.Add(category.GetAttribute("Name"));
                        }
                        else
                        {
                            throw new InvalidTestElementNameException("Unknown or invalid XML Eleemnt " + category.Name);
                        }

                    }
                }
                else
                {
                    throw new InvalidTestElementNameException("Unknown XML Eleemnt " + subElement.Name);
                }
            }
        }
    }
}
