/*
 * Abstract:
 *      Implements the IInputAssistantCategory interface to effectively give it access
 *      to those variables (inputs, outputs, inouts) of the given testee via the
 *      TestTableObject.TesteeResolver class.
 *      
 *      As you'd expect from an input assistant category, the results are all put
 *      together in an input assistent item each and returned via the GetItems function.
 *      
*/
using PELTELOR.ElreVia.InputAssistant;
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.TestTableEditor.Properties;
using System.Drawing;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    /// <summary>
    /// Lists a testee's variables for the input assistant, each with its own icon for input, output
    /// or in-out.
    /// </summary>
    public class TesteeVariablesInputAssistentCategory : IInputAssistantCategory
    {
        string _name;
        string _testee;
        bool _inputsOnly;

        /// <summary>
        /// Constructor of the given category.
        /// </summary>
        /// <param name="stTestee">The testee in question for which we want the variables.</param>
        /// <param name="bInputsOnly">Flag if we just want to get the inputs of the testee or not.</param>
        public TesteeVariablesInputAssistentCategory(string stTestee, bool bInputsOnly)
        {
            _name = Strings.Testee;
            _testee = stTestee;
            _inputsOnly = bInputsOnly;
        }

        /// <summary>
        /// We don't have a specific structured view ... so we define it as always false.
        /// </summary>
        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Getter/Setter of the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            // Null or empty names are ignored, so Name keeps its last non-empty value.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _name = value;
                }
            }
        }

        /// <summary>
        /// A flat leaf item: it has no children and uses the variable name as both its name and
        /// qualified name.
        /// </summary>
        private class InputAssistentItem : IInputAssistantItem2
        {
            private Icon _icon;
            private string _name;
            private string _type;
            public InputAssistentItem(string stVariable, string stType, Icon icon)
            {
                _name = stVariable;
                _type = stType;
                _icon = icon;
            }

            #region IInputAssistantItem2, IInputAssistantItem interface members
            public string Comment
            {
                get { return ""; }
            }

            public string HtmlDocumentation
            {
                get
                {
                    return null;
                }
            }

            public Icon Icon
            {
                get
                {
                    return _icon;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }

            public string QualifiedName
            {
                get
                {
                    return _name;
                }
            }

            public bool Selectable
            {
                get
                {
                    return true;
                }
            }

            public string Type
            {
                get
                {
                    return _type;
                }
            }

            /// <summary>
            /// The explicit setter discards the value, so items stay selectable whatever a caller
            /// assigns.
            /// </summary>
            bool IInputAssistantItem2.Selectable
            {
                set
                {
                }
            }

            /// <summary>
            /// The first item registered under a name wins; later items with the same name leave
            /// the entry unchanged.
            /// </summary>
            public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
            {
                if (!items.ContainsKey(_name))
                    items[_name] = this;
            }

            public IInputAssistantItem[] GetItems()
            {
                return new IInputAssistantItem[0];
            }
            #endregion
        }

        /// <summary>
        /// Get all input assistant items for our testee.
        /// </summary>
        /// <param name="bStructuredView">We don't have a specific structured view ... so we can just use the flat one.</param>
        /// <param name="nProjectHandle">The handle of the project to which the testee belongs ... since we don't use it we don't need it.</param>
        /// <param name="objectGuid">The guid of the testee ... or list of testees? Since we already have that we don't need it eigther.</param>
        /// <returns>Return a list of input assistant items which are the variables (converted into the input assistant items) of the given testee.</returns>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // With no testee name, or a testee the resolver cannot find, the result is an empty
            // array rather than null.
            if (!String.IsNullOrWhiteSpace(_testee))
            {
                ITestTableTesteeResolver testeeResolver = APEnvironment.CreateTesteeResolver();
                
                if (testeeResolver.FindTestee(_testee))
                {
                    try
                    {
                        // create list of input assistant items to fill ...
                        List<IInputAssistantItem> listItems = new List<IInputAssistantItem>();

                        // get all variables ... inputs and outputs (of the resulting tesetee)
                        ICollection<IVariableType> inputs, outputs;
                        testeeResolver.GetVariables(out inputs, out outputs);

                        // care for variables which are both: inputs and outputs
                        // a.k.a INOUTs!

                        // join in identical (and eg. case-sensitive) manner -- be aware that we may have
                        // variables with identical names but of different type!
                        var inOuts = inputs.Join(outputs, input => input.Variable, output => output.Variable, (input, output) => input);

                        // set icon of inputs variables
                        Icon icon = Resources.VarInputSmall;

                        // add input variables …
                        // but only those, which are NOT inOuts ...
                        var resultInputList = inputs.Where(input => !inOuts.Any(io => io.Variable == input.Variable))
                                                    .Select(input => new InputAssistentItem(input.Variable, input.Type, icon));
                        // The selectors capture the variable icon rather than its value, and the
                        // query is deferred, so AddRange must run here, before icon is reassigned;
                        // otherwise these items would get the output or in-out icon.
                        listItems.AddRange(resultInputList);

                        if (!_inputsOnly)
                        {
                            // set icon of outputs variables
                            icon = Resources.VarOutputSmall;

                            // add output variables …
                            // but only those, which are NOT inOuts ...
                            var resultOutputList = outputs.Where(output => !inOuts.Any(io => io.Variable == output.Variable))
                                                    .Select(output => new InputAssistentItem(output.Variable, output.Type, icon));
                            // As with the inputs, this list has to be materialized before icon is
                            // set to the in-out icon below.
                            listItems.AddRange(resultOutputList);
                        }

                        // add inOut variables
                        icon = Resources.VarInOutSmall;
                        // In-outs always come last in the result, after inputs and, unless only
                        // inputs are wanted, outputs. They are added even when _inputsOnly is set,
                        // since they are inputs too.
                        listItems.AddRange(inOuts.Select(vt => new InputAssistentItem(vt.Variable, vt.Type, icon)));

                        return listItems.ToArray();
                    }
                    catch
                    {
                        // since never can fail this is just a ... just in case ;)
                        // fall-through operation!
                    }
                }
            }
            // Also reached when anything in the try block throws, so callers always get an array.
            return new IInputAssistantItem[0];
        }
    }
}
