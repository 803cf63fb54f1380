/*
 * Holds the data of one test case that belongs to a TestPouInformation. The parent and the index
 * are fixed when the object is built, while the name, categories and timeout can be set
 * afterwards.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.CommonParser;
using InterfaceLink = PELTELOR.ElreVia.METHODOBJECTLib.InterfaceLink;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TestManager.Execution;


namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.MultiTest
{
    class TestCaseInformation
    {
        readonly TestPouInformation _pouInfo;
        readonly long _index;

        /// <summary>
        /// Starts as an empty array, and the setter replaces null with a new empty array, so
        /// Categories never returns null.
        /// </summary>
        string[] _categories = new string[0];

        public TestCaseInformation(TestPouInformation pouInfo, long index)
        {
            _pouInfo = pouInfo;
            _index = index;
        }

        public TestPouInformation Parent
        {
            get { return _pouInfo; }
        }

        public long Index
        {
            get { return _index; }
        }

        public string Name { get; set; }

        public string[] Categories
        {
            get { return _categories; }
            set { _categories = value != null ? value : new string[0]; }
        }

        public long Timeout { get; set; }
    }
}
