/*
 * Stores persistent variables grouped by guid. PersistentVariableTable keeps them in a dictionary
 * from guid to a list of PersVariable. Its private SaveGuids property is the stored form: the
 * getter flattens each entry into a MyGuidPerser record holding the guid and an array of its
 * variables, and the setter rebuilds a dictionary from such records.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.GVLObject {
    [TypeGuid("{385BFEB1-7825-4545-BF5C-CA8E6D2574F4}")]
    [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
    class MyGuidPerser : GenericObject2 {

        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("guid")]
        internal Guid _guid;
            
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("perser")]
        internal PELTELOR.ElreVia.GVLObject.PersVariable[] _perser;
    }

		[TypeGuid("{280F6A39-C30C-4D56-AC66-256087FA69B8}")]
		[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
		public class PersistentVariableTable : GenericObject2 {

				#region private members

				/// <summary>
				/// The constructor leaves this null; it is assigned by the PersistentVariables
				/// setter or the SaveGuids setter.
				/// </summary>
				private LDictionary<Guid, LList<PersVariable>> _dicPersistentVariables;

				#endregion
				#region serialization

				[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
				[DefaultSerialization("guidarray")]
				[DefaultDuplication(DuplicationMethod.Shallow)]
				private MyGuidPerser[] SaveGuids {
						get {
								// Keys are copied to an array first, so each record index matches
								// its key. For example, two guids with 3 and 0 variables give two
								// records with arrays of length 3 and 0.
								MyGuidPerser[] a = new MyGuidPerser[this._dicPersistentVariables.Keys.Count];
								Guid[] baseArray = new Guid[this._dicPersistentVariables.Keys.Count];
								this._dicPersistentVariables.Keys.CopyTo(baseArray, 0);
								for (int idx = 0; idx < baseArray.Length; idx++) {
										Guid key = baseArray[idx];
										MyGuidPerser map = new MyGuidPerser();
										map._guid = key;
										map._perser = this._dicPersistentVariables[key].ToArray();
										a[idx] = map;
								}
								return a;
						}
						set {
								// A new dictionary replaces any existing contents, so loading
								// never merges with earlier entries.
								this._dicPersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
								foreach (MyGuidPerser m in value) {
										LList<PersVariable> l = new LList<PersVariable>();
										l.AddRange(m._perser);
										this._dicPersistentVariables.Add(m._guid, l);
								}
						}
				}

				#endregion

				public PersistentVariableTable() {

				}

				public LDictionary<Guid, LList<PersVariable>> PersistentVariables {
						get {
								return this._dicPersistentVariables;
						}
						set {
								this._dicPersistentVariables = value;
						}
				}
		}
}
