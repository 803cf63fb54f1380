namespace PELTELOR.ElreVia.CloneDetection
{
	#region Using Directives

	using System;
	using System.IO;
	using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
	using PELTELOR.ElreVia.Core.LanguageModel;
	#endregion

	/// <summary>
	/// Class to serialize a _IPou(-IParseTreeRoot) instance.
	/// </summary>
	/// <seealso cref="ParseTreeSerializerNotVisited"/>
	internal abstract class ParseTreeSerializer : ParseTreeSerializerNotVisited, IExprementVisitor351500, IExprementVisitor351400, IExprementVisitor351300, IExprementVisitor3590, IExprementVisitor, IExprementVisitor2
	{
		//##################Constructor#################
		protected ParseTreeSerializer(BinaryWriter bw)
		{
			// The writer is the only state the visits share, and every nested Accept(this) appends
			// to it, so it must be set before the first visit.
			Writer = bw;
		}

		//##############Visitor methods##################

		public abstract void visit(_ICommentStatement comment);

		public abstract void visit(_IPragmaStatement pragma);

		public abstract void visit(_IVariableExpression variable);

		public virtual void visit(_ISequenceStatement seq)
		{
			// Layout is tag 12, the statement count, then each statement's bytes back to back,
			// with no separator between statements.
			Writer.Write(12u);
			Writer.Write(seq._StatementList.Count);
			for (int i = 0; i < seq._StatementList.Count; i++)
				seq._StatementList[i].Accept(this);
		}

		public void visit(_IWhileStatement whilst)
		{
			Writer.Write(3u);
			whilst._Condition.Accept(this);
			whilst._Controlled.Accept(this);
		}

		public void visit(_IRepeatStatement repeat)
		{
			Writer.Write(4u);
			repeat._Condition.Accept(this);
			repeat._Controlled.Accept(this);
		}

		public void visit(_IForStatement forloop)
		{
			// The order is fixed: start, upper bound, step, counter, condition, then body, and
			// each optional part is replaced by an int 0 when absent. The 0 has the same four-byte
			// width as a tag and matches no tag written in this class, so absent and present parts
			// stay distinguishable.
			Writer.Write(9u);
			forloop._CounterStart.Accept(this);
			forloop._UpperBound.Accept(this);
			//by
			if (forloop.By != null)
			{
				forloop._By.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
			//counter
			if (forloop._Counter != null)
			{
				forloop._Counter.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
			//condition
			if (forloop._Condition != null)
			{
				forloop._Condition.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
			forloop._Controlled.Accept(this);
		}

		public void visit(_IExitStatement exit)
		{
			Writer.Write(10u);
		}

		public void visit(_IContinueStatement cont)
		{
			Writer.Write(11u);
		}

		public void visit(_IIfStatement ifst)
		{
			// The then-branch comes first, then the ElseIf count, then each branch's condition and
			// body with no tag of their own, and finally the else body or 0.
			Writer.Write(15u);
			ifst._Condition.Accept(this);
			ifst._IfThen.Accept(this);
			Writer.Write(ifst._ElseIf.Count);
			foreach(_IElseIf elseif in ifst._ElseIf)
			{
				elseif._Condition.Accept(this);
				elseif._Controlled.Accept(this);
			}
			if (ifst._IfElse != null)
			{
				ifst._IfElse.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
		}

		public void visit(_IReturnStatement returnst)
		{
			Writer.Write(17u);
			if (returnst._Condition != null)
			{
				returnst._Condition.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
		}

		public void visit(_IJumpStatement gotost)
		{
			Writer.Write(18u);
			// The label is written before the optional condition, so a reader sees the target
			// first and then either a condition subtree or 0.
			Writer.Write(gotost.Label);
			if (gotost._Condition != null)
			{
				gotost._Condition.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
		}

		public void visit(_ILabelStatement label)
		{
			Writer.Write(19u);
			Writer.Write(label.OrgText);
		}

		public void visit(_IExpressionStatement expstat)
		{
			Writer.Write(24u);
			expstat._Expr.Accept(this);
		}

		public void visit(_ICallExpression call)
		{
			// The sections are written in a fixed order: callee, condition or 0, expected type
			// text, parameters, inputs, outputs, resolved outputs, then empty assigns. Each list
			// is preceded by its count.
			Writer.Write(27u);
			var inputExps = call.Inputs;
			var paramExps = call.ParamExpressions;
			var outputExps = call.Outputs;
			var outputExpsResolved = call.OutputExpressions;
			call._Callee.Accept(this);
			if (call._Condition != null)
			{
				call._Condition.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
			if (call.ExpectedType != null)
			{
				// The type is written as its ToString text, and an empty string is written when it
				// is null, so the string slot is always present.
				Writer.Write(call.ExpectedType.ToString());
			}
			else
			{
				Writer.Write(string.Empty);
			}
			Writer.Write(paramExps.Count);
			foreach (var param in paramExps)
			{
				param.Accept(this);
			}
			Writer.Write(inputExps.Count);
			// Input entries may be null; inputs [a, null] become int 2, the bytes of a, then int
			// 0. The count still includes the null entries, so each slot stays aligned.
			foreach(var param in inputExps)
			{
				if (param != null)
					param.Accept(this);
				else
					Writer.Write(0);
			}
			Writer.Write(outputExps.Count);
			foreach(var result in outputExps)
			{
				result.Accept(this);
			}
			Writer.Write(outputExpsResolved.Count);
			foreach(var result in outputExpsResolved)
			{
				if (result != null)
					result.Accept(this);
				else
					Writer.Write(0);
			}
			Writer.Write(call.EmptyAssigns.Count);
			foreach(var result in call.EmptyAssigns)
			{
				result.Accept(this);
			}
		}

		public void visit(_IConversionExpression conv)
		{
			Writer.Write(29u);
			// Both enum values are written as ints before the converted expression, so any change
			// to either enum's numbering changes the bytes.
			Writer.Write((int)conv.From);
			Writer.Write((int)conv.To);
			conv._Exp.Accept(this);
		}

		public void visit(_IThisExpression thisexp)
		{
			Writer.Write(32u);
		}

		public void visit(_IBaseExpression baseexp)
		{
			Writer.Write(33u);
		}

		public void visit(_IAddressExpression address)
		{
			Writer.Write(40u);
			Writer.Write(address.DirectAddress.ToString());
		}

		public virtual void visit(_ILiteralExpression literal)
		{
			bool isReal = false;
			bool isString = false;
			// The constant type decides which of four layouts is used. Real types get one layout,
			// string types another, and every other type counts as an integer.
			switch (literal.ConstantType)
			{
				case TypeClass.TC_REAL:
				case TypeClass.TC_LREAL:
				case TypeClass.TC_ANYREAL:
					isReal = true;
					break;
				case TypeClass.TC_STRING:
				case TypeClass.TC_WSTRING:
				case TypeClass.TC_ANYSTRING:
					isString = true;
					break;
			}
			if (!isReal && !isString)
			{
				// Integer literals not in base 10 also record their base. For example, Base 16
				// gives tag 36, the type, LongValue, 16, and Negative. In base 10 the base is left
				// out and tag 35 is used instead.
				if (literal.Base != 10)
				{
                    Writer.Write(36u);
					Writer.Write((int)literal.ConstantType);
					Writer.Write(literal.LongValue);
					Writer.Write(literal.Base);
					Writer.Write(literal.Negative);
				}
				else
				{
					Writer.Write(35u);
					Writer.Write((int)literal.ConstantType);
					Writer.Write(literal.LongValue);
					Writer.Write(literal.Negative);
				}
			}
			else if (isString)
			{
                Writer.Write(37u);
				Writer.Write((int)literal.ConstantType);
				Writer.Write(literal.StringValue);
			}
			else if (isReal)
			{
                Writer.Write(38u);
                Writer.Write((int)literal.ConstantType);
				// RealValue is converted to a double, so every real literal takes eight bytes
				// whatever its stored type.
				Writer.Write(Convert.ToDouble(literal.RealValue));
			}
		}

		public virtual void visit(_IAssignmentExpression assign)
		{
			Writer.Write(13u);
			// The assignment kind is written before both sides, so assignments of different kinds
			// with the same operands serialize differently.
			Writer.Write((int)assign.KindOf);
			assign._LValue.Accept(this);
			assign._RValue.Accept(this);
		}

		public virtual void visit(_IOperatorExpression op)
		{
			Writer.Write(28u);
			// The operator code and operand count come before the operands, so a reader knows how
			// many subtrees follow.
			Writer.Write((int)op.Code);
			var list = op._OperandsList;
			Writer.Write(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				list[i].Accept(this);
			}
		}

		public virtual void visit(_IIndexAccessExpression indexaccess)
		{
			Writer.Write(42u);
			indexaccess._Var.Accept(this);
			// The variable is written first, then the number of index expressions and each one in
			// order.
			Writer.Write(indexaccess._Accesses.Count);
			foreach(var exp in indexaccess._Accesses)
			{
				exp.Accept(this);
			}
		}

		public virtual void visit(_ICompoAccessExpression compo)
		{
			Writer.Write(43u);
			compo._Left.Accept(this);
			compo._Right.Accept(this);
		}

		public virtual void visit(_IDeRefAccessExpression deref)
		{
			Writer.Write(44u);
			deref._Base.Accept(this);
		}

		public void visit(_IGlobalScopeExpression globexp)
		{
			Writer.Write(45u);
			globexp._Base.Accept(this);
		}

		public void visit(_ISystemScopeExpression systemscope)
		{
			Writer.Write(46u);
			systemscope._Base.Accept(this);
		}

		public void visit(_IEmptyStatement empty)
		{
			Writer.Write(2u);
		}

		public void visit(_ICaseRangeExpression caserange)
		{
			Writer.Write(5u);
			// High is written before low, so the two bounds appear in reverse of their usual
			// reading order.
			caserange._High.Accept(this);
			caserange._Low.Accept(this);
		}

		public void visit(_ICaseLabelStatement caselabel)
		{
			Writer.Write(6u);
			Writer.Write(caselabel._cases.Count);
			for (int j = 0; j < caselabel._cases.Count; j++)
				caselabel._cases[j].Accept(this);
		}

		public void visit(_ICaseStatement casest)
		{
			Writer.Write(8u);
			casest._Switch.Accept(this);
			// Each case contributes its label node followed by its body, with no per-case tag. The
			// else body comes last, or 0 when there is none.
			Writer.Write(casest._Cases.Count);
			foreach(_ICase varcase in casest._Cases)
			{
				varcase._Label.Accept(this);
				varcase._Controlled.Accept(this);
			}
			if (casest._Else != null)
			{
				casest._Else.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
		}

		public void visit(_IErrorExpression errorexp)
		{
			Writer.Write(25u);
		}

		public void visit(_IErrorStatement errorst)
		{
			Writer.Write(1u);
		}

		public void visit(_INullExpression errorexp)
		{
			Writer.Write(49u);
		}

		public void visit(_IDefineReference defref)
		{
			Writer.Write(60u);
			Writer.Write(defref.Define);
		}

		public void visit(_IVariableReference varref)
		{
			Writer.Write(61u);
			varref.InstancePath.Accept(this);
		}

		public void visit(_IPouReference pouref)
		{
			Writer.Write(63u);
			pouref.InstancePath.Accept(this);
		}

		public void visit(_ITaskReference taskref)
		{
			Writer.Write(64u);
			Writer.Write(taskref.TaskName);
		}

		public void visit(_IResourceReference resref)
		{
			Writer.Write(65u);
			Writer.Write(resref.ResourceName);
		}

		public void visit(_IDefinedExpression defexp)
		{
			Writer.Write(66u);
			defexp.ItemReference.Accept(this);
		}

		public void visit(_ICompilerVersionExpression compiversionexp)
		{
			Writer.Write(68u);
			Writer.Write(compiversionexp.VersionToTest.ToString());
			Writer.Write((int)compiversionexp.OpComparison);
		}

		public void visit(_IPragmaOperatorExpression popexp)
		{
			Writer.Write(53u);
			Writer.Write((int)popexp.Code);
			Writer.Write(popexp.Operands.Count);
			foreach(_IExpression exp in popexp.Operands)
			{
				exp.Accept(this);
			}
		}

		public void visit(_IPragmaIfStatement pifst)
		{
			Writer.Write(69u);
			pifst.Condition.Accept(this);
			pifst.IfThen.Accept(this);
			Writer.Write(pifst.ElseIf.Count);
			foreach(_IPragmaElseIf elseif in pifst.ElseIf)
			{
				elseif.Condition.Accept(this);
				elseif.Controlled.Accept(this);
			}
			if (pifst.IfElse != null)
			{
				pifst.IfElse.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}

		}

		public void visit(_IDefineStatement defstate)
		{
			Writer.Write(56u);
			Writer.Write(defstate.Define);
			Writer.Write(defstate.Ident);
			Writer.Write(defstate.Value);
		}

		public void visit(_IHasCompatibleTypeExpression hastype)
		{
			Writer.Write(70u);
			Writer.Write(hastype.ReferencedType.ToString());
			hastype.Variable.Accept(this);
		}

		public void visit(_IHasTypeExpression hastype)
		{
			// A compatible-type node is sent to its own overload so that it gets tag 70 instead of
			// 71. Without this check both kinds would produce identical bytes.
			if (hastype is _IHasCompatibleTypeExpression)
				visit((_IHasCompatibleTypeExpression)hastype);
			else
			{
				Writer.Write(71u);
				Writer.Write(hastype.ReferencedType.ToString());
				hastype.Variable.Accept(this);
			}
		}

		public void visit(_IIsEnumTypeExpression isenumtype)
		{
			Writer.Write(72u);
			Writer.Write(isenumtype.ReferencedType.ToString());
		}

		public void visit(_IHasAttributeExpression hasattribute)
		{
			Writer.Write(73u);
			Writer.Write(hasattribute.Attribute);
			hasattribute.ItemReference.Accept(this);
		}

		public void visit(_IHasValueExpression hasvalue)
		{
            Writer.Write(51u);
			Writer.Write(hasvalue.Define);
			Writer.Write(hasvalue.DefineValue);
		}

		public void visit(_IHasConstantValueExpression hasvalue)
		{
			Writer.Write(52u);
			Writer.Write((int)hasvalue._OpComparison);
			hasvalue._Constant.Accept(this);
			hasvalue._ConstantValue.Accept(this);
		}

		public void visit(_IPragmaAssertion assertion)
		{
			Writer.Write(54u);
			Writer.Write(assertion.ErrorOutput);
			assertion.Condition.Accept(this);
		}

		public void visit(_ICastExpression castexp)
		{
			Writer.Write(31u);
			// The explicit type is written as text, or as an empty string when none was given. The
			// base expression follows, then the typed expression or 0.
			if (castexp.ExplicitelySpecifiedType == null)
			{
				Writer.Write(string.Empty);
			}
			else
			{
				Writer.Write(castexp.ExplicitelySpecifiedType.ToString());
			}
			castexp.BaseExpression.Accept(this);
			if (castexp.ExpWithType == null)
			{
				Writer.Write(0);
			}
			else
			{
				castexp.ExpWithType.Accept(this);
			}
		}

		public void visit(_INewExpression newexp)
		{
			Writer.Write(30u);
			// The type text is written unconditionally, so _TypeToCast must not be null.
			Writer.Write(newexp._TypeToCast.ToString());
			if (newexp._Count != null)
			{
				newexp._Count.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
			// A null init list and an empty one both write 0 and cannot be told apart. Each entry
			// is cast to an assignment, so an entry of any other kind throws an
			// InvalidCastException.
			if(newexp._FBInitParams != null)
			{
				Writer.Write(newexp._FBInitParams.Count);
				foreach (var init in newexp._FBInitParams)
					((_IAssignmentExpression)init).Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
		}

		public void visit(_ITypeExpression typeexp)
		{
			Writer.Write(39u);
			Writer.Write(typeexp.ExpressionType.ToString());
		}

		public void visit(_INamespaceAccessExpression namespaceaccess)
		{
			Writer.Write(26u);
			namespaceaccess._Access.Accept(this);
			namespaceaccess._Namespace.Accept(this);
		}

		public void visit(_IRuntimeVersionExpression runtimeversionexp)
		{
			Writer.Write(74u);
			Writer.Write(runtimeversionexp.VersionToTest.ToString());
			Writer.Write((int)runtimeversionexp.OpComparison);
		}

		public void visit(_ICurrentTaskExpression currentTask)
		{
			Writer.Write(48u);
			currentTask._Base.Accept(this);
		}

		public void visit(_IPoolScopeExpression poolscope)
		{
			Writer.Write(47u);
			poolscope._Base.Accept(this);
		}

		public void visit(_ITryCatchStatement trycatchstatement)
		{
			Writer.Write(16u);
			// The try body is always written. Catch, exception and finally each follow as a
			// subtree or a 0 placeholder, in that order.
			trycatchstatement._Try.Accept(this);
			if (trycatchstatement._Catch != null)
			{
				trycatchstatement._Catch.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
			if (trycatchstatement._Exception != null)
			{
				trycatchstatement._Exception.Accept(this);
			}
			else
			{
				Writer.Write(0);
			}
            if (trycatchstatement._Finally != null)
            {
                trycatchstatement._Finally.Accept(this);
            }
            else
            {
                Writer.Write(0);
            }
		}

		//######################Properties##################

		public BinaryWriter Writer
		{
			// The setter allows the writer to be replaced, and any visits after that write to the
			// new writer.
			get;
			set;
		}
	}
} //end of root namespace
