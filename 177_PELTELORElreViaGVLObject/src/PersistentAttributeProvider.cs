/*
 * Offers two attribute names, order_in_persistent_editor and Checksum_Type, through
 * IAttributeProvider. The constructor wraps each name from STRING_ATTRIBUTES in a
 * GenericAttribute, which carries only the name. ProvidedAttributes returns that same list
 * instance.
 */
using System.Collections.Generic;

using System.ComponentModel.Design;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.GVLObject {
		class GenericAttribute : IAttribute { 
			private string _name;
			public GenericAttribute(string name) {
				this._name = name;
			}
			#region IAttribute Members

			public string Name {
				get { return this._name; }
			}
			#endregion
		}


		[TypeGuid("{2BA76725-F45E-4E3B-92D1-CF2E95B43C94}")]
		class PersistentAttributeProvider : IAttributeProvider {
				/// <summary>
				/// The constructor builds the provided list from this array, so adding a name here
				/// is enough to provide another attribute.
				/// </summary>
				readonly string[] STRING_ATTRIBUTES = {"order_in_persistent_editor"
																							,"Checksum_Type"
																						};

				LList<IAttribute> _attributes = new LList<IAttribute>();

				public PersistentAttributeProvider() {
						this.AddStringAttributes();
				}

				private void AddStringAttributes() {
					foreach (string attrName in STRING_ATTRIBUTES) {
						this._attributes.Add(new GenericAttribute(attrName));
					}
				}
				
				#region IAttributeProvider Members

				public IEnumerable<IAttribute> ProvidedAttributes {
						get {
								return this._attributes;
						}
				}

				#endregion
		}
}
