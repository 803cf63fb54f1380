/*
 * Walks a tree of statements and expressions in post-order. Each visit method calls Accept(this)
 * on the node's children, which brings the walk back into this class through double dispatch. Only
 * after the children are done does it hand the node itself to the SubNodeCounter given to the
 * constructor. The counter therefore receives nodes leaves-first, while this class decides which
 * children are reached at all. Subclasses must supply the sequence-statement visit and may
 * override any other visit to prune or extend the walk. Two node kinds reach the counter only if
 * it implements an extra interface, and try-catch statements reach it before their children.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.CloneDetection
{

  /// <summary>Provides default expression expansions that do not observe Visited flags. </summary>
  internal abstract class StandardTraverser : StandardTraverserNotVisited, IExprementVisitor2, IExprementVisitor, IExprementVisitor3590, IExprementVisitor351500, IExprementVisitor351400, IExprementVisitor351300
  {

    /// <summary>
    /// Receives each node after its children have been walked. It is set by the constructor and is
    /// protected, so subclasses can call it directly too.
    /// </summary>
    protected SubNodeCounter _subnodecounter;

    /// <summary>
    /// Left abstract, so any sequence reached from a loop body or branch comes back here, and the
    /// subclass decides whether and how its statements reach the counter.
    /// </summary>
    public abstract void visit(_ISequenceStatement seq);

    /// <summary>
    /// The counter must not be null: every visit method except the namespace-access and
    /// runtime-version ones dereferences it without a check.
    /// </summary>
    public StandardTraverser(SubNodeCounter expCalledForAll)
    {   
      _subnodecounter = expCalledForAll;
    }

    #region Save Expression Visits

    /// <summary>
    /// Address and variable expressions are leaves here: nothing beneath them is walked, so
    /// reaching their inner parts needs an override.
    /// </summary>
    public virtual void visit(_IAddressExpression address) { _subnodecounter.visit(address); }

    public virtual void visit(_IVariableExpression variable) { _subnodecounter.visit(variable); }

    #endregion

    #region Statement Visits

    /// <summary>
    /// The condition is walked before the body, so the counter sees every node of the condition
    /// before any node of the body, and the loop node last.
    /// </summary>
    public virtual void visit(_IWhileStatement whilst)
    {
      whilst._Condition.Accept(this);
      whilst._Controlled.Accept(this);
      _subnodecounter.visit(whilst);
    }

    public virtual void visit(_IRepeatStatement repeat)
    {
      repeat._Condition.Accept(this);
      repeat._Controlled.Accept(this);
      _subnodecounter.visit(repeat);
    }

    /// <summary>
    /// Start and upper bound are walked before the step and the body; the loop node reaches the
    /// counter only after all of them.
    /// </summary>
    public virtual void visit(_IForStatement forloop)
    {
      forloop._CounterStart.Accept(this);
      forloop._UpperBound.Accept(this);
      if (forloop.By != null)
      {
        forloop._By.Accept(this);
      }
      forloop._Controlled.Accept(this);
      _subnodecounter.visit(forloop);
    }

    /// <summary>
    /// Each else-if is walked as condition then body, in list order. The else-if entries themselves
    /// are never passed on, only their parts, and the whole if statement comes last.
    /// </summary>
    public virtual void visit(_IIfStatement ifst)
    {
      ifst._Condition.Accept(this);
      ifst._IfThen.Accept(this);
      foreach (_IElseIf c in ifst._ElseIf)
      {
        c._Condition.Accept(this);
        c._Controlled.Accept(this);
      }
      if (ifst._IfElse != null) { ifst._IfElse.Accept(this); }
      _subnodecounter.visit(ifst);
    }
    public virtual void visit(_IExpressionStatement expstat) { expstat._Expr.Accept(this); _subnodecounter.visit(expstat); }

    /// <summary>
    /// For a := b + 1, the counter receives a, b, 1, the operator node and then the assignment. If
    /// it is wrapped in an expression statement, that statement follows last.
    /// </summary>
    public virtual void visit(_IAssignmentExpression assign)
    {
      assign._LValue.Accept(this);
      assign._RValue.Accept(this);
      _subnodecounter.visit(assign);
    }

    /// <summary>
    /// Order is callee, optional condition, then the four argument lists in fixed order. Null
    /// entries inside any list are skipped, but each list itself is dereferenced without a check.
    /// </summary>
    public virtual void visit(_ICallExpression call)
    {
      call._Callee.Accept(this);
      if (call._Condition != null) { call._Condition.Accept(this); }
      foreach (_IExpression param in call.ParamExpressions)
        if (param != null) { param.Accept(this); }
      foreach (_IExpression outParam in call.OutputExpressions)
        if (outParam != null) { outParam.Accept(this); }
      foreach (_IExpression input in call.Inputs)
        if (input != null) { input.Accept(this); }
      foreach (_IExpression output in call.Outputs)
        if (output != null) { output.Accept(this); }
      _subnodecounter.visit(call);
    }

    public virtual void visit(_IOperatorExpression op)
    {
      // Operands are walked in list order, with no null check on individual operands.
      foreach (_IExpression operand in op._OperandsList) { operand.Accept(this); }
      _subnodecounter.visit(op);
    }

    public virtual void visit(_ICastExpression cast) { cast.BaseExpression.Accept(this); _subnodecounter.visit(cast); }

    public virtual void visit(_INewExpression newexp)
    {
      // _Count is accepted without a null check. _FBInitParams may be null and is then skipped;
      // otherwise each assignment is walked like any other assignment.
      newexp._Count.Accept(this);
      if (newexp._FBInitParams != null)
        foreach (_IAssignmentExpression a in newexp._FBInitParams)
        {
          a.Accept(this);
        }
      _subnodecounter.visit(newexp);
    }
    public virtual void visit(_ITypeExpression typeexp) { _subnodecounter.visit(typeexp); }

    public virtual void visit(_IConversionExpression conv)
    {
      conv._Exp.Accept(this);
      _subnodecounter.visit(conv);
    }

    public virtual void visit(_IIndexAccessExpression indexaccess)
    {
      // Index expressions are walked before the base _Var, the reverse of source order: for a[i,
      // j], the counter sees i, j, a and then the access node.
      for (int i = 0; i < indexaccess.NumAccesses; ++i)
      {
        indexaccess.GetAccess(i).Accept(this);
      }
      indexaccess._Var.Accept(this);
      _subnodecounter.visit(indexaccess);
    }

    public virtual void visit(_ILiteralExpression literal) { _subnodecounter.visit(literal); }

    /// <summary>
    /// Component access is treated as a leaf, so neither side of the access is walked.
    /// </summary>
    public virtual void visit(_ICompoAccessExpression compo) { _subnodecounter.visit(compo); }

    public virtual void visit(_IDeRefAccessExpression deref) { deref._Base.Accept(this); _subnodecounter.visit(deref); }

    public virtual void visit(_IGlobalScopeExpression globexp) { globexp._Base.Accept(this); _subnodecounter.visit(globexp); }

    public virtual void visit(_ISystemScopeExpression systemscope) { systemscope._Base.Accept(this); _subnodecounter.visit(systemscope); }
    public virtual void visit(_IPoolScopeExpression poolscope) { poolscope._Base.Accept(this); _subnodecounter.visit(poolscope); }

    /// <summary>
    /// Both parts are always walked, but the node itself reaches the counter only if the counter
    /// also implements IExprementVisitorNoTraversion351500. Otherwise it is dropped silently while
    /// its children are still passed on.
    /// </summary>
    public virtual void visit(_INamespaceAccessExpression namespaceaccess)
    {
      namespaceaccess._Namespace.Accept(this);
      namespaceaccess._Access.Accept(this);
      (_subnodecounter as IExprementVisitorNoTraversion351500)?.visit(namespaceaccess);
    }

    public virtual void visit(_ICurrentTaskExpression curTaskExp) { curTaskExp._Base.Accept(this); _subnodecounter.visit(curTaskExp); }

    public virtual void visit(_ICaseRangeExpression caserange)
    {
      caserange._Low.Accept(this);
      caserange._High.Accept(this);
      _subnodecounter.visit(caserange);
    }

    public virtual void visit(_ICaseLabelStatement caselabel)
    {
      foreach (_IExpression c in caselabel._cases) { c.Accept(this); }
      _subnodecounter.visit(caselabel);
    }
    public virtual void visit(_ICaseStatement casest)// like for{{if}{elseif}{elseif}{else} }
    {
      casest._Switch.Accept(this);
      // Each case contributes its label and then its body; the case entries, like else-ifs, are
      // not passed on themselves.
      foreach (_ICase c in casest._Cases)
      {
        c._Label.Accept(this);
        c._Controlled.Accept(this);
      }
      if (casest._Else != null) { casest._Else.Accept(this); }
      _subnodecounter.visit(casest);
    }

    public virtual void visit(_IExitStatement exit) { _subnodecounter.visit(exit); }

    public virtual void visit(_IContinueStatement cont) { _subnodecounter.visit(cont); }

    public virtual void visit(_IThisExpression thisexp) { _subnodecounter.visit(thisexp); }

    public virtual void visit(_IBaseExpression baseexp) { _subnodecounter.visit(baseexp); }

    public virtual void visit(_IEmptyStatement empty) { _subnodecounter.visit(empty); }

    /// <summary>
    /// Only the optional condition is walked before the return node; nothing else under the node is
    /// visited here.
    /// </summary>
    public virtual void visit(_IReturnStatement returnst)
    {
      if (returnst._Condition != null) { returnst._Condition.Accept(this); }
      _subnodecounter.visit(returnst);
    }

    /// <summary>
    /// Handled like return: the condition is walked only when present, then the jump node is passed
    /// on.
    /// </summary>
    public virtual void visit(_IJumpStatement gotost)
    {
      if (gotost._Condition != null) { gotost._Condition.Accept(this); }
      _subnodecounter.visit(gotost);
    }

    public virtual void visit(_ILabelStatement label) { _subnodecounter.visit(label); }

    public virtual void visit(_ICommentStatement comment) { _subnodecounter.visit(comment); }

    public virtual void visit(_IPragmaStatement pragma) { _subnodecounter.visit(pragma); }

    public virtual void visit(_IErrorExpression errorexp) { _subnodecounter.visit(errorexp); }

    public virtual void visit(_IErrorStatement errorst) { _subnodecounter.visit(errorst); }

    public virtual void visit(_INullExpression errorexp) { _subnodecounter.visit(errorexp); }

    /// <summary>
    /// Names are walked first, then the optional initial value, then the optional input
    /// assignments, and the declaration node last.
    /// </summary>
    public virtual void visit(_IVariableDeclarationStatement vds)
    {
      foreach (_IExpression name in vds.NameList) { name.Accept(this); }
      if (vds.Initial != null) { vds.Initial.Accept(this); }
      if (vds.InputAssigns != null) { foreach (_IAssignmentExpression ae in vds.InputAssigns) { ae.Accept(this); } }
      _subnodecounter.visit(vds);
    }

    public virtual void visit(_IVariableDeclarationListStatement vdls)
    {
      vdls.VariableDeclaration.Accept(this);
      _subnodecounter.visit(vdls);
    }

    /// <summary>
    /// Declarations must be non-null; the Implements and Extends lists are optional and are walked
    /// in that order when present.
    /// </summary>
    public virtual void visit(_IPOUDeclarationStatement pds)
    {
      pds.Declarations.Accept(this);
      if (pds.Implements != null)
        foreach (_IExpression e in pds.Implements) { e.Accept(this); }
      if (pds.Extends != null)
        foreach (_IExpression e in pds.Extends) { e.Accept(this); }
      _subnodecounter.visit(pds);
    }

    public virtual void visit(_ITypeDeclarationStatement tds)
    {
      // Declarations are required here too, while the initial value and Extends are single
      // optional nodes rather than lists.
      tds.Declarations.Accept(this);
      if (tds.Initial != null) { tds.Initial.Accept(this); }
      if (tds.Extends != null) { tds.Extends.Accept(this); }
      _subnodecounter.visit(tds);
    }

    public virtual void visit(_IEnumDeclarationStatement eds)
    {
      if (eds._Value != null) { eds._Value.Accept(this); }
      _subnodecounter.visit(eds);
    }

    public virtual void visit(_IEnumDeclarationListStatement eds)
    {
      // Each enum entry goes through its own visit, which walks only its optional _Value before
      // passing the entry on.
      foreach (_IEnumDeclarationStatement enm in eds.Enums) { enm.Accept(this); }
      _subnodecounter.visit(eds);
    }


    public virtual void visit(_IMultipleIndexInitialization errorst)
    {
      // The repeated value is walked before the repeat count.
      errorst._Value.Accept(this);
      errorst._Number.Accept(this);
      _subnodecounter.visit(errorst);
    }

    public virtual void visit(_IArrayInitialization errorexp)
    {
      foreach (_IExpression init in errorexp._InitValues) { init.Accept(this); }
      _subnodecounter.visit(errorexp);
    }

    public virtual void visit(_IStructureInitialization errorst)
    {
      foreach (_IAssignmentExpression cmpinit in errorst._CompoInits) { cmpinit.Accept(this); }
      _subnodecounter.visit(errorst);
    }

    public virtual void visit(_IDefineReference defref) { _subnodecounter.visit(defref); }

    /// <summary>
    /// Reference nodes walk only their optional InstancePath before being passed on. Task, resource
    /// and define references have no children walked.
    /// </summary>
    public virtual void visit(_IVariableReference varref)
    {
      if (varref.InstancePath != null) { varref.InstancePath.Accept(this); }
      _subnodecounter.visit(varref);
    }

    public virtual void visit(_ITypeReference typeref)
    {
      if (typeref.InstancePath != null) { typeref.InstancePath.Accept(this); }
      _subnodecounter.visit(typeref);
    }

    public virtual void visit(_IPouReference pouref)
    {
      if (pouref.InstancePath != null) { pouref.InstancePath.Accept(this); }
      _subnodecounter.visit(pouref);
    }

    public virtual void visit(_ITaskReference taskref) { _subnodecounter.visit(taskref); }

    public virtual void visit(_IResourceReference resref) { _subnodecounter.visit(resref); }

    public virtual void visit(_IDefinedExpression defexp)
    {
      defexp.ItemReference.Accept(this);
      _subnodecounter.visit(defexp);
    }

    public virtual void visit(_IPragmaOperatorExpression popexp)
    {
      foreach (_IExpression oper in popexp.Operands) { oper.Accept(this); }
      _subnodecounter.visit(popexp);
    }

    /// <summary>
    /// Mirrors the if-statement walk but reads the public properties. IfElse is the only optional
    /// part; the condition, IfThen and the ElseIf list are used unchecked.
    /// </summary>
    public virtual void visit(_IPragmaIfStatement pifst)
    {
      pifst.Condition.Accept(this);
      pifst.IfThen.Accept(this);
      foreach (_IPragmaElseIf elif in pifst.ElseIf)
      {
        elif.Condition.Accept(this);
        elif.Controlled.Accept(this);
      }
      if (pifst.IfElse != null) { pifst.IfElse.Accept(this); }
      _subnodecounter.visit(pifst);
    }

    public virtual void visit(_IBreakPointStatement bpstate) { _subnodecounter.visit(bpstate); }

    public virtual void visit(_IDefineStatement defstate) { _subnodecounter.visit(defstate); }

    public virtual void visit(_IHasTypeExpression hastype)
    {
      hastype.Variable.Accept(this);
      _subnodecounter.visit(hastype);
    }

    public virtual void visit(_IIsEnumTypeExpression isenumtype) { _subnodecounter.visit(isenumtype); }

    public virtual void visit(_IHasAttributeExpression hasattribute)
    {
      hasattribute.ItemReference.Accept(this);
      _subnodecounter.visit(hasattribute);
    }

    public virtual void visit(_IHasValueExpression hasvalue) { _subnodecounter.visit(hasvalue); }

    public virtual void visit(_IHasConstantValueExpression hasvalue) { _subnodecounter.visit(hasvalue); }

    public virtual void visit(_IPragmaAssertion assertion)
    {
      assertion.Condition.Accept(this);
      _subnodecounter.visit(assertion);
    }

    public virtual void visit(_ICompilerVersionExpression compversion) { _subnodecounter.visit(compversion); }
    /// <summary>
    /// Has no children to walk, and like namespace access it reaches the counter only if the
    /// counter implements IExprementVisitorNoTraversion351400.
    /// </summary>
    public virtual void visit(_IRuntimeVersionExpression runExp)
    {
      (_subnodecounter as IExprementVisitorNoTraversion351400)?.visit(runExp);
    }
    #endregion
    /// <summary>
    /// Not virtual, so subclasses cannot change it. The node reaches the counter before
    /// DefaultTraverse(this) is called, so unlike every other node here it is passed on ahead of
    /// whatever that traversal reaches.
    /// </summary>
    public void visit(_ITryCatchStatement trycatchstatement)
    {
      _subnodecounter.visit(trycatchstatement);
      trycatchstatement.DefaultTraverse(this);
    }
  }
}
