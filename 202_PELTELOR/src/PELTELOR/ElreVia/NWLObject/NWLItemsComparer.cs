/*
 * Decides whether two NWL items are equal and forwards visited NWL items to an item processor.
 * Equals first requires both items to have the same runtime type, then dispatches on the item's
 * interface: operands, networks, IL statements, the various box-tree nodes and ST snippets. It
 * compares their texts, flags and counts, and recurses into child items with the same options.
 * Whitespace and comment options come from the chosen instance or from the caller, while the
 * dependency option is stored by Initialize and read directly during recursion. NWLItemVisitor
 * passes each visited node, and some of its related items, to an IItemProcessor in a fixed order.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.NWLObject;
using System.Reflection.Emit;
using System.Collections;

namespace PELTELOR.ElreVia.NWLObject
{
	#region class NWLItemsComparer
	/// <summary>
	/// Compares NWL Items
	/// </summary>
	[TypeGuid("{ECCDB23A-37FB-4d91-AC87-B5113FCA7988}")]
	public class NWLItemsComparer : INWLDiffComparer, IDiffComparer
	{
		/// <summary>
		/// Set only by Initialize and false until then. When true, the comparison discards IL
		/// statement operand mismatches and skips box instances, box outputs and box input items.
		/// </summary>
		bool _bIgnoreDependencies;
		/// <summary>
		/// Set only by the private constructor, so an instance built with the public constructor
		/// compares whitespace and comments strictly.
		/// </summary>
		bool _bIgnoreWhitespaces;
		bool _bIgnoreComments;

		#region IComparer Members, Initialize

		/// <summary>
		/// Leaves all three options false. Only Initialize can change this instance afterwards.
		/// </summary>
		public NWLItemsComparer ()
		{
		}
		/// <summary>
		/// These presets are shared static instances, so calling Initialize on one of them changes
		/// the dependency setting for every user of that instance.
		/// </summary>
		public static readonly NWLItemsComparer IgnoreWhitespaces = new NWLItemsComparer (true, false);
		public static readonly NWLItemsComparer IgnoreComments = new NWLItemsComparer (false, true);
		public static readonly NWLItemsComparer IgnoreAll = new NWLItemsComparer (true, true);

		private NWLItemsComparer (bool ignoreWhitespaces, bool ignoreComments)
		{
			_bIgnoreWhitespaces = ignoreWhitespaces;
			_bIgnoreComments = ignoreComments;
		}
    
		/// <summary>
		/// Only the IgnoreDependencies bit is read; any other flags in the parameter have no effect
		/// here. A later call overwrites the earlier setting.
		/// </summary>
		public void Initialize(DiffComparerParams diffComparerParams)
		{
			_bIgnoreDependencies = (diffComparerParams & DiffComparerParams.IgnoreDependencies)>0;
		}
		#endregion

		/// <summary>
		/// TextEquals
		/// </summary>
		/// <param name="stLeft">Left Operand</param>
		/// <param name="stRight">Right Operand</param>
		/// <param name="bIgnoreWhitespace">ignore Whitespace</param>
		/// <returns>true if equals</returns>
		private bool TextsEqual(string stLeft, 
			                    string stRight,
															bool bIgnoreWhitespace)
		{			
			// Fails when exactly one side is null or empty. For example, "   " against "" fails
			// here even when whitespace is ignored, because "   " is not empty.
			if ((string.IsNullOrEmpty(stLeft) && !string.IsNullOrEmpty(stRight))
				||(!string.IsNullOrEmpty(stLeft) && string.IsNullOrEmpty(stRight)))
				return false;

			// Null against null is equal, but null against "" passes the first check and then
			// fails on the next one.
			if(stLeft == null && stRight == null)
				return true;

			if((stLeft == null && stRight != null)
				|| (stLeft != null && stRight == null))
				return false;

			// Trim removes only leading and trailing whitespace, so "a b" and "a  b" always
			// differ. With the ignore option, " a" and "a" match; without it they fail on the next
			// check.
			if(stLeft.Trim() != stRight.Trim())
				return false; // difference even if whitespaces are ignored
			if(stLeft != stRight && !bIgnoreWhitespace)
				return false; // difference because whitespaces are not to be ignored
			return true;
		}

		/// <summary>
		/// equal to
		/// </summary>
		/// <param name="leftItem">Left Item</param>
		/// <param name="rightItem">Right Item</param>
		/// <returns>true if equals</returns>
		public bool Equals(INWLItem leftItem, INWLItem rightItem)
		{
			// Uses this instance's whitespace and comment settings and always passes true for the
			// properties argument.
			return Equals(leftItem, rightItem, _bIgnoreWhitespaces,
				_bIgnoreComments, true);
		}

		/// <summary>
		/// compares two NWL items
		/// </summary>
		/// <param name="leftItem">left item</param>
		/// <param name="rightItem">right item</param>
		/// <param name="bIgnoreWhitespace">true for ignore</param>
		/// <param name="bIgnoreComments">true for ignore</param>
		/// <param name="bIgnoreProperties">true for ignore</param>
		/// <returns>true if equals, else false</returns>
		public bool Equals(Object leftItem, Object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, 
				bool bIgnoreProperties)
		{
			INWLItem nwlLeftItem, nwlRightItem;
			nwlLeftItem = leftItem as INWLItem;
			nwlRightItem = rightItem as INWLItem;
			// A null or non-item argument throws instead of returning false, and this also applies
			// to child values reached by the recursive calls below.
			if(nwlLeftItem == null || nwlRightItem == null)
				throw new Exception ("not NWLItems");

			// Runtime types must match exactly, so every cast of rightItem below succeeds once the
			// matching cast of leftItem has been chosen.
			if(leftItem.GetType() != rightItem.GetType())
				return false;

			// the Item is an Operand
			if(leftItem is IOperand)
			{
				IOperand iopLeft = (IOperand) leftItem;
				IOperand iopRight = (IOperand) rightItem;
				if(!TextsEqual(iopLeft.OperandExpr, iopRight.OperandExpr, bIgnoreWhitespace))				
					return false;
				// A comment difference is computed but only causes a failure when comments are not
				// ignored; the operand expression itself always honours only the whitespace
				// option.
				if(!TextsEqual (iopLeft.Comment, iopRight.Comment, bIgnoreWhitespace)
				   && !bIgnoreComments)
					return false;
				if(!iopLeft.Flags.Equals(iopRight.Flags))
					return false;
			}
				// the item is a Network
			else if(leftItem is INetwork)
			{
				INetwork inwLeft = (INetwork) leftItem;
				INetwork inwRight = (INetwork) rightItem;
				// Network-level checks come first: the item count, the out-commented state, the
				// exact label, then the comment and title, which are both gated by the comment
				// option.
				if(inwLeft.NetworkItemCount != inwRight.NetworkItemCount)
					return false;
				if (inwLeft.OutCommented != inwRight.OutCommented)
					return false;
				//Label is compared exactly, regardless of the options
				if (!TextsEqual (inwLeft.Label, inwRight.Label, false))
					return false;
				if (!TextsEqual (inwLeft.Comment, inwRight.Comment, bIgnoreWhitespace)
					&& !bIgnoreComments)
					return false;
				if (!TextsEqual (inwLeft.Title, inwRight.Title, bIgnoreWhitespace)
					&& !bIgnoreComments)
					return false;

				// with IL
				INetworkWithIL inwilLeft = leftItem as INetworkWithIL;
				INetworkWithIL inwilRight = rightItem as INetworkWithIL;
				// Both networks must either support IL or not. A network without IL support gets
				// no comparison of its child items.
				if((inwilLeft != null && inwilRight == null) 
					||(inwilLeft == null && inwilRight != null))
					return false;
				if((inwilLeft != null) && (inwilRight != null))
				{
					if(inwilLeft.ILActive != inwilRight.ILActive)
						return false;
					if(inwilLeft.ILLineCount != inwilRight.ILLineCount)
						return false;
					// An active IL network is compared line by line, using the IL line count
					// already found equal. Otherwise its graphical items are compared, one per
					// network item index.
					if(inwilLeft.ILActive)
					{
						for (int i = 0; i < inwilLeft.ILLineCount; i++)
						{
							IILStatement ilsLeft = inwilLeft.GetILLine(i);
							IILStatement ilsRight = inwilRight.GetILLine(i);
							if (!Equals(ilsLeft, ilsRight, bIgnoreWhitespace, 
								bIgnoreComments, bIgnoreProperties))
								return false;
						}
					}
					else
					{
						for (int i = 0; i < inwilLeft.NetworkItemCount; i++)
						{
							// Each index holds either a tree or a split point. When GetTree
							// returns null, the split point at the same index is compared instead.
							INWLItem inwitem1 = (INWLItem) inwilLeft.GetTree(i);
							INWLItem inwitem2 = (INWLItem) inwilRight.GetTree(i);
							if (inwitem1 == null) 
								inwitem1 = (INWLItem) inwilLeft.GetSplitPoint(i);
							if (inwitem2 == null) 
								inwitem2 = (INWLItem) inwilRight.GetSplitPoint(i);
							if (!Equals(inwitem1, inwitem2, bIgnoreWhitespace,
								bIgnoreComments, bIgnoreProperties))
								return false;
						}
					}
				}
			}
				// the item is an IL Statement
			else if(leftItem is IILStatement)
			{
				IILStatement ilsLeft = (IILStatement) leftItem;
				IILStatement ilsRight = (IILStatement) rightItem;
				if(!TextsEqual(ilsLeft.Operator, ilsRight.Operator, bIgnoreWhitespace))
					return false;
				if(!TextsEqual(ilsLeft.PostFix, ilsRight.PostFix, bIgnoreWhitespace))
					return false;
				if(!TextsEqual(ilsLeft.PreFix, ilsRight.PreFix, bIgnoreWhitespace))
					return false;
				// Prefix, postfix and operator always count. An operand mismatch is dropped when
				// dependencies are ignored, but the recursive comparison still runs first.
				if(!Equals(ilsLeft.Operand, ilsRight.Operand, bIgnoreWhitespace,
					bIgnoreComments, bIgnoreProperties) && !_bIgnoreDependencies)
					return false;

			}
				//the Item is a BoxTree
			else if(leftItem is IBoxTree)
			{
				IBoxTree ibtLeft = (IBoxTree) leftItem;
				IBoxTree ibtRight = (IBoxTree) rightItem;
				// Sub-dispatch on the concrete box-tree kind; a kind not listed below throws at
				// the end.
				if(ibtLeft is IBoxTreeOperand)
				{
					IBoxTreeOperand iboLeft = (IBoxTreeOperand) leftItem;
					IBoxTreeOperand iboRight = (IBoxTreeOperand) rightItem;
					if (!Equals (iboLeft.Operand, iboRight.Operand, 
						bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
						return false;
					if (!iboLeft.Flags.Equals(iboRight.Flags))
						return false;
				}
				else if(ibtLeft is IBoxTreeBox)
				{
					IBoxTreeBox ibbLeft = (IBoxTreeBox) leftItem;
					IBoxTreeBox ibbRight = (IBoxTreeBox) rightItem;
					if(!TextsEqual(ibbLeft.BoxType, ibbRight.BoxType, bIgnoreWhitespace))
						return false;
					// Instances matter only when at least one exists and dependencies are not
					// ignored. In that case both must exist and be equal. Two null instances
					// always pass.
					if((ibbLeft.Instance != null || ibbRight.Instance != null) && !_bIgnoreDependencies
						&& (ibbLeft.Instance == null || ibbRight.Instance == null
						|| !Equals(ibbLeft.Instance, ibbRight.Instance, bIgnoreWhitespace, 
						bIgnoreComments, bIgnoreProperties)))
						return false;
					if(!ibbLeft.Flags.Equals(ibbRight.Flags))
						return false;
					// Snippets are compared only when both boxes carry a non-null one, so a
					// snippet present on one side only does not make the boxes differ.
					if ((ibbLeft is IBoxTreeBox7) && (((IBoxTreeBox7)ibbLeft).STSnippet != null) &&
						(ibbRight is IBoxTreeBox7) && (((IBoxTreeBox7)ibbRight).STSnippet != null) && 
						!Equals(((IBoxTreeBox7)ibbLeft).STSnippet, ((IBoxTreeBox7)ibbRight).STSnippet, 
						bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
						return false;
					if(ibbLeft.InputParams.Names.Length != ibbRight.InputParams.Names.Length)
						return false;
					for (int i = 0; i < ibbLeft.InputParams.Names.Length; i++)
					{
						if(!TextsEqual(ibbLeft.InputParams.Names[i], 
							ibbRight.InputParams.Names[i],bIgnoreWhitespace))
							return false;
					}
					// Differing output-name counts are accepted only for operator-like calls, and
					// only as 1 versus 0 with a blank name. For example, ["  "] against [] passes,
					// while ["x"] against [] fails.
					if(ibbLeft.OutputParams.Names.Length != ibbRight.OutputParams.Names.Length)
					{
						if((!Common.OperatorLikeCall(ibbLeft)) || (!Common.OperatorLikeCall(ibbRight)))
							return false;
						if(ibbLeft.OutputParams.Names.Length == 1 && ibbRight.OutputParams.Names.Length == 0)
						{
							if(!String.IsNullOrWhiteSpace(ibbLeft.OutputParams.Names[0]))
								return false;
						}
						else if(ibbLeft.OutputParams.Names.Length == 0 && ibbRight.OutputParams.Names.Length == 1)
						{
							if(!String.IsNullOrWhiteSpace(ibbRight.OutputParams.Names[0]))
								return false;
						}
						else
							return false;
					}
					else
					{
						for (int i = 0; i < ibbLeft.OutputParams.Names.Length; i++)
						{
							if(!TextsEqual(ibbLeft.OutputParams.Names[i], 
								ibbRight.OutputParams.Names[i],bIgnoreWhitespace))
								return false;
						}
					}

					// With dependencies ignored, the else branch below compares only input flags,
					// skipping outputs and input items.
					if(!_bIgnoreDependencies)	//No Outputs in a Graphical Description
					{
						// Output lists follow the same operator-like 1-versus-0 rule as the output
						// names, except that the single entry must be null rather than blank.
						if(ibbLeft.Outputs.List.Length != ibbRight.Outputs.List.Length)
						{
							if((!Common.OperatorLikeCall(ibbLeft)) || (!Common.OperatorLikeCall(ibbRight)))
								return false;
							if(ibbLeft.Outputs.List.Length == 1 && ibbRight.Outputs.List.Length == 0)
							{
								if(ibbLeft.Outputs.List[0] != null)
									return false;
							}
							else if(ibbLeft.Outputs.List.Length == 0 && ibbRight.Outputs.List.Length == 1)
							{
								if(ibbRight.Outputs.List[0] != null)
									return false;
							}
							else
								return false;
						}
						//a call to an inline assignment - IEC1131 Output ignored
						else if(Common.OperatorLikeCall(ibbLeft) && Common.OperatorLikeCall(ibbRight)
							&& ibbLeft.Outputs.List.Length == 1 && ibbRight.Outputs.List.Length == 1)
						{
							IOperand iopLeft = ibbLeft.Outputs.List[0];
							IOperand iopRight = ibbRight.Outputs.List[0];
							// A null output on one side matches an output whose trimmed
							// OperandExpr is empty on the other side. Two null outputs also match.
							// Any other pair goes to the recursive comparison.
							if((iopLeft != null || iopRight != null) 
								&& (iopRight != null || iopLeft == null || !String.IsNullOrEmpty(iopLeft.OperandExpr.Trim()))
								&& (iopLeft != null || iopRight == null || !String.IsNullOrEmpty(iopRight.OperandExpr.Trim()))
								&& !Equals(iopLeft, iopRight, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
								return false;
						}
						else
						{
							for (int i = 0; i < ibbLeft.Outputs.List.Length; i++)
							{
								IOperand iopLeft = ibbLeft.Outputs.List[i];
								IOperand iopRight = ibbRight.Outputs.List[i];
								// Outputs must be null at the same positions, and outputs present
								// on both sides are compared recursively.
								if((iopLeft == null && iopRight != null)
									|| (iopLeft != null && iopRight == null))
									return false;
								if((iopLeft != null && iopRight != null) && !Equals(iopLeft, iopRight, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
									return false;
							}
						}
						
						if(ibbLeft.InputItemList.Length != ibbRight.InputItemList.Length)
							return false;
						for (int i = 0; i < ibbLeft.InputItemList.Length; i++)
						{
							IBoxTree ibtLeftInput = ibbLeft.InputItemList[i];
							IBoxTree ibtRightInput = ibbRight.InputItemList[i];
							if(!Equals(ibtLeftInput, ibtRightInput, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
								return false;
							// Both boxes must implement IBoxTreeBox6 here: otherwise the
							// conditional yields null and reading InputFlags throws. Input flags
							// are compared after each input item.
							IFlags2 iflLeft = ((IBoxTreeBox6)((ibbLeft is IBoxTreeBox6) ? ibbLeft : null)).InputFlags[i];
							IFlags2 iflRight = ((IBoxTreeBox6)((ibbRight is IBoxTreeBox6) ? ibbRight : null)).InputFlags[i];
							if(!iflLeft.Equals(iflRight))
								return false;
						}
					}
					else
					{
						// Only the shared prefix of the input flags is compared. For example, with
						// 3 inputs on the left and 2 on the right, indices 0 and 1 are checked and
						// the length difference is ignored.
						for (int i = 0; i < Math.Min(ibbLeft.InputItemList.Length, ibbRight.InputItemList.Length); i++)
						{
							IFlags2 iflLeft = ((IBoxTreeBox6)((ibbLeft is IBoxTreeBox6) ? ibbLeft : null)).InputFlags[i];
							IFlags2 iflRight = ((IBoxTreeBox6)((ibbRight is IBoxTreeBox6) ? ibbRight : null)).InputFlags[i];
							if (!iflLeft.Equals(iflRight))
								return false;
						}
					}
				}
				else if(ibtLeft is IBoxTreeAssign)
				{
					IBoxTreeAssign ibaLeft = (IBoxTreeAssign) leftItem;
					IBoxTreeAssign ibaRight = (IBoxTreeAssign) rightItem;
					if(!ibaLeft.Flags.Equals(ibaRight.Flags))
						return false;
					// An assignment needs equal flags, equal output counts with pairwise equal
					// outputs, and an equal right-hand value.
					if(ibaLeft.Outputs.List.Length != ibaRight.Outputs.List.Length)
						return false;
					for (int i = 0; i < ibaLeft.Outputs.List.Length; i++)
					{
						IOperand iopLeft = ibaLeft.Outputs.List[i];
						IOperand iopRight = ibaRight.Outputs.List[i];
						if(!Equals (iopLeft, iopRight, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
							return false;
					}
					IBoxTree ibtLeftRValue = ibaLeft.RValue;
					IBoxTree ibtRightRValue = ibaRight.RValue;
					if(!Equals (ibtLeftRValue, ibtRightRValue, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
						return false;
				}
				else if(ibtLeft is IBoxTreeDemux)
				{
					IBoxTreeDemux ibdLeft = (IBoxTreeDemux) leftItem;
					IBoxTreeDemux ibdRight = (IBoxTreeDemux) rightItem;
					if(!ibdLeft.Flags.Equals(ibdRight.Flags))
						return false;
					if ((ibdLeft.Input == null && ibdRight.Input != null) 
						|| (ibdLeft.Input != null && ibdRight.Input == null))
						return false;
					// With both inputs present, the result of the input comparison is returned
					// directly. Two null inputs fall through to the final true.
					if ((ibdLeft.Input != null && ibdRight.Input != null))
						return Equals (ibdLeft.Input, ibdRight.Input, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
				}
				else if(ibtLeft is IBoxTreeParallel)
				{
					IBoxTreeParallel ibpLeft = (IBoxTreeParallel) leftItem;
					IBoxTreeParallel ibpRight = (IBoxTreeParallel) rightItem;
					if((ibpLeft.Input == null && ibpRight.Input != null) 
						|| (ibpLeft.Input != null && ibpRight.Input == null))
						return false;
					if((ibpLeft.Input != null && ibpRight != null) &&
						!Equals(ibpLeft.Input, ibpRight.Input, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
						return false;
					// Inputs, mode and the number of parallel trees must all match before the
					// trees are compared pairwise by position.
					if(ibpLeft.Mode != ibpRight.Mode)
						return false;
					//how to compare - must have the same amount of left and right trees
					if(ibpLeft.Trees.Length != ibpRight.Trees.Length)
						return false;
					for (int i = 0; i < ibpLeft.Trees.Length; i++)
					{
						IBoxTree ibtLeftTree = ibpLeft.Trees[i];
						IBoxTree ibtRightTree = ibpRight.Trees[i];
						if (!Equals (ibtLeftTree, ibtRightTree, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)) 					
							return false;
					}
				}
				else if(ibtLeft is IBoxTreeTerminator)
				{
					IBoxTreeTerminator ibtLeftT = (IBoxTreeTerminator) leftItem;
					IBoxTreeTerminator ibtRightT = (IBoxTreeTerminator) rightItem;
					if((ibtLeftT.Input == null && ibtRightT.Input != null) 
						|| (ibtLeftT.Input != null && ibtRightT.Input == null))
						return false;
					if((ibtLeftT.Input != null && ibtRightT.Input != null) &&
						!Equals(ibtLeftT.Input, ibtRightT.Input, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
						return false;
				}
				else
				{
					// Any box-tree kind not handled above is rejected with an exception rather
					// than treated as equal.
					throw new Exception ("Unknown NWLItem");
				}
			}
			else if(leftItem is ISTSnippet)
			{
				ISTSnippet snippetLeft = leftItem as ISTSnippet;
				ISTSnippet snippetRight = rightItem as ISTSnippet;

				// Snippets are compared only by their document text, using the whitespace option.
				if(!TextsEqual(snippetLeft.Snippet.TextDocument.Text, snippetRight.Snippet.TextDocument.Text, bIgnoreWhitespace))
					return false;
			}

			// Items that match none of the branches above count as equal once their runtime types
			// agree.
			return true;
		}

		/// <summary>
		/// calculate hashcode
		/// </summary>
		/// <param name="item">item</param>
		/// <param name="bIgnoreWhitespace">ignore whitespace</param>
		/// <param name="bIgnoreComments">ignore comments</param>
		/// <param name="bIgnoreProperties">ignore properties</param>
		/// <returns>hashcode, 0</returns>
		public int GetHashCode(object item, bool bIgnoreWhitespace, 
							   bool bIgnoreComments, 
							   bool bIgnoreProperties)
		{
			// Returns 0 for every item. This stays consistent with Equals under any ignore
			// options, but all items then share one hash value in hashed collections.
			return 0;
		}
	}
	#endregion

	#region class NWLItemVisitor
	/// <summary>
	/// NWL Item visitor
	/// </summary>
	public class NWLItemVisitor : AbstractNWLItemVisitor
	{
		/// <summary>
		/// is visiting done
		/// </summary>
		override protected bool Done
		{
			get
			{
				// The visitor counts as done exactly when the processor reports Finished.
				return _itemProcessor.Finished;
			}
		}
    
		/// <summary>
		/// IItemProcessor field
		/// </summary>
		private IItemProcessor _itemProcessor;

		/// <summary>
		/// NWLItemVisitor constructor
		/// </summary>
		/// <param name="itemProcessor">itemProcessor</param>
		public NWLItemVisitor (IItemProcessor itemProcessor)
		{
			// The processor is stored without a null check, and each DoAction overload
			// dereferences it.
			_itemProcessor = itemProcessor;
		}
    
		/// <summary>
		/// visit network
		/// </summary>
		/// <param name="inw">network</param>
		override protected void DoAction(INetwork inw)
		{
			_itemProcessor.Process((INWLItem) inw);
		}

		/// <summary>
		/// visit demultiplexer
		/// </summary>
		/// <param name="ibtdm">demultiplexer</param>
		override protected void DoAction(IBoxTreeDemux ibtdm)
		{
			_itemProcessor.Process((INWLItem) ibtdm);
		}

		/// <summary>
		/// visit assignment
		/// </summary>
		/// <param name="ibta">assignment</param>
		override protected void DoAction(IBoxTreeAssign ibta)
		{
			_itemProcessor.Process((INWLItem) ibta);
		}

		/// <summary>
		/// visit function block or function call
		/// </summary>
		/// <param name="ibtb">function block or function call</param>
		override protected void DoAction(IBoxTreeBox ibtb)
		{
			// For a box, the instance is processed first, then the ST snippet if the box provides
			// one and the processor supports snippets, and the box itself last.
			if (ibtb.Instance != null)
				_itemProcessor.Process((INWLItem) ibtb.Instance);
			if (ibtb is IBoxTreeBox8 && ((IBoxTreeBox8) ibtb).ProvidesSTSnippet && _itemProcessor is IItemProcessor2)
			  ((IItemProcessor2)_itemProcessor).ProcessSnippet(((IBoxTreeBox8) ibtb).STSnippet);
			_itemProcessor.Process((INWLItem) ibtb);
		}

		/// <summary>
		/// visit operand
		/// </summary>
		/// <param name="ibto">operand</param>
		override protected void DoAction (IBoxTreeOperand ibto)
		{
			_itemProcessor.Process((INWLItem) ibto);
		}

		/// <summary>
		/// visit IL statement
		/// </summary>
		/// <param name="ilStatement">statement</param>
		override protected void DoAction(IILStatement ilStatement)
		{
			// The statement is processed before its operand, and both go to the same processor.
			_itemProcessor.Process((INWLItem) ilStatement);
			//operand needs special treatment
			_itemProcessor.Process((INWLItem) ilStatement.Operand);
		}

		/// <summary>
		/// visit operand
		/// </summary>
		/// <param name="iop">operand</param>
		override protected void DoAction(IOperand iop)
		{
			_itemProcessor.Process((INWLItem) iop);
		}

		/// <summary>
		/// visit terminator
		/// </summary>
		/// <param name="ibtt">terminator</param>
		override protected void DoAction(IBoxTreeTerminator ibtt)
		{
			_itemProcessor.Process((INWLItem) ibtt);
		}
    
		/// <summary>
		/// visit parallel
		/// </summary>
		/// <param name="ibtp">parallel</param>
		override protected void DoAction(IBoxTreeParallel ibtp)
		{
			_itemProcessor.Process((INWLItem) ibtp);
		}
	} //NWLItemVisitor
	#endregion
} //name space
