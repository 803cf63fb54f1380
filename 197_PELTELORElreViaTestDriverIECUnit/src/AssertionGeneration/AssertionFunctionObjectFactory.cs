namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.AssertionGeneration {
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TestDriverIECUnitTest;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Creates the code generation for an assert function inside a dedicated POU.
    /// </summary>
    [TypeGuid("821A594F-0A82-4EBC-9118-7C15BFF96F94")]
    internal class AssertionFunctionObjectFactory : IObjectFactory {
        private readonly AssertionFunctionObjectFactoryWizard m_wizardPage;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssertionFunctionObjectFactory"/> class.
        /// </summary>
        public AssertionFunctionObjectFactory() {
            // One wizard page per factory instance; WizardPage, ObjectNameControl and Create() all
            // use this same instance.
            this.m_wizardPage = new AssertionFunctionObjectFactoryWizard();
        }

        #region Factory definition

        /// <summary>
        /// Gets the namespace of the factory.
        /// </summary>
        /// <returns>Returns the GUID of the factory as namespace.</returns>
        public Guid Namespace {
            get { return APEnvironment.AssertionFunctionFactory.Namespace; }
        }

        /// <summary>
        /// Gets the display name of the new object template.
        /// </summary>
        public string Name {
            get { return Strings.Factory_Assertion_Name; }
        }

        /// <summary>
        /// Gets the description of the new object template.
        /// </summary>
        public string Description {
            get { return Strings.Factory_Assertion_Description; }
        }

        /// <summary>
        /// Gets the small icon of the new object.
        /// </summary>
        public Icon SmallIcon {
            get { return Resources.Icon_TestPou; }
        }

        /// <summary>
        /// Gets the large icon of the new object.
        /// </summary>
        public Icon LargeIcon {
            get { return Resources.Icon_TestPou; }
        }

        /// <summary>
        /// Returns an optional wizard page that is displayed as last page of the "New" dialog.
        /// </summary>
        public Control WizardPage {
            get { return this.m_wizardPage; }
        }

        /// <summary>
        /// Returns an optional control for the name of the new object that replaces the default
        /// text box.
        /// </summary>
        public Control ObjectNameControl {
            get { return this.m_wizardPage.ObjectNameControl; }
        }

        /// <summary>
        /// Gets the base name of the new object.
        /// </summary>
        public string ObjectBaseName {
            get { return APEnvironment.AssertionFunctionFactory.ObjectBaseName; }
        }

        /// <summary>
        /// Gets the type of the object created.
        /// </summary>
        public Type ObjectType {
            get { return APEnvironment.AssertionFunctionFactory.ObjectType; }
        }

        /// <summary>
        /// Gets the types of embedded objects.
        /// </summary>
        public Type[] EmbeddedObjectTypes {
            get { return APEnvironment.AssertionFunctionFactory.EmbeddedObjectTypes; }
        }

        #endregion

        /// <summary>
        /// Checks if the factory accepts the given object as parent.
        /// </summary>
        /// <param name="parentObject">Parent POU or typing model object.</param>
        /// <returns>True if the factory supports the given parent object.</returns>
        public bool AcceptsParentObject(IObject parentObject) {
            // Accepts exactly the parents that the test POU factory accepts.
            return APEnvironment.TestPouFactory.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Creates the new object in batch mode.
        /// </summary>
        /// <returns>The new object.</returns>
        public IObject Create(string[] stBatchArguments) {
            // Batch creation; every argument must be "key=value" with a key from
            // BatchArgumentKeys, otherwise an ArgumentException naming the offending argument is
            // thrown.
            AssertionFunctionFactoryArguments info = new AssertionFunctionFactoryArguments();
            foreach (var argument in stBatchArguments) {
                // Only the first '=' separates key from value; anything after a second '=' is
                // dropped, so "funcname=a=b" yields the value "a". An argument with no '=' gives
                // one element and is rejected below.
                var splitted = argument.Split('=');

                if (splitted == null || splitted.Length < 2) {
                    throw new ArgumentException("Malformatted batch argument: '" + argument + "' does not match the format 'key=value'.", nameof(stBatchArguments));
                }
                // Keys are lowercased so "FuncName=X" matches the lowercase constants; values keep
                // their case.
                var keyValue = new KeyValuePair<string, string>(splitted[0].ToLowerInvariant(), splitted[1]);

                // Each argument is applied in order, so a repeated key silently overwrites the
                // earlier value. Keys that are never given keep the defaults of
                // AssertionFunctionFactoryArguments.
                switch (keyValue.Key) {
                    // The function name is not checked here; an empty value is accepted as given.
                    case BatchArgumentKeys.FUNCNAME:
                        info.AssertionFunctionName = keyValue.Value;
                        break;
                    case BatchArgumentKeys.DATATYPE:
                        if (!string.IsNullOrWhiteSpace(keyValue.Value)) {
                            info.Datatype = keyValue.Value;
                        }
                        else {
                            throw new ArgumentException("Batch argument " + argument + " specifies an invalid datatype.", nameof(stBatchArguments));
                        }
                        break;
                    case BatchArgumentKeys.ASSERTTYPE:
                        if (!string.IsNullOrWhiteSpace(keyValue.Value)) {
                            info.AssertType = keyValue.Value;
                        }
                        else {
                            throw new ArgumentException("Batch argument " + argument + " specifies an invalid assert type.", nameof(stBatchArguments));
                        }
                        break;
                    case BatchArgumentKeys.IMPLEMENTATIONTYPE:
                        // Enum.TryParse is case-sensitive and also accepts numeric strings, so "5"
                        // parses even if no member has that value.
                        if (Enum.TryParse(keyValue.Value, out AssertionFunctionType implementationType)) {
                            info.ImplementationType = implementationType;
                        }
                        else {
                            throw new ArgumentException("Batch argument " + argument + " specifies an unknown implementation type.", nameof(stBatchArguments));
                        }
                        break;
                    case BatchArgumentKeys.ADDTEMPLATECODE:
                        // bool.TryParse accepts "true"/"false" in any case, with surrounding
                        // whitespace; "1" or "yes" are rejected.
                        if (bool.TryParse(keyValue.Value, out bool addTemplate)) {
                            info.AddImplementationTemplate = addTemplate;
                        }
                        else {
                            throw new ArgumentException("Batch argument " + argument + " does not specify a boolean value (true/false).", nameof(stBatchArguments));
                        }
                        break;
                    case BatchArgumentKeys.ADDEXPLANATORYCOMMENTS:
                        if (bool.TryParse(keyValue.Value, out bool addComments)) {
                            info.AddExplanatoryComments = addComments;
                        }
                        else {
                            throw new ArgumentException("Batch argument " + argument + " does not specify a boolean value (true/false).", nameof(stBatchArguments));
                        }
                        break;
                    // Any unrecognised key stops the whole batch, so no object is created from
                    // partially valid arguments.
                    default:
                        throw new ArgumentException("Batch argument " + argument + " uses an unknown key. Valid keys are: " + BatchArgumentKeys.ALL_CSV,
                            nameof(stBatchArguments));
                }
            }

            return APEnvironment.AssertionFunctionFactory.CreateAssertionFunction(info);
        }

        /// <summary>
        /// Creates the new object and returns a reference.
        /// </summary>
        public IObject Create() {
            // Interactive creation reads its settings straight from the wizard page, which is
            // passed as the arguments source.
            return APEnvironment.AssertionFunctionFactory.CreateAssertionFunction(this.m_wizardPage);
        }

        /// <summary>
        /// Called after the object has been created.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject) {
            // Runs after the object exists in the project, since the libraries are added for that
            // project handle and object GUID.
            APEnvironment.AssertionFunctionFactory.AddOrUpdateRequiredLibraries(nProjectHandle, guidObject);
        }

        internal static class BatchArgumentKeys {
            internal const string FUNCNAME = "funcname";
            internal const string DATATYPE = "datatype";
            internal const string ASSERTTYPE = "asserttype";
            internal const string IMPLEMENTATIONTYPE = "implementationtype";
            internal const string ADDTEMPLATECODE = "addtemplatecode";
            internal const string ADDEXPLANATORYCOMMENTS = "addexplanatorycomments";
            /// <summary>
            /// Listed in the unknown-key error message; a new key must be added here and to the
            /// switch in Create.
            /// </summary>
            internal static readonly string ALL_CSV = BatchArgumentKeys.FUNCNAME + ", " +
                BatchArgumentKeys.DATATYPE + ", " +
                BatchArgumentKeys.ASSERTTYPE + ", " +
                BatchArgumentKeys.IMPLEMENTATIONTYPE + ", " +
                BatchArgumentKeys.ADDTEMPLATECODE + ", " +
                BatchArgumentKeys.ADDEXPLANATORYCOMMENTS;
        }
    }
}
