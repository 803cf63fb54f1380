/*
 * Converts a ladder box tree into PLCopen XML graphical objects by visiting it node by node:
 * boolean operands become contacts, other operands inVariables, unwired boxes blocks, and
 * assignment outputs coils, outVariables, jumps or returns. Every object gets a local ID from the
 * LD's UniqueIdGenerator and is registered both in an item-to-object map and with the generator
 * under the current branch number. Wired AND and OR boxes produce no object of their own. They
 * only decide which earlier local IDs a contact connects to, found by walking the stack of boxes
 * that VisitBox keeps while descending. Lookup tables for contacts, box local IDs and
 * input-carrying demuxes survive Initialize, so an item has to be visited before anything looks it
 * up.
 */
namespace PELTELOR.ElreVia.PLCopenXML.Ladder.Export
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.NWLObject;
	using PELTELOR.ElreVia.NWLObject.PLCopenXML;
	using global::ELREVIA.PLCopenXMLCommon;
	using Common = PELTELOR.ElreVia.NWLObject.PLCopenXML.Common;
	using PELTELOR.ElreVia.PLCopenXML;
	using PELTELOR.ElreVia.Utilities;
	using System.Linq;
	using System.Xml;
	using System.Diagnostics;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// One instance keeps state across trees: Initialize resets only the box stack, current box,
    /// output list and top-level flag, while the ID lookup tables and _map keep growing.
    /// </summary>
    internal class ExportVisitor : IBoxTreeVisitor2
	{
		/// <summary>
		/// The LD being exported; it classifies boxes as wired AND or OR, tells boolean operands
		/// apart and supplies the local ID generator.
		/// </summary>
		private LD _ld;
		/// <summary>
		/// Box whose inputs are being visited; VisitOperand reads it to choose AND, OR or no wiring
		/// for a contact, and CreateContact treats null as a contact outside any box.
		/// </summary>
		private IBoxTreeBox _ibtbCurrent;
		/// <summary>
		/// Branch number passed to UniqueIdGenerator.AddGob with each object; starts at 1 and is
		/// increased by Initialize and by each demux without input.
		/// </summary>
		private UInt64 _currentBranchId = 1;
		private IPLCopenXMLExportReporter _reporter;
		/// <summary>
		/// Maps each visited item to the object made for it, so later connections can find its
		/// local ID.
		/// </summary>
		private Dictionary<INWLItem, GraphicalObjectBase> _map = new Dictionary<INWLItem, GraphicalObjectBase>();
		/// <summary>
		/// True until the first operand, box or assignment after construction, Initialize or
		/// ResetTopLevel is visited; VisitAssign uses it to tell the top assignment from nested
		/// ones.
		/// </summary>
		private bool _bTopLevel;

		#region Demux handling
		/// <summary>
		/// Demuxes that carry an input, keyed by VarId; demuxes with the same VarId but no input
		/// are resolved through this table.
		/// </summary>
		private Dictionary<int, IBoxTreeDemux> _topLevelDemuxes = new Dictionary<int, IBoxTreeDemux>();
		#endregion

		#region Private methods for generating local IDs
		/// <summary>
		/// Chain of boxes from the outermost to the one being visited; helpers temporarily pop from
		/// it to inspect ancestors and put every element back with RestoreStack.
		/// </summary>
		private Stack<IBoxTree> _stack = new Stack<IBoxTree>();
		/// <summary>
		/// Pairs an operand's Id with the local ID of the contact made for it.
		/// </summary>
		private struct OperandContactID
		{
			public OperandContactID(UInt64 OpId, UInt64 ContactId)
			{
				this.OpId = OpId;
				this.ContactId = ContactId;
			}
			public UInt64 OpId;
			public UInt64 ContactId;
	
		}
		/// <summary>
		/// Filled by CreateContact and searched to find the contact feeding a later element;
		/// lookups with First throw when an operand has no contact.
		/// </summary>
		private List<OperandContactID> _operandContactIdList = new List<OperandContactID>();
	    /// <summary>
	    /// Pairs a box Id with the local ID reserved for its block before its inputs are visited.
	    /// </summary>
	    private struct BoxIdToLocalId
	    {
	        public BoxIdToLocalId(UInt64 id, UInt64 localId)
	        {
	            this.Id = id;
	            this.LocalId = localId;
	        }
            public UInt64 Id;
	        public UInt64 LocalId;
	    }
		/// <summary>
		/// Lets GetOutputConnections resolve an unwired box by Id; the entry is added in VisitBox
		/// before the block is generated.
		/// </summary>
		private List<BoxIdToLocalId> ibtbIdToLocalIdList = new List<BoxIdToLocalId>();
		/// <summary>
		/// Selects which kind of wired box an ancestor search looks for.
		/// </summary>
		private enum BoxCallType
		{
			AND,
			OR
		}
		/// <summary>
		/// Local IDs at the right end of the current tree: contacts made with no enclosing box, or,
		/// once CalculateOutPutPointsForCoil replaces the list, the outermost box's outputs;
		/// Initialize starts a new list.
		/// </summary>
		private List<UInt64> _outputRefLocalIds = new List<UInt64>();
		#endregion

		internal ExportVisitor(LD ld, IPLCopenXMLExportReporter reporter)
		{
			if (ld == null)
			{
				throw new ArgumentNullException("ld");
			}

			if (reporter == null)
			{
				throw new ArgumentNullException("reporter");
			}

			_ld = ld;
			_reporter = reporter;
			_bTopLevel = true;
		}

		/// <summary>
		/// A demux with an input visits that input and then records itself by VarId so references
		/// can reach the same source; one without input only starts a new branch number for the
		/// objects that follow.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
				_topLevelDemuxes[ibtdm.VarId] = ibtdm;
			}
			else
			{
				_currentBranchId++;
			}
		}

		/// <summary>
		/// Muxes produce no object and are not descended into.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
		/// Computes the contact's incoming references before allocating its local ID; the wiring of
		/// the current box decides the rule, and no current box or an unwired one gives the single
		/// reference 0.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			_bTopLevel = false;

			List<UInt64> refLocalIdList = new List<UInt64>();

			if (_ibtbCurrent != null )
			{
				if (_ld.IsWiredAnd(_ibtbCurrent))
				{
					refLocalIdList = CalculateRefLocalId(ibto, BoxCallType.AND);
				}
				else if (_ld.IsWiredOr(_ibtbCurrent))
				{
					refLocalIdList = CalculateRefLocalId(ibto, BoxCallType.OR);
				}
				else
				{
					refLocalIdList = CalculateRefLocalId(ibto, null);
				}
			}
			else
			{
				refLocalIdList = CalculateRefLocalId(ibto, null);
			}

            ulong ulLocalID = _ld.UniqueIdGenerator.GetNextLocalId();

			// Boolean operands become contacts wired to the computed references; any other operand
			// becomes an inVariable with the operand expression, its flags and an empty output
			// point.
			if (_ld.IsBoolean(ibto.Operand))
			{
				// Generate contact
				CreateContact(ibto, _ibtbCurrent, refLocalIdList, ulLocalID);
			}
			else
			{
				ConnectionPointOut cpo = new ConnectionPointOut(null, null, null ,null,null,false);

				// A missing operand exports an inVariable with no expression.
				string stExpression = (ibto.Operand != null ) ? ibto.Operand.OperandExpr : null;

				bool bNegated;
				EdgeModifier edgeModifier;
				StorageModifier storageModifier;
				GOBHelper.GetFlags(ibto.Flags, out bNegated, out edgeModifier, out storageModifier);

				AddData addData = GetAddData(ibto, null, "inVariable");

				InVariable ldInVariable = new InVariable(null, addData, null, ulLocalID, 0, 0, null, 0, cpo, stExpression, bNegated, edgeModifier, storageModifier);

                AddObject(ibto, ldInVariable);
            }
		}

		
		/// <summary>
		/// Pushes the box before its inputs so CalculateRefLocalId finds it on top of _stack; an
		/// unwired box reserves its local ID here and records it by Id for GetOutputConnections.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			_bTopLevel = false;
			_stack.Push(ibtb);

            _ibtbCurrent = ibtb;
            
			long nLocalId = -1;

			if (!_ld.IsWired(ibtb))
			{
				nLocalId = (long) _ld.UniqueIdGenerator.GetNextLocalId();
                ibtbIdToLocalIdList.Add(new BoxIdToLocalId((ulong)ibtb.Id , (ulong) nLocalId));
			}

		    if (ibtb.InputItemList != null)
		    {
		        foreach (IBoxTree inputItem in ibtb.InputItemList)
		        {
		            inputItem.Visit(this);
		            // Visiting a nested box overwrites _ibtbCurrent, so it is set back before the
		            // next input.
		            _ibtbCurrent = ibtb;
		        }
		    }

		    // Returns null for wired boxes, which appear only through connections.
		    Block fbdBlock = GenerateFBDBlock(nLocalId, ibtb);

			if (fbdBlock != null) 
			{
				AddObject(ibtb, fbdBlock);
			}

			// A stack count of 1 means this is the outermost box; its outputs become the tree's
			// output references.
			if (_stack.Count == 1)
			{
				// In case there is a coil
				// a generated output is needed
				// calculate output Ref LocalIds
				CalculateOutPutPointsForCoil();
			}
			// CalculateOutPutPointsForCoil swapped the original box for a generated one, so this
			// pop removes the generated box and leaves the stack empty.
			_stack.Pop();
		}

		/// <summary>
		/// Reads the top-level flag before clearing it, so only an assignment reached before any
		/// other item keeps its outputs free of the intermediate marker. The right-hand side is
		/// visited first so its objects exist when the shared input point is built from them.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			bool bNoOutput = _bTopLevel;
			_bTopLevel = false;

			ConnectionPointIn cpin = null;
			ConnectionPointOut cpout = null;

			if ( ibta.RValue != null)
			{
				ibta.RValue.Visit(this);
				cpin = CreateConnectionPointIn(ibta.RValue);
			}

			LDictionary<String, XmlDocument> additionalData = null;

			// Nested assignments give their outputs an extra intermediate document set to true in
			// the additional data.
			if (!bNoOutput) 
			{
				additionalData = new LDictionary<String, XmlDocument>();
				XmlDocument intermediateData = new XmlDocument();
				XmlNode interBase = intermediateData.CreateElement("intermediate");
				intermediateData.AppendChild(interBase);

				intermediateData.DocumentElement.InnerXml = "true";
				additionalData["http://www.3s-software.com/plcopenxml/ldintermediate"] = intermediateData;
			}

            if (ibta.Outputs != null)
            {
                if (ibta.Outputs.List != null)
                {
                    foreach (IOperand qOut in ibta.Outputs.List)
                    {
                        // Each output gets its own local ID, but all of them take their input from
                        // cpin.
                        ulong outputLocalId = _ld.UniqueIdGenerator.GetNextLocalId();

                        string stVariable = qOut.OperandExpr;

                        bool bNegated;
                        EdgeModifier edgeModifier;
                        StorageModifier storageModifier;
                        GOBHelper.GetFlags(qOut.Flags, out bNegated, out edgeModifier, out storageModifier);

                        GraphicalObjectBase gob = null;

                        // Jump takes precedence over Return, and both over coil or outVariable.
                        if (qOut.Flags.Jump)
                        {
                            AddData addData = GetAddData(qOut, additionalData, "jump");

                            gob = new Jump(null, addData, null, outputLocalId, 0, 0, null, 0, cpin, stVariable);
                        }
                        else if (qOut.Flags.Return)
                        {
                            AddData adddata = GetAddData(qOut, additionalData, "return");

                            gob = new Return(null, adddata, null, outputLocalId, 0, 0, null, 0, cpin);
                        }
                        else
                        {
                            cpout = new ConnectionPointOut(null, null, null, null, null, false);

                            // For a demux right-hand side the same referenced IDs are rebuilt into
                            // connections that carry the output's variable as formal parameter;
                            // the rebuilt cpin is kept for later outputs.
                            if (ibta.RValue is IBoxTreeDemux)
                            {
                                List<ulong> localIdList = new List<ulong>();

                                foreach (Connection c in cpin.GetInputConnections().ToList())
                                {
                                    localIdList.Add(c.RefLocalId);
                                }

                                cpin = CreateConnectionPointIn(localIdList, stVariable);
                            }

                            // Boolean outputs become coils, others outVariables.
                            if (_ld.IsBoolean(qOut))
                            {
                                AddData addData = GetAddData(qOut, additionalData, "coil");

                                gob = new Coil(null, addData, null, outputLocalId, 0, 0, null, cpin, cpout, stVariable, storageModifier, bNegated);

                            }
                            else
                            {
                                AddData addData = GetAddData(qOut, additionalData, "outVariable");

                                gob = new OutVariable(null, addData, null, outputLocalId, 0, 0, null, 0, cpin, stVariable, bNegated, edgeModifier, storageModifier);
                            }
                        }
                        AddObject(qOut, gob);
                    }
                }
            }
		}

        /// <summary>
        /// Wraps the given dictionary, or a new empty one when null, and adds every data item that
        /// each registered provider returns for the element kind, the owning object's project
        /// handle and GUID, and the item; a provider returning null adds nothing.
        /// </summary>
        private AddData GetAddData(INWLItem item, LDictionary<string, XmlDocument> addData, string stElement)
        {
            AddData addDataInDocumnet = null;
            if (addData == null)
            {
                addDataInDocumnet = new AddData(new LDictionary<String, XmlDocument>());
            }
            else
                addDataInDocumnet = new AddData(addData);

            foreach (IPLCopenXMLAddDataProviderNWL provider in APEnvironment.AddDataProviders)
            {
                IData[] ldata = provider.GetAddDataObjectLDBody(stElement, ((IEmbeddedObject)_ld._implObj).OwnerObject.MetaObject.ProjectHandle,
                                                                ((IEmbeddedObject)_ld._implObj).OwnerObject.MetaObject.ObjectGuid, item, _reporter);
                if (ldata != null)
                {
                    foreach (IData data in ldata)
                    {
                        addDataInDocumnet.AddNewData(data.Name, data.HandleUnknown, data.Content);
                    }
                }
            }
            return addDataInDocumnet ;
        }

		/// <summary>
		/// Prepares for a new tree: clears the box stack and current box, starts a fresh output
		/// list and a new branch number, and restores the top-level state; _map and the ID lookup
		/// tables are kept.
		/// </summary>
		public void Initialize()
		{
			_stack.Clear();
			_ibtbCurrent = null;
			_outputRefLocalIds = new List<UInt64>();
		    _currentBranchId ++; // Start a new branch 

		    _bTopLevel = true;
		}

		/// <summary>
		/// Helpers push elements onto tmpStack in the order they pop them from _stack, so popping
		/// tmpStack back puts them in their original order.
		/// </summary>
		private void RestoreStack(Stack<IBoxTree> tempStack)
		{
			while (true)
			{
				try
				{
					if (tempStack.Count == 0)
					{
						break;
					}
					_stack.Push(tempStack.Pop());
				}
				catch (Exception )
				{
					break;
				}
			}
		}
		//Creating RefLocalIDs

		private ConnectionPointIn CreateConnectionPointIn(ulong refLocalId, string stExpression)
		{
			List<UInt64> refLocalIdList = new List<ulong>() { refLocalId };

			return CreateConnectionPointIn(refLocalIdList, stExpression);
		}

		/// <summary>
		/// Builds one connection per reference ID, all carrying the same formal parameter; an empty
		/// list gives an input point with an empty connection set.
		/// </summary>
		private ConnectionPointIn CreateConnectionPointIn(List<UInt64> refLocalIdList, string stExpression)
		{
			List<Connection> connectionList = new List<Connection>();

			foreach (UInt64 refLocalId in refLocalIdList)
			{
				Connection con = new Connection(null, null, null, refLocalId, stExpression);
				connectionList.Add(con);
			}
			Connections conns = new Connections(connectionList);

			return new ConnectionPointIn(null, conns, null, null);

		}

		/// <summary>
		/// Finds what feeds an input from the given subtree: a mapped block, a mapped operand
		/// object, the output IDs of a wired box, the source of the matching recorded demux, or an
		/// assignment's right-hand side. Anything unresolved gives an input point without
		/// connections.
		/// </summary>
		private ConnectionPointIn CreateConnectionPointIn(IBoxTree boxTree)
		{
			if (boxTree == null)
			{
				return new ConnectionPointIn(null, null, null, null);
			}
			if (boxTree is IBoxTreeBox)
			{
				GraphicalObjectBase gob;
                _map.TryGetValue(boxTree as INWLItem, out gob);

				// No object means the box is wired, since wired boxes get no block, or has no
				// block yet; only the wired case is connected, through its output IDs.
				if (gob == null)
				{
					IBoxTreeBox ibtb = boxTree as IBoxTreeBox;

					if (_ld.IsWired(ibtb))
					{
						List<UInt64> localIdList = new List<ulong>();

						GetOutputConnections(ibtb, localIdList);

						Connections connList = CreateConnections(localIdList);

						return new ConnectionPointIn(null, connList, null, null);
					}

					return new ConnectionPointIn(null, null, null, null);

				}

				IBoxTreeBox _tmpBox = boxTree as IBoxTreeBox;
				
				Block block = gob as Block;

				// Handling in case of coils or other left over
				if (block != null && _tmpBox.Outputs != null && _tmpBox.Outputs.List != null && _tmpBox.Outputs.List.Length > 0)
				{
					for (int i = 0; i < _tmpBox.Outputs.List.Length; i++)
					{
						if (_tmpBox.Outputs.List[i] == null)
						{
							Connection con = new Connection(null, null, null, block.LocalId, block.OutputVariables[i].FormalParameter);
							Connections conns = new Connections( new List<Connection>() { con } );

							return new ConnectionPointIn(null, conns, null, null);
						}
					}
				}
				// Connect inputs from block to blocks
				else if(block.OutputVariables != null && block.OutputVariables.Count == 1)
				{
					Connection con = new Connection(null, null, null, block.LocalId, block.OutputVariables[0].FormalParameter);
					Connections conns = new Connections(new List<Connection>() { con });

					return new ConnectionPointIn(null, conns, null, null);
				}

			}
			else if (boxTree is IBoxTreeOperand)
			{
				GraphicalObjectBase gob;
				_map.TryGetValue(boxTree as INWLItem, out gob);

				if (gob == null)
				{
					return new ConnectionPointIn(null, null, null, null);
				}

				// Operand connections reference the object's local ID without a formal parameter.
				Connection con = new Connection(null, null, null, gob.LocalId, null);
				Connections conns = new Connections(new List<Connection>() { con });

				return new ConnectionPointIn(null, conns, null, null);
			}
			else if (boxTree is IBoxTreeDemux)
			{
				IBoxTreeDemux ibtdm = (IBoxTreeDemux)boxTree;

				IBoxTreeDemux refDemux;
				// A demux reference resolves to whatever feeds the demux recorded for its VarId.
				_topLevelDemuxes.TryGetValue(ibtdm.VarId, out refDemux);

				if (refDemux == null)
				{
					return new ConnectionPointIn(null, null, null, null);
				}

				return CreateConnectionPointIn(refDemux.Input);

			}
			else if (boxTree is IBoxTreeAssign)
			{
				IBoxTreeAssign iBta = boxTree as IBoxTreeAssign;
				return CreateConnectionPointIn(iBta.RValue);
			}

			return new ConnectionPointIn(null, null, null, null);
		}

		/// <summary>
		/// Same as the list overload of CreateConnectionPointIn, but the connections carry no
		/// formal parameter.
		/// </summary>
		private static Connections CreateConnections(List<UInt64> localIdList)
		{
			List<Connection> connList = new List<Connection>();
			foreach (UInt64 localId in localIdList)
			{
				Connection conn = new Connection(null, null, null, localId, null);
				connList.Add(conn);
			}

			return new Connections(connList);
		}

		/// <summary>
		/// A second object for the same item replaces the first in _map, while AddGob is still
		/// called for each.
		/// </summary>
		private void AddObject(INWLItem nwlItem, GraphicalObjectBase gob)
		{
			_map[nwlItem] = gob;

		    _ld.UniqueIdGenerator.AddGob(gob, _currentBranchId);
		}

		/// <summary>
		/// Records the operand-to-contact pair so elements later in series can reference this
		/// contact; a contact outside any box is added to the tree's output references.
		/// </summary>
		private void CreateContact(IBoxTreeOperand ibto, IBoxTreeBox ibtbCurrent, List<UInt64> refLocalIdList, UInt64 nLocalId)
		{
			// Create Connection
			List<Connection> connectionList = new List<Connection>();
			foreach (UInt64 refLocalId in refLocalIdList)
			{
				Connection con = new Connection(null, null, null, refLocalId, null);
				connectionList.Add(con);
			}
			Connections conns = new Connections(connectionList);
			ConnectionPointIn conin = new ConnectionPointIn(null, conns, null, null);

			bool bNegated;
			EdgeModifier edgeModifier;
			StorageModifier storageModifier;
			GOBHelper.GetFlags(ibto.Flags, out bNegated, out edgeModifier, out storageModifier);

			// Create Parameter Data
			AddData addData = GetAddData(ibto, null, "contact");

			// Make Contact
			Contact ldContact = new Contact(null, addData, null, nLocalId, 0, 0, null, conin, bNegated, ibto.Operand.OperandExpr, edgeModifier, storageModifier);
            AddObject(ibto, ldContact);
		    _operandContactIdList.Add(new OperandContactID((ulong) ibto.Id, ldContact.LocalId));
			// Creating Output
			if (ibtbCurrent == null)
			{
				_outputRefLocalIds.Add(nLocalId);
			}
		}

		/// <summary>
		/// Wraps the outermost box as first input of a generated box with a placeholder operand as
		/// second input, then asks CalculateRefLocalId for the placeholder in AND mode. The
		/// placeholder sits at index 1, so the AND branch returns the output IDs of input 0, the
		/// original box. The generated box replaces the original on the stack, and VisitBox pops it
		/// afterwards.
		/// </summary>
		private void CalculateOutPutPointsForCoil()
		{
			IBoxTreeBox ibtbGenerated = APEnvironment.CreateBoxTreeBox();
			IBoxTreeOperand ibtoToRemove = APEnvironment.CreateBoxTreeOperand();
			ibtoToRemove.Operand.OperandExpr = "ToRemove";

			ibtbGenerated.AppendInputItem(_stack.Pop());
			ibtbGenerated.AppendInputItem(ibtoToRemove);

			ibtbGenerated.CallType = Operator.Plus;

			_stack.Push(ibtbGenerated);
			_outputRefLocalIds = CalculateRefLocalId(ibtoToRemove, BoxCallType.AND);

		}
	
		/// <summary>
		/// Used when the element before an input is a demux: a demux with its VarId must have been
		/// recorded, and its input must be a box (its output IDs) or an operand already in _map
		/// (its local ID); other input types throw NotSupportedException.
		/// </summary>
		private List<UInt64> CalcRefLocalIdForeRunnerIsDemux(IBoxTree boxTree)
		{
			List<UInt64> localIDList = new List<ulong>();

			IBoxTreeDemux demux = boxTree as IBoxTreeDemux;
			IBoxTreeDemux refDemux;
			_topLevelDemuxes.TryGetValue(demux.VarId, out refDemux);

			if (refDemux.Input is IBoxTreeBox)
			{
				IBoxTreeBox box = refDemux.Input as IBoxTreeBox;
				GetOutputConnections(box, localIDList);
			}
			else if (refDemux.Input is IBoxTreeOperand)
			{
				IBoxTreeOperand ibto = refDemux.Input as IBoxTreeOperand;
				GraphicalObjectBase gob;
				_map.TryGetValue(ibto, out gob);
				localIDList.Add(gob.LocalId);
			}
			else
			{
				Type inputType = refDemux.Input.GetType();
				throw new NotSupportedException(string.Format(Resources.The_type_0_is_not_supported, inputType));
			}

			return localIDList;
		}

		#region Get LocalID
		/// <summary>
		/// Appends the local IDs that form the output of a subtree: a series (wired AND) ends at
		/// its last input, a parallel (wired OR) contributes every input, an assignment defers to
		/// its right-hand side, and an operand gives its contact ID. For AND(a, OR(b, c)) the
		/// result is the contact IDs of b and c; a wired box that is neither AND nor OR adds
		/// nothing.
		/// </summary>
		private void GetOutputConnections(IBoxTree ibt, List<UInt64> refLocalIdList)
		{
			// Case 1: Box is wired --> get output connection --> depends on the internal call type
			if (ibt == null)
			{
				return;
			}

			if (refLocalIdList == null)
			{
				refLocalIdList = new List<ulong>();
			}
			if (ibt is IBoxTreeBox)
			{
				IBoxTreeBox box = ibt as IBoxTreeBox;
				if (!_ld.IsWired(box))
				{
					// THIS IS THE EXIT CASE
					UInt64 localId =
						(from x in ibtbIdToLocalIdList
						 where x.Id == (ulong) ibt.Id
						 select x).FirstOrDefault().LocalId;

					refLocalIdList.Add(localId);

					return; 
				}
				if (_ld.IsWiredAnd(box))
				{
					IBoxTree tmpBox = box.InputItemList[box.InputItemList.Count()-1];
					GetOutputConnections(tmpBox, refLocalIdList);
					return;
				}
				else if (_ld.IsWiredOr(box))
				{
					foreach (IBoxTree tmpBox in box.InputItemList)
					{
						GetOutputConnections(tmpBox, refLocalIdList);
					}
					return;
				}
			}

			if (ibt is IBoxTreeAssign)
			{
				GetOutputConnections((ibt as IBoxTreeAssign).RValue, refLocalIdList);
			}
			else if (ibt is IBoxTreeOperand)
			{
				UInt64 localId = GetOperandLocalId(ibt as IBoxTreeOperand);

				refLocalIdList.Add(localId);
			}
			else if(ibt is IBoxTreeParallel)
			{
				throw new NotImplementedException("Parallel Branch is not implemented yet");
			}
			else if(ibt is IBoxTreeTerminator)
			{
				throw new NotImplementedException("Terminators are not implemented yet");

			}
		}

		/// <summary>
		/// Searches the ancestors of the top of _stack, nearest first and excluding the top itself,
		/// for a wired box of the requested type, and reports the index of the child on the path
		/// within it. Returns null and -1 when none is found or a step throws, and restores _stack
		/// in every case.
		/// </summary>
		private IBoxTree GetLastElementofCallTypeFromStack(BoxCallType boxCallType, out int index)
		{

			Stack<IBoxTree> tmpStack = new Stack<IBoxTree>();
			tmpStack.Push(_stack.Pop());

			while (true)
			{
				try
				{
					if (_stack.Count == 0)
					{
						index = -1;
						RestoreStack(tmpStack);

						return null;
					}

					IBoxTreeBox currentElement = _stack.Pop() as IBoxTreeBox;
					IBoxTreeBox childElement = tmpStack.Peek() as IBoxTreeBox;
					// For a match higher up, index is the position of the intermediate child on
					// the path, not of the top box.
					index = (currentElement.InputItemList).ToList().IndexOf(childElement);

					tmpStack.Push(currentElement);

					if (_ld.IsWiredAnd(currentElement) &&
						boxCallType == BoxCallType.AND ||
						_ld.IsWiredOr(currentElement) &&
						boxCallType == BoxCallType.OR)
					{
						RestoreStack(tmpStack);
						return currentElement;
					}

				}
				catch (Exception)
				{
					index = -1;
					RestoreStack(tmpStack);
					return null;
				}
			}
		}

		/// <summary>
		/// Returns the direct parent of the top of _stack with the top's position among its inputs,
		/// or null and -1 at the outermost box; _stack is restored either way.
		/// </summary>
		private IBoxTreeBox GetSuperiorBox(out int index)
		{
			Stack<IBoxTree> tmpStack = new Stack<IBoxTree>();
			tmpStack.Push(_stack.Pop());

			try
			{
				if (_stack.Count() == 0)
				{
					index = -1;
					RestoreStack(tmpStack);
					return null;
				}

				IBoxTreeBox currentBox = _stack.Pop() as IBoxTreeBox;
				IBoxTreeBox childBox = tmpStack.Peek() as IBoxTreeBox;
				index = (currentBox.InputItemList).ToList().IndexOf(childBox);

				tmpStack.Push(currentBox);

				RestoreStack(tmpStack);

				return currentBox;
			}
			catch (Exception)
			{
				index = -1;
				RestoreStack(tmpStack);
				return null;
			}
		}

		/// <summary>
		/// Like the ancestor search, but the elements from the top down to and including ibtbStart
		/// are moved aside first, so only boxes above ibtbStart are considered; ibtbStart has to be
		/// on the stack.
		/// </summary>
		private IBoxTreeBox GetNextBoxOfType(BoxCallType boxCallTypeTarget, IBoxTreeBox ibtbStart, out int index)
		{
			Stack<IBoxTree> tmpStack = new Stack<IBoxTree>();

			do
			{
				if (_stack.Peek() != ibtbStart)
				{
					tmpStack.Push(_stack.Pop());
				}
				else
				{
					tmpStack.Push(_stack.Pop());
					break;
				}
			} while (tmpStack.Count > 0);


			try
			{
				IBoxTreeBox currentBox;
				IBoxTreeBox childBox;

				while (true)
				{
					if (_stack.Count == 0)
					{
						index = -1;
						RestoreStack(tmpStack);
						return null;
					}

					currentBox = _stack.Pop() as IBoxTreeBox;
					childBox = tmpStack.Peek() as IBoxTreeBox;
					
					tmpStack.Push(currentBox);

					if (_ld.IsWiredAnd(currentBox) && 
						boxCallTypeTarget == BoxCallType.AND ||
						_ld.IsWiredOr(currentBox) &&
						boxCallTypeTarget == BoxCallType.OR)
					{
						break;
					}
				}

				//the box now is found
				index = currentBox.InputItemList.ToList().IndexOf(childBox);

				RestoreStack(tmpStack);
				return currentBox;
			}
			catch (Exception)
			{
				index = -1;
				RestoreStack(tmpStack);
				return null;
			}

		}

		/// <summary>
		/// Matches by reference, either the operand itself or an assignment whose right-hand side
		/// is that operand; -1 when neither appears.
		/// </summary>
		private int GetIndexOfInput(IBoxTreeBox ibtb, IBoxTreeOperand ibto)
		{
			Debug.Assert(ibtb != null);

			IBoxTree[] ibtbInputList = ibtb.InputItemList;
			for (int index = 0; index < ibtbInputList.Length; index++)
			{
				IBoxTree input = ibtbInputList[index];

				if (input is IBoxTreeOperand &&
					input == ibto)
				{
					return index;
				}
				else if (input is IBoxTreeAssign &&
					(input as IBoxTreeAssign).RValue is IBoxTreeOperand &&
					(input as IBoxTreeAssign).RValue == ibto)
				{
					return index;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns what feeds input inputItemIndex of a box, which is the output of the input
		/// before it. The reserved left-rail index, or any later index of an unwired box, gives the
		/// single reference 0.
		/// </summary>
		private List<UInt64> CalculateRefLocalIdsForInputItem(IBoxTreeBox ibtbInputItem, int inputItemIndex)
		{
			List<UInt64> refLocalIdList = new List<ulong>();

			if (inputItemIndex == (int)Common.ReservedIdLeftPowerRail)
			{
				refLocalIdList.Add(0);
				return refLocalIdList;
			}
			else if (inputItemIndex > (int)Common.ReservedIdLeftPowerRail &&
				!_ld.IsWired(ibtbInputItem))
			{
				refLocalIdList.Add(0);
				return refLocalIdList;
			}

			IBoxTree boxTree = ibtbInputItem.InputItemList[inputItemIndex - 1];

			UInt64 localId;
			// An operand gives its contact ID, which has to exist since First throws; a wired box
			// gives its output IDs, an unwired box its mapped block ID, and a demux or assignment
			// their resolved sources.
			if (boxTree.IsOperand())
			{
				localId = (
					from x in _operandContactIdList
					where (long)x.OpId == boxTree.Id
					select x).First().ContactId;

				refLocalIdList.Add(localId);
				return refLocalIdList;
			}
			else if (boxTree is IBoxTreeBox)
			{
				IBoxTreeBox box = boxTree as IBoxTreeBox;
				if (_ld.IsWired(box))
				{
					GetOutputConnections(box, refLocalIdList);
					return refLocalIdList;
				}
				else
				{
					GraphicalObjectBase gob;
					_map.TryGetValue(boxTree, out gob);
					localId = gob.LocalId;
					refLocalIdList.Add(localId);
					return refLocalIdList;
				}
			}
			else if (boxTree is IBoxTreeDemux)
			{
				refLocalIdList = CalcRefLocalIdForeRunnerIsDemux(boxTree);
				return refLocalIdList;
			}
			else if (boxTree is IBoxTreeAssign)
			{
				// Only the first connection of the assignment's input point is used.
				localId =
					CreateConnectionPointIn(boxTree).GetInputConnections().FirstOrDefault().RefLocalId;

				refLocalIdList.Add(localId);
				return refLocalIdList;
			}
			else
			{
				throw new Exception(string.Format(Resources.ExportVisitor_CalculateRefLocalId_The_type_0_of_the_input_is_not_supported, boxTree.GetType()));
			}

		}

		/// <summary>
		/// Operands without a recorded contact, such as those exported as inVariables, fall back to
		/// their own Id.
		/// </summary>
		private UInt64 GetOperandLocalId(IBoxTreeOperand ibto)
		{
			try
			{
                return
                (from x in _operandContactIdList
                 where (long)x.OpId == ibto.Id
                 select x).First().ContactId;
			}
			catch(Exception) 
			{
				return (UInt64) ibto.Id;
			}
		}

		/// <summary>
		/// Finds the references a contact's input connects to. Without a wiring type the answer is
		/// 0; otherwise the current box is the top of _stack and the operand has to be one of its
		/// inputs, or an exception is thrown. An operand after another element in series connects
		/// to that element's output, while the first element of a series, or any parallel branch,
		/// connects to what feeds the enclosing structure, found by climbing the stack.
		/// </summary>
		private List<UInt64> CalculateRefLocalId(IBoxTreeOperand ibto, BoxCallType? boxCallType)
		{
			List<UInt64> refLocalIdList = new List<ulong>();


			if (boxCallType == null)
			{
				refLocalIdList.Add(0);
				return refLocalIdList;
			}

			IBoxTreeBox ibtb = _stack.Peek() as IBoxTreeBox;


			UInt64 refLocalId = 0;
			int position = -1;
			int index = GetIndexOfInput(ibtb, ibto);

			if (index == -1)
			{
				throw new Exception(string.Format(Resources.ExportVisitor_CalculateRefLocalId_InputParameter_0_not_found_, ibto));
			}

			// For a first input or a parallel branch the source is what feeds this box within its
			// parent; a and b in AND(x, OR(a, b)) both take the source of position 1 in the AND,
			// so they share one starting point.
			if (index == 0 || boxCallType == BoxCallType.OR)
			{
				// get superiorBox
				ibtb = GetSuperiorBox(out position);

				if (ibtb == null)
				{
					refLocalIdList.Add(0);
					return refLocalIdList;
				}

				// If the parent is itself a parallel, the search climbs to the nearest series
				// ancestor; none means the branch starts at reference 0.
				if (_ld.IsWiredOr(ibtb))
				{
					ibtb = GetLastElementofCallTypeFromStack(BoxCallType.AND, out position) as IBoxTreeBox;
					if (ibtb == null)
					{
						refLocalIdList.Add(0);
						return refLocalIdList;
					}
				}

				// Exit case
				// Test case invAND.trf
				
				if (_ld.IsWiredAnd(ibtb))
				{
					int positionTmp = position;

					// When the current box is a parallel standing first in that series, the series
					// gives it no predecessor, so the next series further up is used; peekPos is
					// -1 when ibtb is not the direct parent, skipping this case.
					IBoxTreeBox peek = _stack.Peek() as IBoxTreeBox;
					int peekPos = ibtb.InputItemList.ToList().IndexOf(peek);

					if (_ld.IsWiredOr(peek) &&
						_ld.IsWiredAnd(ibtb) &&
						peekPos == 0)
					{
						IBoxTreeBox nextIbtb = GetNextBoxOfType(BoxCallType.AND, ibtb, out position);

						if (position != -1)
						{
							refLocalIdList = CalculateRefLocalIdsForInputItem(nextIbtb, position);
							return refLocalIdList;
						}
					}
					
					// unwired fix
					position = positionTmp;
				}

				// A position of -1 here falls through to the single reference 0.
				if (position != -1)
				{
					refLocalIdList = CalculateRefLocalIdsForInputItem(ibtb, position);
					return refLocalIdList;
				}
			}
			else if (boxCallType == BoxCallType.AND)
			{
				// Series case: the element just before the operand provides the reference, so in
				// AND(a, b) with a's contact at local ID 5, b connects to [5].
				IBoxTree boxTree = ibtb.InputItemList[index - 1];

				if (boxTree is IBoxTreeOperand)
				{
					refLocalId = GetOperandLocalId(boxTree as IBoxTreeOperand);
					refLocalIdList.Add(refLocalId);
					return refLocalIdList;
				}
				else if (boxTree is IBoxTreeBox)
				{
					IBoxTreeBox box = boxTree as IBoxTreeBox;
					if (_ld.IsWired(box))
					{
						GetOutputConnections(box, refLocalIdList);
					}
					else
					{
						GraphicalObjectBase gob;
						_map.TryGetValue(box, out gob);
						refLocalIdList.Add(gob.LocalId);
					}
					
					return refLocalIdList;
				}
				else if (boxTree is IBoxTreeDemux)
				{
					refLocalIdList = CalcRefLocalIdForeRunnerIsDemux(boxTree);
					return refLocalIdList;
				}
				else if (boxTree is IBoxTreeAssign)
				{
					refLocalId =
						CreateConnectionPointIn(boxTree).GetInputConnections().FirstOrDefault().RefLocalId;

					refLocalIdList.Add(refLocalId);
					return refLocalIdList;
				}
				// Any other element type falls back to its own Id as the reference.
				refLocalId = (UInt64)ibtb.InputItemList[index - 1].Id;
			}

			refLocalIdList.Add(refLocalId);
			return refLocalIdList;
		}
		#endregion
		
		/// <summary>
		/// Lets a caller mark the next visited item as the top without the rest of Initialize.
		/// </summary>
		internal void ResetTopLevel ()
		{
			_bTopLevel = true;
		}

		#region FBDBlock generation

		/// <summary>
		/// Builds the block for an unwired box from the local ID reserved in VisitBox, throwing
		/// when that ID is -1; wired boxes return null.
		/// </summary>
		private Block GenerateFBDBlock(long localId, IBoxTreeBox ibtb)
		{

			if (_ld.IsWired(ibtb))
			{
				return null;
			}

			if (localId == -1)
			{
				throw new Exception(string.Format(Resources.ExportVisitor_GenerateFBDBlock_The_localId_for_the_element_0_callType_1_instance_2_was_not_generated, ibtb, ibtb.CallType, ibtb.Instance));
			}

			// Type of the FBD Block
			string stExecuteType;
			bool bHasOutPutVariables;

			bool bHasSTCode = false;
			string stCode = String.Empty;
			// The call type sets the execute-type string written into the block's additional data
			// and whether the block needs at least one output.
			switch (ibtb.CallType)
			{
				case Operator.ProgramCall:
					stExecuteType = "program";
					bHasOutPutVariables = false;
					break;
				case Operator.FunctionBlockCall:
					stExecuteType = "functionblock";
					bHasOutPutVariables = false;
					break;
				case Operator.FCall:
					stExecuteType = "function";
					bHasOutPutVariables = true;
					break;
				case Operator.ActionCall:
					stExecuteType = "action";
					bHasOutPutVariables = false;
					break;
				case Operator.MethodCall:
					stExecuteType = "method";
					bHasOutPutVariables = true;
					break;
				case Operator.SuperCall:
					stExecuteType = "super";
					bHasOutPutVariables = true;
					break;
				default:
					// Handling execute snippet blocks
					IBoxTreeBox8 iBoxTreeBox8 = ibtb as IBoxTreeBox8;
					// Boxes providing an ST snippet export as execute blocks carrying their
					// snippet text; all remaining call types export as operators.
					if (iBoxTreeBox8 != null && iBoxTreeBox8.ProvidesSTSnippet)
					{
						bHasSTCode = true;
						if (iBoxTreeBox8.STSnippet != null && iBoxTreeBox8.STSnippet.Snippet != null)
						{
							stCode = iBoxTreeBox8.STSnippet.Snippet.TextDocument.Text;
						}
						stExecuteType = "execute";
					}
					else
					{
						stExecuteType = "operator";
					}
					bHasOutPutVariables = true;
					break;
			}

			List<BoxInputVariable> inputVariableList = new List<BoxInputVariable>();

			// Adding input parameter
			if (ibtb.InputItemList != null)
			{
				// Inputs take their formal name from InputParams by position, falling back to In
				// plus a 1-based number, so an unnamed first input is In1; connection points come
				// from CreateConnectionPointIn, so the inputs' objects need to exist already.
				for (int index = 0; index < ibtb.InputItemList.Length; index++)
				{
					// Formal Parameters
					string stParameter = null;

					if (ibtb.InputParams != null && ibtb.InputParams.Names != null && index < ibtb.InputParams.Names.Length)
					{
						stParameter = ibtb.InputParams.Names[index];
					}

					if (String.IsNullOrEmpty(stParameter))
					{
						stParameter = "In" + (index + 1);
					}

					// Reference IDs
					bool bNegated;
					EdgeModifier edgeModifier;
					StorageModifier storageModifier;
					GOBHelper.GetFlags(ibtb.InputItemList[index].Flags, out bNegated, out edgeModifier, out storageModifier);

					ConnectionPointIn conPoi = CreateConnectionPointIn(ibtb.InputItemList[index]);
					BoxInputVariable bInVariable = new BoxInputVariable(null, stParameter, bNegated, edgeModifier, storageModifier, false, conPoi);
					inputVariableList.Add(bInVariable);
				}
			}

			List<BoxOutputVariable> outputVariableList = new List<BoxOutputVariable>();

			if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
			{
				// Output names follow the same rule with Out; a null output entry yields an output
				// without a variable expression, the case CreateConnectionPointIn connects onward.
				for (int index = 0; index < ibtb.Outputs.List.Length; index++)
				{
					string stParameter = null;

					if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && index < ibtb.OutputParams.Names.Length)
					{
						stParameter = ibtb.OutputParams.Names[index];
					}

					if (String.IsNullOrEmpty(stParameter))
					{
						stParameter = "Out" + (index + 1);
					}

					// Reference IDs
					bool bNegated;
					EdgeModifier edgeModifier;
					StorageModifier storageModifier;
					GOBHelper.GetFlags(ibtb.Outputs.List[index] != null ? ibtb.Outputs.List[index].Flags : null, out bNegated, out edgeModifier,
						out storageModifier);

					string stVariable = null;

					if (ibtb.Outputs.List[index] != null)
					{
						stVariable = ibtb.Outputs.List[index].OperandExpr;
					}

					ConnectionPointOut cpout = new ConnectionPointOut(null, stVariable, null, null, null, false);
					BoxOutputVariable bOuVariable = new BoxOutputVariable(null, stParameter, bNegated, edgeModifier, storageModifier, false, cpout);

					outputVariableList.Add(bOuVariable);
				}
			}
			else if (bHasOutPutVariables)
			{
				//  CLeaf expects an output parameter, we add a dummy
				BoxOutputVariable bOuVariable = new BoxOutputVariable(null, "Out1", false, EdgeModifier.None,
					StorageModifier.None, false, null);

				outputVariableList.Add(bOuVariable);
			}

			// Generation of the block box
			string stTypeName = ibtb.BoxType;

			string stInstanceName = (ibtb.Instance != null) ? ibtb.Instance.OperandExpr : null;

			LDictionary<String, XmlDocument> additionalData = new LDictionary<String, XmlDocument>();

			// The execute type is stored as a CallType element under a fixed key in the additional
			// data handed to GetAddData.
			XmlDocument ctData = new XmlDocument();
			XmlNode ctBase = ctData.CreateElement("CallType");
			ctData.AppendChild(ctBase);

			ctData.DocumentElement.InnerXml = stExecuteType;
			additionalData["http://www.3s-software.com/plcopenxml/fbdcalltype"] = ctData;

			AddData addData = GetAddData(ibtb, additionalData, "block");

			// Snippet text, empty when absent, is added as an STCode document under its own key.
			if (bHasSTCode)
			{
				XmlDocument stcodeXmlDocument = new XmlDocument();
				XmlNode stcodeXmlBase = stcodeXmlDocument.CreateElement("STCode");
				stcodeXmlDocument.AppendChild(stcodeXmlBase);
				stcodeXmlDocument.DocumentElement.InnerText = (stCode == null) ? string.Empty : stCode;
				additionalData["http://www.3s-software.com/plcopenxml/stcode"] = stcodeXmlDocument;
			}
			return new Block(null, addData, null, (UInt64)localId, 0, 0, null, 0, inputVariableList, null, outputVariableList, stTypeName, stInstanceName);
		}
	}

	#endregion
}
