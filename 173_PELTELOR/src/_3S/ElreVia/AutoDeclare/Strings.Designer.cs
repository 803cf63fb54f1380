namespace PELTELOR.ElreVia.AutoDeclare
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("PELTELOR.ElreVia.AutoDeclare.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AddObject
        {
            get
            {
                return ResourceManager.GetString("AddObject", resourceCulture);
            }
        }

        internal static string AutoDeclareCommandDescription
        {
            get
            {
                return ResourceManager.GetString("AutoDeclareCommandDescription", resourceCulture);
            }
        }

        internal static string AutoDeclareCommandName
        {
            get
            {
                return ResourceManager.GetString("AutoDeclareCommandName", resourceCulture);
            }
        }

        internal static string BaseTypeExpected
        {
            get
            {
                return ResourceManager.GetString("BaseTypeExpected", resourceCulture);
            }
        }

        internal static string CreateObject
        {
            get
            {
                return ResourceManager.GetString("CreateObject", resourceCulture);
            }
        }
        
        internal static string Datatype
        {
            get
            {
                return ResourceManager.GetString("Datatype", resourceCulture);
            }
        }
        
        internal static string Expression
        {
            get
            {
                return ResourceManager.GetString("Expression", resourceCulture);
            }
        }

        internal static string IncompatibleObjectSelected
        {
            get
            {
                return ResourceManager.GetString("IncompatibleObjectSelected", resourceCulture);
            }
        }
        
        internal static string InitValue
        {
            get
            {
                return ResourceManager.GetString("InitValue", resourceCulture);
            }
        }
        
        internal static string InvalidExpression
        {
            get
            {
                return ResourceManager.GetString("InvalidExpression", resourceCulture);
            }
        }

        internal static string LowerBoundExpected
        {
            get
            {
                return ResourceManager.GetString("LowerBoundExpected", resourceCulture);
            }
        }

        internal static string NoObjectSelected
        {
            get
            {
                return ResourceManager.GetString("NoObjectSelected", resourceCulture);
            }
        }

        internal static string NothingToAutoDeclare
        {
            get
            {
                return ResourceManager.GetString("NothingToAutoDeclare", resourceCulture);
            }
        }

        internal static string UpperBoundExpected
        {
            get
            {
                return ResourceManager.GetString("UpperBoundExpected", resourceCulture);
            }
        }
    }
}
