/*
 * Holds the shared state for one device description build. It keeps the namespace prefixes used in
 * reference names, the section nodes that the builders append to, and the lookup tables that
 * StringRefBuilder and FileRefBuilder use to add a language node only once and to remember the
 * English default text per identifier. It also holds the set of type names already taken. Its
 * validators, MakeTypeName, IsTypeSyntaxOk and IsIdentifierSyntaxOk, are called by every builder
 * before it writes anything. They turn bare type names into prefixed ones and run identifiers and
 * standard types through the language model scanner and parser.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class BuilderContext
    {
        //namespace prefix for references
        private string _stStringNamespace;
        /// <summary>
        /// This prefix is added by MakeTypeName and is the only non-"std" prefix that
        /// IsTypeSyntaxOk accepts. Changing it affects only later calls; attributes already written
        /// keep the old prefix.
        /// </summary>
        private string _stTypeNamespace;
        private string _stFileNamespace;

        /// <summary>
        /// The section nodes are created here but not linked to one another in this class. Builders
        /// fetch them through the read-only properties and append their elements to them.
        /// </summary>
        private NodeBuilder _deviceDescription;
        private NodeBuilder _types;
        private NodeBuilder _parameterFilter;
        private NodeBuilder _strings;
        private NodeBuilder _files;
        private NodeBuilder _device;
        /// <summary>
        /// Stays null until the first ModuleDeviceBuilder creates the Modules node, inserts it
        /// after Device, and stores it back through the Modules setter.
        /// </summary>
        private NodeBuilder _modules;       

        //objects for reference management
        private LSortedList<string, NodeBuilder> _stringLanguages;
        private LSortedList<string, NodeBuilder> _fileLanguages;
        /// <summary>
        /// Map an identifier to the text of its first English entry. A ref in another language that
        /// uses the same identifier takes this value as the element text.
        /// </summary>
        private LDictionary<string, string> _stringDefaults;
        private LDictionary<string, string> _fileDefaults;
        private LSortedList<string, LDictionary<string, string>> _stringIdentifiers;
        private LSortedList<string, LDictionary<string, string>> _fileIdentifiers;
        /// <summary>
        /// Used as a set of type names: only the keys matter, and the values are always added as
        /// null by the type builders.
        /// </summary>
        private LDictionary<string, string> _typeNames;

        public BuilderContext()
        {
            _stStringNamespace = "localStrings";
            _stTypeNamespace = "localTypes";
            _stFileNamespace = "localFiles";
            _deviceDescription = new NodeBuilder("DeviceDescription");
            _types = new NodeBuilder("Types");
            _parameterFilter = new NodeBuilder("ParameterFilterFlags");
            _strings = new NodeBuilder("Strings");
            _files = new NodeBuilder("Files");
            _device = new NodeBuilder("Device");
            _modules = null;
            _stringLanguages = new LSortedList<string,NodeBuilder>();
            _fileLanguages = new LSortedList<string,NodeBuilder>();
            _stringDefaults = new LDictionary<string,string>();
            _fileDefaults = new LDictionary<string,string>();
            _stringIdentifiers = new LSortedList<string,LDictionary<string,string>>();
            _fileIdentifiers = new LSortedList<string,LDictionary<string,string>>();
            _typeNames = new LDictionary<string, string>();
        }

        #region "properties"

        public string StringNamespace
        {
            get { return _stStringNamespace; }
            set { _stStringNamespace = value; }
        }

        public string TypeNamespace
        {
            get { return _stTypeNamespace; }
            set { _stTypeNamespace = value; }
        }

        public string FileNamespace
        {
            get { return _stFileNamespace; }
            set { _stFileNamespace = value; }
        }

        public NodeBuilder DeviceDescription
        {
            get { return _deviceDescription; }            
        }

        public NodeBuilder Types
        {
            get { return _types; }
        }

        public NodeBuilder ParameterFilter
        {
            get { return _parameterFilter; }
        }

        public NodeBuilder Strings
        {
            get { return _strings; }
        }

        public NodeBuilder Files
        {
            get { return _files; }
        }
        
        public NodeBuilder Device
        {
            get { return _device; }
        }

        public NodeBuilder Modules
        {
            get { return _modules; }
            set { _modules = value; }
        }

        public LSortedList<string, NodeBuilder> StringLanguages
        {
            get { return _stringLanguages; }
        }

        public LSortedList<string, NodeBuilder> FileLanguages
        {
            get { return _fileLanguages; }
        }

        public LDictionary<string, string> StringDefaults
        {
            get { return _stringDefaults; }
        }

        public LDictionary<string, string> FileDefaults
        {
            get { return _fileDefaults; }
        }

        public LSortedList<string, LDictionary<string, string>> StringIdentifiers
        {
            get { return _stringIdentifiers; }
        }

        public LSortedList<string, LDictionary<string, string>> FileIdentifiers
        {
            get { return _fileIdentifiers; }
        }

        public LDictionary<string, string> TypeNames
        {
            get { return _typeNames; }
        }

        #endregion


        /// <summary>
        /// Decides whether a parsed standard type may carry a default value. Null, pointer and
        /// user-defined types return false, arrays and strings are checked further, and any other
        /// type returns true.
        /// </summary>
        private bool IsPureIecType(IType type)
        {
            if (type == null)
            {
                return false;   //no defaults allowed
            }

            if (type is IArrayType)
            {
                //1. base type identifier of array must be pure or identifier
                //2. array dimension limits must be pure expression.
                IArrayType arrayType = (IArrayType)type;
                IArrayDimension[] arrayDims = arrayType.Dimensions;
                // Every dimension needs literal bounds, so ARRAY[0..9] OF INT passes but a bound
                // given as a constant name fails. The element type is then checked recursively.
                foreach (IArrayDimension dim in arrayDims)
                {
                    IExpression expr = dim.LowerBorder;
                    if(!expr.IsLiteral)
                        return false;
                    expr = dim.UpperBorder;
                    if (!expr.IsLiteral)
                        return false;
                }
                return IsPureIecType(arrayType.Base);
            }
            else if (type is IPointerType)
            {
                return false;   //defaults not allowed here
            }
            else if (type is IUserdefType)
            {
                return false;
            }
            else if (type is IStringType)
            {
                IStringType stringType = (IStringType)type;
                IExpression expr = stringType.LengthExpression;
                // A string with no length, or with a literal length such as STRING(80), passes; a
                // length given by an expression fails.
                return (expr == null) || expr.IsLiteral;
            }

            return true;
        }

        /// <summary>
        /// Adds the type namespace unless the name starts with "std:" or already contains a colon.
        /// With the default settings, "MyType" becomes "localTypes:MyType", while "std:INT" and
        /// "other:X" are left unchanged.
        /// </summary>
        public string MakeTypeName(string stType)
        {
            if (!stType.StartsWith("std:") && stType.IndexOf(':') == -1)
            {
                stType = _stTypeNamespace + ":" + stType;
            }

            return stType;
        }

        /// <summary>
        /// Returns true only for "std:&lt;parsable pure type&gt;" or
        /// "&lt;TypeNamespace&gt;:&lt;identifier&gt;". Any other prefix, or a name with more than
        /// one colon, fails.
        /// </summary>
        public bool IsTypeSyntaxOk(string stTypeExpr)
        {
            //for more complex expressions see IBuilderValueType.SetDefaultValue Documentation
            stTypeExpr = MakeTypeName(stTypeExpr);

            //parse
            string[] references = stTypeExpr.Split(':');

            // A single colon is required. "a:b:c" splits into three parts and fails; a bare name
            // already got its prefix from MakeTypeName, so it has two parts here.
            if (references.Length != 2)
                return false;
            else
            {
                string stNsPrefix = references[0];
                string stTypeIdentifier = references[1];

                if (stNsPrefix == "std")
                {
                    //test syntax for standard types
                    IScanner s = APEnvironment.LanguageModelMgr.CreateScanner(stTypeIdentifier, false, false, false, false);
                    IParser p = APEnvironment.LanguageModelMgr.CreateParser(s);
                    ICompiledType type = p.ParseTypeDeclaration();

                    // The parser returns no type for "BIT", so this name is accepted as a special
                    // case before the check for a pure type.
                    if (type == null && stTypeIdentifier == "BIT")
                        return true;

                    return IsPureIecType(type);
                }
                else if (stNsPrefix == _stTypeNamespace)
                {
                    //test syntax for user defined types
                    return IsIdentifierSyntaxOk(stTypeIdentifier, false, false, false);
                }
            }
            // Reached when the prefix is neither "std" nor the current type namespace.
            return false;
        }

        /// <summary>
        /// Checks the string by making the scanner match one identifier token that covers the whole
        /// string. The flags first rewrite allowed extras into plain letters so the scanner will
        /// accept them.
        /// </summary>
        public bool IsIdentifierSyntaxOk(string stIdentifier, bool bAllowDots, bool bAllowExtendedSyntax, bool bAllowPlaceholder)
        {
            // Each $(...) placeholder becomes a single letter, so "Var$(Index)" is checked as
            // "Vara". The match is non-greedy, so "$(a)x$(b)" becomes "axa".
            if (bAllowPlaceholder)
            {
                //replace placeholder with a character
                stIdentifier = Regex.Replace(stIdentifier, @"\$\((.*?)\)", "a");
            }
            if (bAllowDots)
            {
                stIdentifier = stIdentifier.Replace('.', 'a');
            }
            // '-' and '+' become letters, and an extra leading "a" lets names that start with a
            // digit or a sign pass. For example, "1-x" is checked as "a1ax".
            if(bAllowExtendedSyntax)
            {
                stIdentifier = stIdentifier.Replace('-', 'a');
                stIdentifier = stIdentifier.Replace('+', 'a');
                stIdentifier = "a" + stIdentifier;
            }

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIdentifier, false, false, false, false);
            IToken token;
            scanner.Match(TokenType.Identifier, false, out token);
            // A partial match fails: for "Foo Bar" the token "Foo" has length 3, but the string
            // has length 7, so it returns false.
            if (token == null || (token != null && token.Length != stIdentifier.Length))
            {
                return false;
            }

            return true;
        }
    }
}
