/*
 * Builds the comment text for a variable expression, such as an array element or a structure
 * member path, by matching each segment of the expression against a tree of comment objects built
 * from the variable's type. GetVariableComment sends array-typed variables to
 * GetArrayVariableComment and user-defined types to GetStructruedVariableComment. Both trim the
 * expression down to the variable, split it into a queue of segments, create the root comment
 * object and pass it to BuildChildrenComment. That method alternates between
 * BuildArrayChildrenComment and BuildStructuredChildrenComment; each consumes queue entries,
 * appends one piece of text to a shared StringBuilder and recurses on the matched child until the
 * queue is empty. When the expression ends at a node that has children, the ref dictionary
 * currentChildComments is replaced by that node's child comments, and blank entries are filled
 * from precompile identifier lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
  /// <summary>
  /// Implements ICommentService. Two replaceable collaborators are reached through lazily
  /// initialised properties: the service used to create comment objects (itself by default) and the
  /// comment utility.
  /// </summary>
  [TypeGuid("{056BC2CC-B3E2-4399-8D65-E3C125631013}")]
  internal class CommentService : ICommentService
  {
    /// <summary>
    /// Backing field for IECCommentService; stays null until first read or until a replacement is
    /// assigned.
    /// </summary>
    ICommentService _commentService;
    /// <summary>
    /// Service used by the Get...Comment methods to create comment objects. Its getter falls back
    /// to this instance on first use, so an assigned implementation only changes how comment
    /// objects are created. Assigning null makes the next read return this instance again.
    /// </summary>
    internal ICommentService IECCommentService
    {
      get
      {
        if (_commentService == null)
        {
          _commentService = this;
        }
        return _commentService;
      }
      set
      {
        _commentService = value;
      }
    }

    IIECCommentUtility _utility;
    /// <summary>
    /// Helper used for member and array comment lookup, keyword restoring and array bounds. A new
    /// IECCommentUtility is created on first read when none was assigned.
    /// </summary>
    internal IIECCommentUtility Utility
    {
      get
      {
        if (_utility == null)
        {
          _utility = new IECCommentUtility();
        }
        return _utility;
      }
      set
      {
        _utility = value;
      }
    }

    /// <summary>
    /// 建立某Structure的註解實體
    /// </summary>
    /// <param name="type">指定欲建立實體之Structure Type</param>
    /// <returns>結構化的註解實體</returns>
    public IIECComment CreateIECComment(IType type, string comment, string childComment)
    {
      // Convenience overload for a root comment with no parent.
      return CreateIECComment(null, type, comment, childComment);    
    }


    /// <summary>
    /// 建立結構化的註解實體
    /// </summary>
    /// <param name="parent">指定的父註解</param>
    /// <param name="type">指定欲建立實體之Structure Type</param>
    /// <param name="comment">註解內容</param>
    /// <param name="childComment">子註解內容</param>
    /// <returns>結構化的註解實體</returns>
    public IIECComment CreateIECComment(IIECComment parent, IType type, string comment, string childComment)
    {
      IIECComment commentItem;
      // Chooses the comment class by type: arrays get an IECArrayComment, user-defined types an
      // IECStructuredComment, and any other type a plain IECComment. The array and structured
      // variants are the ones the builder methods below cast to IIECArrayComment,
      // IIECStructuredComment or IHasChildComment.
      if (type is IArrayType)
      {
        commentItem = new IECArrayComment(parent, type as IArrayType, comment, childComment);
      }
      else if (type is IUserdefType)
      {
        commentItem = new IECStructuredComment(parent, type as IUserdefType, comment, childComment);
      }
      else
      {
        commentItem = new IECComment(parent, type, comment, childComment);
      }
      return commentItem;
    }

    /// <summary>
    /// 取得變數的完整註解內容，以及實體的IEC註解
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="variable">主簽名的變數物件</param>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>    
    /// <returns>變數的完整註解內容</returns>
    public string GetVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, IVariable variable,
      string expression, Guid editorGuid)
    {
      // A null variable yields an empty string instead of an exception.
      if (variable == null)
      {
        return string.Empty;
      }

      // Scratch dictionary for the ref overload; the child comments it collects are discarded by
      // this overload.
      Dictionary<string, string> currentChildComments = new Dictionary<string, string>();
      return GetVariableComment(projectHandle, preCompileContext, signature, variable.Name, variable.Type, variable.Comment,
        expression, editorGuid, ref currentChildComments);
    }

    /// <summary>
    /// 取得變數的完整註解內容，以及實體的IEC註解
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="name">主簽名的變數名稱</param>
    /// <param name="type">主簽名的變數Type</param>
    /// <param name="comment">主簽名變數的註解</param>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    /// <returns>變數的完整註解內容</returns>
    public string GetVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, string name, IType type, string comment, 
      string expression, Guid editorGuid, ref Dictionary<string, string> currentChildComments)
    {
      try
      {
        // A blank expression means nothing is selected in the view, so no comment is built.
        if (string.IsNullOrWhiteSpace(expression))
        {
          return string.Empty;
        }
        // Only array and user-defined types are expanded here; any other type falls through to the
        // empty string at the end of the method.
        if (type is IArrayType)
        {
          return GetArrayVariableComment(projectHandle, preCompileContext, signature, name, type, comment, expression, editorGuid, ref currentChildComments);
        }
        if (type is IUserdefType)
        {
          return GetStructruedVariableComment(projectHandle, preCompileContext, signature, name, type, comment, expression, editorGuid, ref currentChildComments);
        }
      }
      catch (Exception e)
      {
        // On any failure the error is logged and the variable's own comment is returned as given,
        // untrimmed, so the caller still has text to show.
        APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
        return comment;
      }
      // Reached for scalar types: their own comment is not returned by this method.
      return string.Empty;
    }

    /// <summary>
    /// 取得變數的完整註解內容，若此變數為結構變數
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="variable">主簽名的變數物件</param>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    /// <returns>變數的完整註解內容</returns>
    internal string GetStructruedVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, IVariable variable, string expression,
      Guid editorGuid, ref Dictionary<string, string> currentChildComments)
    {
      return GetStructruedVariableComment(projectHandle, preCompileContext, signature, variable.Name, variable.Type, variable.Comment, expression, editorGuid, ref currentChildComments);
    }

    /// <summary>
    /// 取得變數的完整註解內容，若此變數為結構變數
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="name">主簽名的變數名稱</param>
    /// <param name="type">主簽名的變數Type</param>
    /// <param name="comment">主簽名變數的註解</param>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    /// <returns>變數的完整註解內容</returns>
    internal string GetStructruedVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, string name, IType type, string comment, string expression,
      Guid editorGuid, ref Dictionary<string, string> currentChildComments)
    {
      // A null comment is treated as empty so it can be trimmed and tested safely; a non-blank
      // comment starts the output text.
      string initialCommentContent = (comment == null) ? string.Empty : comment.Trim();
      // Member comment text for this variable from the utility. It is passed as the child comment
      // content when the root comment object is created.
      string childComment = Utility.GetMemberComment(projectHandle, signature, name);
      StringBuilder sb = new StringBuilder();
      if (!string.IsNullOrWhiteSpace(initialCommentContent))
      {
        sb.Append(initialCommentContent);
      }

      // Created through IECCommentService rather than directly, so an assigned replacement service
      // decides which comment object is used.
      IIECComment commentItem = this.IECCommentService.CreateIECComment(type, initialCommentContent, childComment);
      string realExpression = GetRealExpression(expression, name);
      // Everything after the first dot becomes the queue; for "s.a.b" the queue is ["a", "b"], and
      // for "s" alone it is empty.
      Queue<string> expressionQueue = GetStructuredVariableExpressionQueue(realExpression);

      string parentExpression = name;
      // The expression names the whole structure variable, so no member text is appended. Instead
      // the root's child comments are built, handed back through currentChildComments, and blank
      // entries are filled by identifier lookups under the variable name.
      if (expressionQueue.Count <= 0)
      {
        IHasChildComment commentParent = commentItem as IHasChildComment;
        if (commentParent != null)
        {
          BuildChildComment(preCompileContext, signature, commentItem);
          currentChildComments = commentParent.GetChildren();
          GetStructuredChildrenComment(parentExpression, preCompileContext, signature, ref currentChildComments);
        }
      }
      // Returns immediately when the queue is empty; otherwise it walks the members and appends
      // their comments to sb.
      BuildChildrenComment(preCompileContext, signature, expressionQueue, commentItem, sb, editorGuid, parentExpression, ref currentChildComments);

      return sb.ToString();
    }

    /// <summary>
    /// 取得變數的完整註解內容，若此變數為陣列變數
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="variable">主簽名的變數物件</param>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    /// <returns>變數的完整註解內容</returns>
    internal string GetArrayVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, IVariable variable,
      string expression, Guid editorGuid, ref Dictionary<string, string> currentChildComments)
    {
      return GetArrayVariableComment(projectHandle, preCompileContext, signature, variable.Name, variable.Type, variable.Comment, expression, editorGuid, ref currentChildComments);
    }

    /// <summary>
    /// 取得變數的完整註解內容，若此變數為陣列變數
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="name">主簽名的變數名稱</param>
    /// <param name="type">主簽名的變數Type</param>
    /// <param name="comment">主簽名變數的註解</param>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    /// <returns>變數的完整註解內容</returns>
    internal string GetArrayVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, string name, IType type, string comment, string expression,
      Guid editorGuid, ref Dictionary<string, string> currentChildComments)
    {
      // A non-array type produces an empty string rather than an error.
      IArrayType arrayType = type as IArrayType;
      if (arrayType == null)
      {
        return string.Empty;
      }      

      string initialCommentContent = (comment == null) ? string.Empty : comment.Trim();
      string arrayComment;
      // The utility fills both the array's comment and the child comment dictionary. The out
      // argument replaces whatever dictionary the caller passed in.
      Utility.GetArrayMemberComment(projectHandle, signature, name, type, expression, out arrayComment, out currentChildComments);

      StringBuilder sb = new StringBuilder();
      IType arrayType2 = arrayType.Base;
      // Element type is neither an array nor a structure, so nothing below this level can be
      // expanded. The text becomes "variableComment:arrayComment" when both exist, otherwise
      // whichever one exists, and the method returns here.
      if ((arrayType2 is IArrayType || arrayType2 is IUserdefType) == false)
      {
        if (!String.IsNullOrEmpty(initialCommentContent) && !String.IsNullOrEmpty(arrayComment))
        {
          // RestoreKeywords is applied to the array comment before display; the variable's own
          // comment is used as trimmed.
          sb.Append(initialCommentContent + ":" + Utility.RestoreKeywords(arrayComment));
        }
        else if (!String.IsNullOrEmpty(arrayComment))
        {
          sb.Append(Utility.RestoreKeywords(arrayComment) ?? "");
        }
        else
        {
          sb.Append(initialCommentContent ?? "");
        }
        return sb.ToString();
      }

      string subComment1;
      string subComment2;

      // For nested element types the array comment holds a head and nested child text separated by
      // the first '['. For "c1[c2:c3]" the head "c1" is shown, and "c2:c3]" goes on as the child
      // comment content.
      subComment1 = GetFirstLayerArrayMemberComment(arrayComment, out subComment2);
      subComment1 = Utility.RestoreKeywords(subComment1);
      if (string.IsNullOrEmpty(initialCommentContent))
      {
        sb.Append(subComment1);
      }
      else if (!string.IsNullOrWhiteSpace(subComment1))
      {
        sb.Append(initialCommentContent + ":" + subComment1);
      }
      else
      {
        sb.Append(initialCommentContent);
      }

      // The comment object is built for the element type, not for the array itself, so the first
      // level of children lines up with the first segment of the expression.
      IIECComment commentItem = this.IECCommentService.CreateIECComment(arrayType2, subComment1, subComment2);
      string realExpression = GetRealExpression(expression, name);
      // For an element type that is itself an array, the first segment keeps only what follows its
      // first ']'. "arr[1][2].a" gives ["[2]", "a"]. For a structure element type the first
      // segment is dropped: "arr[1].a" gives ["a"].
      Queue<string> expressionQueue = GetExpressionQueue(realExpression, arrayType2);

      string incrementExpression;
      string childExpression;
      // Takes the expression up to and including its first ']', for example "arr[1]" from
      // "arr[1].a". If there is no ']' the result is an empty string; childExpression is not used
      // afterwards.
      incrementExpression = GetCurrentLayerArrayExpression(realExpression, out childExpression);

      // 主變數陣列比較特殊，如果傳入的expression和截取的長度相同的話，表示主變數陣列，
      // 使用GetCurrentLayerArrayExpression方法，會截取出"[ ]"中的值，不符合預期，而改用原來的長度截取，所以特例處理。
      if (string.Equals(realExpression, name, StringComparison.OrdinalIgnoreCase))
      {
        // Only the head of each child comment, the text before its first '[', is kept for the
        // whole-array case; the nested remainder is discarded.
        for (int i = 0; i < currentChildComments.Count; i++)
        {
          KeyValuePair<string, string> item = currentChildComments.ElementAt(i);
          string remnantComment;
          currentChildComments[item.Key] = GetFirstLayerArrayMemberComment(item.Value, out remnantComment);
        }
        // A separate dictionary is passed on so the trimmed child comments gathered above are not
        // replaced by the deeper walk.
        Dictionary<string, string> childComment = new Dictionary<string, string>();
        BuildChildrenComment(preCompileContext, signature, expressionQueue, commentItem, sb, editorGuid, incrementExpression, ref childComment);
      }
      else
      {
        // The expression stops at an array element, so that element's child comments are returned
        // to the caller, completed by identifier lookups under incrementExpression.
        if (expressionQueue.Count <= 0)
        {
          IHasChildComment commentParent = commentItem as IHasChildComment;
          if (commentParent != null)
          {
            BuildChildComment(preCompileContext, signature, commentItem);
            currentChildComments = commentParent.GetChildren();
            GetStructuredChildrenComment(incrementExpression, preCompileContext, signature, ref currentChildComments);
          }
        }
        BuildChildrenComment(preCompileContext, signature, expressionQueue, commentItem, sb, editorGuid, incrementExpression, ref currentChildComments);
      }

      return sb.ToString();
    }

    /// <summary>
    /// 取得要顯示的變數字串，e.g。變數+變數內容
    /// </summary>
    /// <param name="expression">View中呈現的變數字串</param>
    /// <param name="variableName">變數名稱</param>
    /// <returns>要顯示的變數字串，e.g。變數+變數內容</returns>
    private string GetRealExpression(string expression, string variableName)
    {
      // Spaces are removed first, so "PLC_PRG . arr [1]" and "PLC_PRG.arr[1]" produce the same
      // result.
      expression = expression.Replace(" ", "");
      // Leading segments are skipped until one starts with the variable name, compared
      // case-insensitively. After that, every later segment is kept. "PLC_PRG.arr[1].x" with name
      // "arr" gives "arr[1].x". If no segment matches, the result is empty.
      string[] stringArray = expression.Split('.');
      StringBuilder sb = new StringBuilder();
      foreach (string item in stringArray)
      {
        if (sb.Length > 0)
        {
          sb.Append("." + item);            
        }
        else
        {
          if (item.StartsWith(variableName, StringComparison.OrdinalIgnoreCase))
          {
            sb.Append(item);            
          }
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// 取得變數+變數內容字串的Queue
    /// </summary>
    /// <param name="expression">要顯示的變數字串，e.g。變數+變數內容</param>
    /// <param name="memberType">根層變數Type</param>
    /// <returns>變數+變數內容字串的Queue</returns>
    private Queue<string> GetExpressionQueue(string expression, IType memberType)
    {
      // The segments produced here drive the walk below the root comment object, whose type is
      // memberType.
      string[] stringArray = expression.Split('.');
      if (memberType is IArrayType)
      {
        // Strips the variable name and its first index group from the first segment, because the
        // root comment object already stands for that element. "arr[1]" becomes "" and is then
        // skipped as blank.
        int indexOfLastSquareBracket = stringArray[0].IndexOf("]");
        if (indexOfLastSquareBracket != -1 && indexOfLastSquareBracket + 1 <= stringArray[0].Length)
        {
          stringArray[0] = stringArray[0].Substring(indexOfLastSquareBracket + 1);
        }
      }
      Queue<string> expressionQueue = new Queue<string>();
      foreach (var item in stringArray)
      {
        if (!string.IsNullOrWhiteSpace(item))
        {
          expressionQueue.Enqueue(item);
        }
      }
      // For a non-array element type the whole first segment, the variable with its index, is
      // consumed here instead.
      if (!(memberType is IArrayType))
      {
        expressionQueue.Dequeue();
      }
      return expressionQueue;
    }

    /// <summary>
    /// 取得結構變數變數+變數內容字串的Queue
    /// </summary>
    /// <param name="expression">要顯示的變數字串，e.g。變數+變數內容</param>
    /// <returns>變數+變數內容字串的Queue</returns>
    private Queue<string> GetStructuredVariableExpressionQueue(string expression)
    {
      // Unlike GetExpressionQueue, blank segments are kept, and only the first segment, the
      // variable name, is skipped.
      string[] stringArray = expression.Split('.');
      Queue<string> expressionQueue = new Queue<string>();
      for (var i = 0; i < stringArray.Length; i++)
      {
        if (i != 0)
        {
          expressionQueue.Enqueue(stringArray[i]);
        }
      }
      return expressionQueue;
    }

    
    private void BuildChildrenComment(IPreCompileContext preCompileContext, ISignature signature, Queue<string> expressionQueue,
      IIECComment commentItem, StringBuilder stringBuilder, Guid editorGuid,
      string incrementExpression, ref Dictionary<string, string> currentChildComments)
    {
      // End of the recursion: no segments remain, or the previous level found no matching child.
      if (expressionQueue.Count <= 0 || commentItem == null)
      {
        return;
      }
      // Types other than arrays and user-defined types cannot be walked further, so nothing is
      // appended for them.
      if (commentItem.Type is IArrayType)
      {
        BuildArrayChildrenComment(preCompileContext, signature, expressionQueue, commentItem, stringBuilder, editorGuid, incrementExpression, ref currentChildComments);
      }
      else if (commentItem.Type is IUserdefType)
      {
        BuildStructuredChildrenComment(preCompileContext, signature, expressionQueue, commentItem, stringBuilder, editorGuid, incrementExpression, ref currentChildComments);
      }
    }

    /// <summary>
    /// 建立陣列註解內容
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="expressionQueue">表示式的Queue</param>
    /// <param name="commentItem">註解實體</param>
    /// <param name="stringBuilder">字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    private void BuildArrayChildrenComment(IPreCompileContext preCompileContext, ISignature signature, Queue<string> expressionQueue,
      IIECComment commentItem, StringBuilder stringBuilder, Guid editorGuid, string incrementExpression, ref Dictionary<string, string> currentChildComments)
    {
      // Only an array comment object can be indexed; anything else ends this branch without
      // output.
      IArrayType arrayType1 = commentItem.Type as IArrayType;
      if (arrayType1 == null)
      {
        return;
      }
      IIECArrayComment ha = commentItem as IIECArrayComment;
      BuildChildComment(preCompileContext, signature, commentItem);
      
      // The segment holding this level's index group, e.g. "[2]" or "a[2]".
      string currentString = expressionQueue.Dequeue();
      // For arrays of arrays a segment such as "[1][2]" carries several levels. Only "[1]" is used
      // here, and "[2]" is pushed back to the front of the queue for the next level.
      // RebuildExpressionQueue empties the caller's queue object and replaces the local reference
      // with a new queue.
      if (arrayType1.Base is IArrayType)
      {
        string childArrayString;
        currentString = GetCurrentLayerArrayExpression(currentString, out childArrayString);
        RebuildExpressionQueue(childArrayString, ref expressionQueue);
      }
      // The bracket part is added to the running path, so "s.a" becomes "s.a[2]". That path is
      // what the identifier lookup in AppendPasteArrayCmtInDUT resolves.
      int firstBracketsLeftIndex = currentString.IndexOf("[");
      if (firstBracketsLeftIndex != -1)
      {
        incrementExpression += currentString.Substring(firstBracketsLeftIndex);
      }

      // The expression ends on a member segment such as "a[2]" rather than a pure index group, so
      // this array's child comments are handed back through currentChildComments.
      if (expressionQueue.Count <= 0 && currentString[0] != '[')
      {
        IHasChildComment commentParent = commentItem as IHasChildComment;
        if (commentParent != null)
        {
          BuildChildComment(preCompileContext, signature, commentItem);
          currentChildComments = commentParent.GetChildren();
        }
      }

      // Indices come from the last dotted part only, and non-numeric indices are dropped, so
      // "[0,x]" yields {0}.
      int[] arrayIndexs = GetAllArrayIndex(currentString);
      try
      {
        // Maps the indices to the child position. It throws InvalidOperationException when an
        // index is outside its bounds, which the catch blocks below log.
        int commentIndex = ConvertToCommentIndex(arrayType1, arrayIndexs, preCompileContext, signature.ObjectGuid);
        IIECComment commentChilItem = ha.GetChildBy(commentIndex);
        if (commentChilItem == null)
        {
          return;
        }

        // The element's own comment is appended with a ':' separator. If it is blank, a comment
        // declared for this element inside the owning type is looked up instead.
        if (!string.IsNullOrWhiteSpace(commentChilItem.Content))
        {
          AppendArrayCommentStr(stringBuilder, commentChilItem.Content);
        }
        else
        {
          AppendPasteArrayCmtInDUT(preCompileContext, editorGuid, incrementExpression, arrayType1.Base, signature, currentString, stringBuilder);
        }
        // Last segment consumed: the matched element's child comments replace currentChildComments
        // so the caller can show them.
        if (expressionQueue.Count <= 0)
        {
          IHasChildComment commentParent = commentChilItem as IHasChildComment;
          if (commentParent != null)
          {
            BuildChildComment(preCompileContext, signature, commentChilItem);
            currentChildComments = commentParent.GetChildren();
          }
        }
        // Continues with the element's comment object; the recursion returns at once if the queue
        // is empty.
        BuildChildrenComment(preCompileContext, signature, expressionQueue, commentChilItem, stringBuilder, editorGuid, incrementExpression, ref currentChildComments);

      }
      catch (IndexOutOfRangeException e)
      {
        // Lookup failures are only logged; text already appended to stringBuilder is kept, so a
        // partial comment is returned.
        APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
      }
      catch (NullReferenceException e)
      {
        APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
      }
      catch (InvalidOperationException e)
      {
        APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
      }
    }

    /// <summary>
    /// 加上DUT的註解
    /// 由於elementType是Scalar Type，沒有代表需要展開，所以需要檢查此註解是否在DUT內註解過
    /// </summary>
    /// <param name="elementType"></param>
    /// <param name="expression"></param>
    /// <param name="stringBuilder"></param>
    private void AppendPasteArrayCmtInDUT(IPreCompileContext preCompileContext, Guid editorGuid, string incrementExpression, 
      IType elementType, ISignature signature, string expression, StringBuilder stringBuilder)
    {
      // Resolves the running path in the editor context. An empty result makes the [0] access
      // below throw IndexOutOfRangeException, which the calling method catches.
      IIdentifierInfo[] identifierInfos = preCompileContext.GetIdentifierInfo(editorGuid, incrementExpression);
      // Only element types with no sub-elements, such as scalars, are looked up here; expandable
      // element types get their text from deeper levels.
      if (GetSubElements(elementType, preCompileContext, signature.ObjectGuid).Length == 0)
      {
        // Uses the primary project's handle and the signature that owns the resolved identifier,
        // with the current segment as the member expression.
        string cmt = Utility.GetArrayMemberComment(APEnvironment.Engine.Projects.PrimaryProject.Handle, identifierInfos[0].Signature, expression);
        if (!string.IsNullOrWhiteSpace(cmt))
        {
          AppendArrayCommentStr(stringBuilder, cmt);
        }
      }
    }

    /// <summary>
    /// 加上comment和標準字串的間隔
    /// </summary>
    /// <param name="sb">StringBuilder</param>
    /// <param name="comment">新增的字串</param>
    private void AppendArrayCommentStr(StringBuilder sb, string comment)
    {
      // ':' separates pieces only once some text exists, so "cmtA" followed by "cmtB" becomes
      // "cmtA:cmtB".
      if (sb.Length > 0)
      {
        sb.Append(":" + comment);
      }
      else
      {
        sb.Append(comment);
      }
    }

    /// <summary>
    /// 將firstExpression設定自Queue的第一個，再將原來的originalExpQueue串接上
    /// </summary>
    /// <param name="firstExpression"></param>
    /// <param name="originalExpQueue"></param>
    private void RebuildExpressionQueue(string firstExpression, ref Queue<string> originalExpQueue)
    {
      // An empty remainder leaves the queue as it is.
      if (string.IsNullOrEmpty(firstExpression))
      {
        return;
      }
      // Queue has no insert-at-front, so a new queue is built with firstExpression followed by the
      // original items in order.
      Queue<string> temp = new Queue<string>();
      // Insert firstExpression to first element
      temp.Enqueue(firstExpression);
      foreach (var item in originalExpQueue)
      {
        temp.Enqueue(item);
      }
      // The original queue object is emptied, then the ref parameter is pointed at the new one.
      originalExpQueue.Clear();
      originalExpQueue = temp;
    }


    /// <summary>
    /// 用於陣列巢狀結構
    /// 代表第n層註解內容的一部份 (若陣列之base是陣列或結構 如：xxx[1]:cmt[xxxx:xx[elementComment1[childComment1.childComment2.childComment3]], elementComment2])
    /// 
    /// e.g. fullComment = comment1[comment2:comment3]，return "comment1" and out subComment = "comment2:comment3"
    /// </summary>
    /// <param name="fullComment">該層陣列的註解內容</param>
    /// <param name="childrenComment">該層陣列擁有的子註解內容</param>
    /// <returns>該層陣列的註解內容</returns>
    private string GetFirstLayerArrayMemberComment(string fullComment, out string childrenComment)
    {
      // Without a '[' the whole text is the head and the child part is empty.
      string parentComment = fullComment;
      childrenComment = string.Empty;
      int indexOfLeftSquareBracket = fullComment.IndexOf('[');
      // parentComment and childrenComment are nest
      if (indexOfLeftSquareBracket != -1)
      {
        parentComment = fullComment.Substring(0, indexOfLeftSquareBracket);
        if (indexOfLeftSquareBracket + 1 < fullComment.Length)
        {
          // Everything after the first '[' is the child part, including the closing ']'. A '[' in
          // the last position leaves it empty.
          childrenComment = fullComment.Substring(indexOfLeftSquareBracket + 1);
        }
      }
      return parentComment;
    }

    /// <summary>
    /// 找到第一個"]"在原表示式中的位置，固定分割表示式為兩部份
    /// </summary>
    /// <param name="fullExpression"></param>
    /// <param name="childrenExpression"></param>
    /// <returns></returns>
    private string GetCurrentLayerArrayExpression(string fullExpression, out string childrenExpression)
    {
      // Splits at the first ']': "[1][2]" gives "[1]" with "[2]" left over, and "arr[1].a" gives
      // "arr[1]" with ".a". Without a ']' the return value is "" and the whole text is left over.
      childrenExpression = fullExpression;
      int indexOfRightSquareBracket = childrenExpression.IndexOf("]");
      if (indexOfRightSquareBracket != -1)
      {
        childrenExpression = childrenExpression.Substring(indexOfRightSquareBracket + 1);
      }
      // The head is derived from the length of the remainder, so the two parts always rebuild the
      // input exactly.
      return fullExpression.Substring(0, fullExpression.Length - childrenExpression.Length);
    }

    /// <summary>
    /// 建立結構化註解內容
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="expressionQueue">表示式的Queue</param>
    /// <param name="commentItem">註解物件</param>
    /// <param name="stringBuilder">字串</param>
    /// <param name="editorGuid">啟動IEC註解的Editor Guid，若非在ST啟動，則為Guid.Empty</param>
    private void BuildStructuredChildrenComment(IPreCompileContext preCompileContext, ISignature signature, Queue<string> expressionQueue,
      IIECComment commentItem, StringBuilder stringBuilder, Guid editorGuid, string incrementExpression, ref Dictionary<string, string> currentChildComments)
    {
      // The cast gives null for a non-structured comment object, and the GetChildBy call below
      // then throws NullReferenceException.
      IIECStructuredComment commentParent = commentItem as IIECStructuredComment;
      BuildChildComment(preCompileContext, signature, commentItem);

      // Peek, not Dequeue: a segment such as "a[2]" must stay queued so the next, array, level can
      // consume its index group.
      string currentString = expressionQueue.Peek();
      int firstSquareBracketsIndex = currentString.IndexOf('[');
      if (firstSquareBracketsIndex != -1)
      {
        // Only the member name before the bracket is used to find the structure member; "a[2]"
        // becomes "a".
        currentString = currentString.Substring(0, firstSquareBracketsIndex);
      }
      else
      {
        // A plain member segment is fully handled at this level.
        expressionQueue.Dequeue();
      }
      //incrementExpression加上父StructuredType的expression
      incrementExpression = incrementExpression + "." + currentString;

      //若簽名為Program，需要一路從程式名稱往下append
      string lookupExpression = incrementExpression;
      if (signature.POUType == Operator.OO_Program)
      {
        // Program variables are addressed by the program name, so it is prefixed before the
        // identifier lookup. The prefix is kept out of incrementExpression passed to deeper levels.
        lookupExpression = signature.OrgName + "." + incrementExpression;
      }

      // GetChildBy here takes the member name; the child may be null, and the null checks below
      // allow for that.
      IIECComment commentChildItem = commentParent.GetChildBy(currentString);
      // Structure member comments are joined with two spaces, unlike the ':' used between array
      // pieces.
      if (!string.IsNullOrWhiteSpace(commentChildItem?.Content))
      {
        if (stringBuilder.Length > 0)
        {
          stringBuilder.Append("  " + commentChildItem.Content);
        }
        else
        {
          stringBuilder.Append(commentChildItem.Content);
        }
      }
      else
      {
        // case where Comment can not be found in commentItem, e.g:
        // TYPE structType
        // :STRUCT
        //   structValue : INT;(comment1)
        //   tempArray[0..2,1..2] : ARRAY [0..2,1..2] OF INT;(comment2)
        //   structString : STRING[10];(comment3）
        // END_STRUCT
        // END_TYPE
        // 假設structType pv ， 那comment3不會在commentChildItem中，所以要重新用渣的方式找註解
        if (Guid.Empty == editorGuid)
        {
          // Without an editor context the identifier fallback is impossible. The method returns,
          // so nothing deeper is visited either.
          return;
        }
        // Fallback for members missing from the comment tree: their comment comes from the
        // identifier resolved for the full path, prefixed with the program name for programs.
        IIdentifierInfo[] identifierInfos = preCompileContext.GetIdentifierInfo(editorGuid, lookupExpression);
        if (identifierInfos.Length != 0 && !String.IsNullOrEmpty(identifierInfos[0].Comment))
        {
          string identifierCmt = identifierInfos[0].Comment.Trim();
          if (stringBuilder.Length > 0)
          {
            stringBuilder.Append("  " + identifierCmt);
          }
          else
          {
            stringBuilder.Append(identifierCmt);
          }
        }
      }

      // The path ends at this member, so its child comments are returned, with blanks filled by
      // lookups under the unprefixed path.
      if (expressionQueue.Count <= 0)
      {
        IHasChildComment commentSubParent = commentChildItem as IHasChildComment;
        if (commentSubParent != null)
        {
          BuildChildComment(preCompileContext, signature, commentChildItem);
          currentChildComments = commentSubParent.GetChildren();
          GetStructuredChildrenComment(incrementExpression, preCompileContext, signature, ref currentChildComments);
        }
      }
      // A null child ends the recursion inside BuildChildrenComment.
      BuildChildrenComment(preCompileContext, signature, expressionQueue, commentChildItem, stringBuilder, editorGuid, incrementExpression, ref currentChildComments);
    }

    /// <summary>
    /// 用於陣列和結構互為base的狀況，此時expression不會再展開，只有註解可以展開
    /// when model like 'TYPE parentType
    ///                   STRUCT
    ///                     childType type1[0..3];
    ///                   END_STRUCT;
    ///                  END_TYPE
    ///                  
    ///                  TYPE childType
    ///                  STRUCT
    ///                    subtype1 : ARRAY[0..3] of subtype2;
    ///                  END_STRUCT;
    ///                  END_TYPE     
    ///                      
    ///                  TYPE subtype1
    ///                  STRUCT
    ///                    subSubtype : ARRAY[0..3,0..3] of STRUCT;(index0_subSub_cmt)
    ///                                                   structValue : BYTE ;(index0_structValue)
    ///                                                   arrayValue : ARRAY[0..3] of BYTE ;(index0_arrayValue)
    ///                                                 END_STRUCT;
    ///                  END_STRUCT;
    ///                  END_TYPE     
    /// </summary>
    /// <param name="parentExpression"></param>
    /// <param name="preCompileContext"></param>
    /// <param name="signature"></param>
    /// <param name="currentChildComments"></param>
    private void GetStructuredChildrenComment(string parentExpression, IPreCompileContext preCompileContext, ISignature signature,
      ref Dictionary<string, string> currentChildComments)
    {
      try
      {
        // Keys are read by position so values can be replaced while the loop runs.
        for (int i = 0; i < currentChildComments.Keys.Count; i++)
        {
          string key = currentChildComments.Keys.ElementAt(i);
          // The path is always prefixed with the signature's OrgName here, whatever its POU type.
          // For OrgName "P", parent "s.a" and key "x" the lookup is "P.s.a.x".
          string expression = signature.OrgName + "." + parentExpression + "." + key;

          // Looked up with Guid.Empty rather than an editor Guid.
          IIdentifierInfo[] identifierInfos = preCompileContext.GetIdentifierInfo(Guid.Empty, expression);
          if (identifierInfos.Length != 0 && !String.IsNullOrEmpty(identifierInfos[0].Comment))
          {
            string comment = identifierInfos[0].Comment.Trim();
            // Only missing comments are filled; comments already taken from the comment tree win.
            if (String.IsNullOrEmpty(currentChildComments[key]) && !String.IsNullOrEmpty(comment))
            {
              currentChildComments[key] = comment;
            }
          }
        }
      }
      catch (Exception e)
      {
        // A failed lookup is logged and the loop stops; entries filled before the failure stay in
        // the dictionary.
        APEnvironment.LogWrapper.Error("GetStructuredChildrenComment", e.Message);
      }
    }

    /// <summary>
    /// 建立子註解
    /// </summary>
    /// <param name="preCompileContext">預編譯Context物件</param>
    /// <param name="signature">主簽名物件</param>
    /// <param name="commentItem">註解物件</param>
    private void BuildChildComment(IPreCompileContext preCompileContext, ISignature signature, IIECComment commentItem)
    {
      // Array comment objects build their children from the scope alone, passing null for
      // sub-elements.
      if (commentItem.Type is IArrayType)
      {
        IPrecompileScope scope = preCompileContext.CreatePrecompileScope(signature.ObjectGuid);
        // The scope is created from the signature's object Guid, so bounds and names resolve
        // within the POU being edited.
        commentItem.BuildChildComment(null, scope);
      }
      else if (commentItem.Type is IUserdefType)
      {
        // Structure children come from the type's sub-elements. A type without any leaves the
        // comment object without children.
        IIdentifierInfo[] subElements = GetSubElements(commentItem.Type, preCompileContext, signature.ObjectGuid);
        if (subElements == null || subElements.Length == 0)
        {
          return;
        }
        IPrecompileScope scope = preCompileContext.CreatePrecompileScope(signature.ObjectGuid);
        commentItem.BuildChildComment(subElements, scope);
      }
    }

    /// <summary>
    /// 將陣列索引值轉換為註解對應的index (e.g. (-9 to -5)*(0 to 5)*(1 to 2), if this array
    /// indexs (-9,0,1) return 0, (-5,0,2) return 35)
    /// </summary>
    /// <param name="arrayType2">陣列的ArrayType物件</param>
    /// <param name="arrayIndexs">陣列索引，數量等同於Dimension的數量</param>
    /// <param name="pcc">預編譯Context物件</param>
    /// <returns>註解index</returns>
    private int ConvertToCommentIndex(IArrayType arrayType2, int[] arrayIndexs, IPreCompileContext pcc, Guid signatureguid)
    {
      // Flattens indices in row-major order: the last dimension varies fastest, and each earlier
      // one is weighted by the element counts of all later ones. For (-9..-5, 0..5, 1..2) the
      // counts are 5, 6 and 2. (-9,0,1) gives 0. (-5,0,2) gives 1*1 + 0*2 + 4*12 = 49.
      int arrayIndex_i = 0; //外迴圈用來,[i]每次加Length
      int finalCommentIndex = 0;  //all for return
      IPrecompileScope scope = pcc.CreatePrecompileScope(signatureguid);
      // An empty index list skips the loop and returns 0.
      while (arrayIndex_i < arrayIndexs.Length)
      {
        int step_count = 1;  //內迴圈用來 step_count
        // Walks dimensions from last to first; step_count restarts at 1 for each array level.
        for (int dimensionIndex_j = arrayType2.Dimensions.Count() - 1; dimensionIndex_j >= 0; dimensionIndex_j--)
        {
          //取得boundary
          Int32 lowerBoundary, upperBoundary;
          // Bounds are resolved in the scope, so constants used as bounds are evaluated to
          // numbers.
          Utility.GetArrayDimension(arrayType2.Dimensions[dimensionIndex_j], scope, out lowerBoundary, out upperBoundary);
          int currentElementCount = upperBoundary - lowerBoundary + 1;
          int currentArrayIndex = arrayIndexs[arrayIndex_i + dimensionIndex_j];
          // Any index below the lower bound or above the upper bound aborts with
          // InvalidOperationException. Fewer indices than dimensions instead raises
          // IndexOutOfRangeException at the array access above.
          if ((currentArrayIndex < lowerBoundary) || (currentArrayIndex > lowerBoundary + currentElementCount - 1))
          {
            throw new InvalidOperationException("index out of range");
          }
          else
          {
            // Adds this dimension's zero-based offset times the size of one step, then widens the
            // step by this dimension's count.
            finalCommentIndex = finalCommentIndex + (currentArrayIndex - lowerBoundary) * step_count;
            step_count = currentElementCount * step_count;
          }
        }
        // Moves past this level's indices; any remaining indices belong to the element array type,
        // if there is one.
        arrayIndex_i += arrayType2.Dimensions.Length;
        if (arrayType2.Base is IArrayType)
        {
          arrayType2 = arrayType2.Base as IArrayType;
        }
      }
      return finalCommentIndex;
    }

    /// <summary>
    /// 取得陣列最後一段expression中的索引值
    /// ex.
    /// x           -> {}
    /// x[0]        -> {0}
    /// x.y[0,1]    -> {0,1}
    /// x[0,1]      -> {0,1}
    /// x[0].y[0,1] -> {0,1}
    /// x[0].y[0,x] -> {0}
    /// x[0].y      -> {}
    /// </summary>
    /// <param name="expression">first diemension of array.</param>
    /// <returns>array index.</returns>
    private int[] GetAllArrayIndex(string expression)
    {
      // Only the text after the last '.' counts, so "x[0].y[0,1]" yields the indices of "y[0,1]".
      string newExpression = expression;
      if (expression.Contains("."))
      {
        newExpression = expression.Substring(expression.LastIndexOf('.') + 1);
      }

      // No index group means no indices, e.g. for "x" or "x[0].y".
      if (newExpression.IndexOf("[") == -1)
      {
        return new int[] { };
      }

      char beginBracket = '[';
      char endBracket = ']';
      //beginIndex=-1，未進主回圈前有檢查是否存在"["。
      int beginIndex = -1;
      //expressionElements存表達式中"[ ]"的數據
      IList<string> expressionElements = new List<string>();
      // Collects the text inside every bracket pair, so "a[1][2]" gives "1" and "2".
      for (int i = 0; i < newExpression.Length; i++)
      {
        char c = newExpression[i];
        //a[0,1]表示式若進到beginIndex，則beginIndex=0
        if (c.Equals(beginBracket))
        {
          beginIndex = i;
        }
        //同a[0,1]表示式，若進到endIndex=4，則此時要找到中括內的東西，beginIndex+1=1，到4中間娶為0,1  
        else if (c.Equals(endBracket))
        {
          int endIndex = i;
          // Text between the most recent '[' and this ']', e.g. "0,1" for "a[0,1]".
          string expr = newExpression.Substring(beginIndex + 1, endIndex - beginIndex - 1);
          //將表達式加入變數
          expressionElements.Add(expr);
          //把beginIndex重為-1
          beginIndex = -1;
        }
      }

      //保存陣列中的數據 e.g. a[0,1] -> {0,1}
      List<int> indexs = new List<int>();
      for (int i = 0; i < expressionElements.Count; i++)
      {
        // Entries are split on ',' and each is parsed on its own. Entries that are not integer
        // literals, such as variable names, are skipped rather than failing.
        string[] stringArray = expressionElements[i].Split(',');
        foreach (string item in stringArray)
        {
          int index;
          //拿括號內的數據和變數有沒有"取值為int"
          if (int.TryParse(item.Trim(), out index))
          {
            indexs.Add(index);
          }
        }
      }

      return indexs.ToArray();
    }

    /// <summary>
    /// 取得某Type的子元素(e.g 變數、FieldValue等) 
    /// </summary>
    /// <param name="type">欲取得子元素的父元素</param>
    /// <param name="preCompileContext">précompile context</param>
    /// <param name="objectguid">父元素所在實體的objectguid</param>
    /// <returns>父元素的子元素陣列</returns>
    public IIdentifierInfo[] GetSubElements(IType type, IPreCompileContext preCompileContext, Guid objectguid)
    {
      // Missing input or an empty object Guid gives an empty array rather than null.
      if (type == null || preCompileContext == null || Guid.Empty == objectguid)
      {
        return new IIdentifierInfo[0];
      }
      IIdentifierInfo[] identifierInfos;
      bool flag;
      //去掉FindSubelementsFlags.RefTop之後，IIdeitifierInfo.Variable可能為null，需要先判定是否為null
      identifierInfos = preCompileContext.FindSubelements(objectguid, type.ToString(),
        FindSubelementsFlags.RefFB_VAR_EXTERNAL | FindSubelementsFlags.RefFB_VAR_IN |
        FindSubelementsFlags.RefFB_VAR_INOUT | FindSubelementsFlags.RefFB_VAR_OUT |
        FindSubelementsFlags.RefTopNoExternal, out flag);
      // When the out flag from FindSubelements is set, the lookup result is discarded and an empty
      // array is returned.
      if (flag)
      {
        return new IIdentifierInfo[0];
      }

      //若type為FunctionBlock Type，需要過濾掉Var External、In、Out InOut等元素，否則會出現相關的註解
      return GetIdentifierInfo(preCompileContext, type, identifierInfos);
    }

    /// <summary>
    /// 過濾某些變數，在IType為FB或Program時，IIdentifierInfo.Variable只會有InOut、 Temp、Static等註解
    /// </summary>
    /// <param name="preCompileContext"></param>
    /// <param name="type"></param>
    /// <param name="identifierInfoArray"></param>
    /// <returns></returns>
    private IIdentifierInfo[] GetIdentifierInfo(IPreCompileContext preCompileContext, IType type, IIdentifierInfo[] identifierInfoArray)
    {
      // Type為Function時，所有註解都需要顯示
      if (!this.IsFunctionBlock(preCompileContext, type))
      {
        // Types that are not function blocks keep every sub-element.
        return identifierInfoArray;
      }
      
      // For function blocks only sub-elements whose Variable is set and carries Local, Retain,
      // Static, External, Patch or Public are kept. Entries without a Variable are dropped.
      List<IIdentifierInfo> result = new List<IIdentifierInfo>();
      foreach (var identifierInfo in identifierInfoArray)
      {
        if (identifierInfo.Variable != null)
        {
          if (identifierInfo.Variable.GetFlag(VarFlag.Local) ||
            identifierInfo.Variable.GetFlag(VarFlag.Retain) ||
            identifierInfo.Variable.GetFlag(VarFlag.Static) ||
            identifierInfo.Variable.GetFlag(VarFlag.External) ||
            identifierInfo.Variable.GetFlag(VarFlag.Patch) ||
            identifierInfo.Variable.GetFlag(VarFlag.Public))
          {
            result.Add(identifierInfo);
          }
        }
      }
      return result.ToArray();
    }

    /// <summary>
    /// 判斷Type是否為FunctionBlock
    /// </summary>
    /// <param name="preCompileContext"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsFunctionBlock(IPreCompileContext preCompileContext, IType type)
    {
      // Missing input counts as "not a function block", so callers keep all sub-elements.
      if (preCompileContext == null || type == null)
      {
        return false;
      }

      // The type is looked up by its string form as a POU signature; a type with no matching
      // signature is not a function block.
      ISignature sig = preCompileContext.GetSignature(type.ToString());
      if (sig == null)
      {
        return false;
      }

      // Only OO_FunctionBlock counts; programs and other POU types return false.
      return sig.POUType == Operator.OO_FunctionBlock;
    }


  }
}
