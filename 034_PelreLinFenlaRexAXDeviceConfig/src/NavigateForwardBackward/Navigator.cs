/*
 * Keeps a back-and-forward navigation history of the editor and view positions the user visits,
 * through one shared Navigator instance. SavePosition records the active editor or view onto a
 * back stack whose top is always the current location, and each newly pushed location empties the
 * forward stack. SelectPositon moves entries between the two stacks and reopens the chosen editor
 * or view. The isOperating flag stops navigation from recording the views that it opens itself.
 * Before each save, entries whose objects no longer exist are pruned.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    public class Navigator
    {
        /// <summary>
        /// Created on first access through Instance and reused afterwards, so every caller shares
        /// the same two stacks.
        /// </summary>
        private static Navigator _instance;

        /// <summary>
        /// The top entry is the current location, so one entry means there is nowhere to go back
        /// to.
        /// </summary>
        private Stack<NavigatePosition> backStack = new Stack<NavigatePosition>();
        private Stack<NavigatePosition> forwardStack = new Stack<NavigatePosition>();

        /// <summary>
        /// Set while SelectPositon or a save runs, so view changes caused by that work are not
        /// recorded as new history.
        /// </summary>
        private bool isOperating;

        private const int displayNum = 10;

        private Navigator()
        {
        }

        public static Navigator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Navigator();
                }
                return _instance;
            }
        }

        public string[] BackStackInfo
        {
            get
            {
                 // Stack enumerates from top to bottom, and Skip(1) drops the current location, so
                 // the first item is the nearest earlier position.
                 var backStackinfo = backStack.Select(pi => pi.DisplayName).Skip(1).ToArray();
                // Caps the menu at displayNum entries; with 13 entries on the stack, 12 remain
                // after the skip and only 10 are shown, as "1. " to "10. ".
                var takeCount = backStackinfo.Length < displayNum ? backStackinfo.Length : displayNum;

                var history = backStackinfo.Take(takeCount).ToArray();
                for (int i = 0; i < history.Length; i++)
                {
                    history[i] = history[i].Insert(0, $"{i + 1}. ");
                }
                return history;
            }

        }


        public void SavePosition()
        {
            try
            {
                if (isOperating)
                {
                    return;
                }

                // Runs before isOperating is set, because CheckExist returns at once when the flag
                // is already true.
                CheckExist();

                isOperating = true;

                IView view = APEnvironment.Engine.Frame.ActiveView;
                IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;

                // A view is active but no editor is in front, so the position is recorded as a
                // pure view.
                if (view != null && editorView == null)
                {
                    SavePureViewPos(view);
                    return;
                }

                // An editor position is recorded only when the active view is the front editor
                // itself; any other combination records nothing.
                if (view != null && view.Equals(editorView))
                {
                    SaveEditorViewPos(editorView);
                }

            }
            catch (Exception ex) when (ex is Exception)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);

            }
            finally
            {
                isOperating = false;
            }

        }

        public void SaveEditorViewPos(IEditorView editorViewInFront)
        {
            if (editorViewInFront == null)
            {
                return;
            }

            editorViewInFront.GetSelection(out long streamPos, out Int32 length);

            IMetaObjectStub curMos = APEnvironment.ObjectMgr.GetMetaObjectStub(editorViewInFront.Editor.ProjectHandle, editorViewInFront.Editor.ObjectGuid);

            // The split id decides below whether a move inside the same object replaces the top
            // entry; an id of -1 is stored as 0.
            PositionHelper.SplitPosition(streamPos, out long id, out short tempPos);

            var viewInfo = (APEnvironment.Engine.Frame as IFrame5)?.GetViewInfo(editorViewInFront) as IViewInfo2;

            // 存储视图信息
            var navPos = new NavigatePosition()
            {
                MetaObjectStub = curMos,
                Position = streamPos,
                Length = length,
                PositionId = id == -1 ? 0 : id,
                IsPureView = false,
                DisplayName = editorViewInFront.Caption,
                ViewInfo = viewInfo
            };

            if (backStack.Count == 0)
            {
                backStack.Push(navPos);

                // 插入新的节点后，清空Forward堆栈
                forwardStack.Clear();

                return;
            }

            var lastpos = backStack.Peek();

            // A new position in the same object replaces the top entry instead of stacking, so
            // moving around in one editor leaves one history entry and keeps the forward stack.
            if (curMos == lastpos.MetaObjectStub
                && streamPos != lastpos.Position
                && id != -1)
            {
                backStack.Pop();
                backStack.Push(navPos);
                return;
            }

            // The same object at the same position, or with id -1, falls through and records
            // nothing.
            if (curMos != lastpos.MetaObjectStub)
            {
                backStack.Push(navPos);
                // 插入新的节点后，清空Forward堆栈
                forwardStack.Clear();
            }
        }

        public void SavePureViewPos(IView viewInFront)
        {
            if (viewInFront == null)
            {
                return;
            }

            var viewInfo = (APEnvironment.Engine.Frame as IFrame5)?.GetViewInfo(viewInFront) as IViewInfo2;
            // Floating views and views the frame has no IViewInfo2 for are never recorded.
            if (viewInfo == null || viewInfo.DockSituation == DockSituation.Floated)
            {
                return;
            }

            // 存储视图信息
            var navPos = new NavigatePosition()
            {
                MetaObjectStub = null,
                Position = -1,
                Length = 0,
                PositionId = 0,
                IsPureView = true,
                ViewInfo = viewInfo,
                DisplayName = viewInFront?.Caption
            };

            if (backStack.Count == 0)
            {
                backStack.Push(navPos);

                // 插入新的节点后，清空Forward堆栈
                forwardStack.Clear();

                return;
            }

            var lastpos = backStack.Peek();

            //上一个堆栈不是PureView时，直接添加
            if (!lastpos.IsPureView)
            {
                backStack.Push(navPos);
                // 插入新的节点后，清空Forward堆栈
                forwardStack.Clear();

                return;

            }

            //上一个堆栈也是pureview时，判断是否和当前是同一个pureview
            if (lastpos.ViewInfo.FactoryGuid != navPos.ViewInfo.FactoryGuid
                || lastpos.ViewInfo.InstanceData != navPos.ViewInfo.InstanceData)
            {
                // 不是，则添加进stack
                backStack.Push(navPos);
                // 插入新的节点后，清空Forward堆栈
                forwardStack.Clear();

            }
        }

        /// <summary>
        /// Pop throws on an empty stack, and going back with only one back entry throws at the Peek
        /// after the Pop; IsForwardBtnEnable and IsBackwardBtnEnable report when these counts are
        /// met.
        /// </summary>
        public void SelectPositon(bool isForward, bool isJump)
        {
            try
            {
                isOperating = true;

                NavigatePosition navPos;

                //注：当时forward操作时，popup之后，需要再次推入Backstack
                if (isForward)
                {
                    navPos = forwardStack.Pop();

                    backStack.Push(navPos);
                }
                else
                {
                    // Going back moves the current top to the forward stack, and the new top
                    // becomes the position to show. For example, back A,B,C (C on top) becomes
                    // back A,B and forward C, and B is opened.
                    navPos = backStack.Pop();
                    forwardStack.Push(navPos);
                    navPos = backStack.Peek();
                }

                // 如果是跳转菜单选则，不再执行后返回操作
                if (isJump)
                {
                    // For a jump, only the stacks are moved and no view is opened or selected.
                    return;
                }

                if (!navPos.IsPureView)
                {
                    
                    IEditorView editorView = OpenEditorView(navPos.MetaObjectStub);

                    if (editorView != null)
                    {
                        // The editor is brought to the front before selecting, and the selection
                        // in every other editor is cleared.
                        APEnvironment.Engine.Frame.EditorViewInFront = editorView;

                        SelectExclusively(editorView, navPos.Position, navPos.Length);
                        return;
                    }
                }
                else
                {
                    var view = APEnvironment.Engine.Frame.OpenView(navPos.ViewInfo.FactoryGuid, navPos.ViewInfo.InstanceData);

                    APEnvironment.Engine.Frame.ActiveView = view;
                    return;
                }

            }
            finally
            {
                isOperating = false;
            }


        }

        private void CheckExist()
        {
            if (isOperating)
            {
                return;
            }

            isOperating = true;

            // Passed by ref because CheckStack replaces the stack object instead of changing it in
            // place.
            CheckStack(ref backStack);

            CheckStack(ref forwardStack);

            isOperating = false;

        }

        private void CheckStack(ref Stack<NavigatePosition> stack)
        {
            List<NavigatePosition> stackList = stack.ToList();

            foreach (NavigatePosition pos in stackList)
            {
                if (pos.IsPureView)
                {
                    continue;
                }

                if (!APEnvironment.ObjectMgr.ExistsObject(pos.MetaObjectStub.ProjectHandle, pos.MetaObjectStub.ObjectGuid))
                {
                    // The loop stops after the first entry whose object is gone, so each call
                    // removes at most one entry.
                    stackList.Remove(pos);
                    break;
                }
            }
            // ToList listed the entries top first, and the Stack constructor pushes in list order,
            // so reversing puts the old top back on top.
            stackList.Reverse();
            stack = new Stack<NavigatePosition>(stackList);
        }

        private static IEditorView OpenEditorView(IMetaObjectStub mos)
        {
            if (APEnvironment.Engine.Frame == null)
            {
                return null;
            }

            IEditorView curEditorView;

            // The front editor is reused when it already shows the same project and object;
            // otherwise the object is opened with its type's default editor factory.
            if (APEnvironment.Engine.Frame.EditorViewInFront == null
                || APEnvironment.Engine.Frame.EditorViewInFront.Editor.ProjectHandle != mos.ProjectHandle
                || APEnvironment.Engine.Frame.EditorViewInFront.Editor.ObjectGuid != mos.ObjectGuid)
            {
                Guid factoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
                curEditorView = APEnvironment.Engine.Frame.OpenEditorView(mos, factoryGuid, null);
            }
            else
            {
                curEditorView = APEnvironment.Engine.Frame.EditorViewInFront;
            }

            return curEditorView;
        }

        private void SelectExclusively(IEditorView editorView, long nPosition, int nLength)
        {
            //其它的editorview不选中
            foreach (IEditorView otherEditor in APEnvironment.Engine.Frame.GetEditorViews())
            {
                if (otherEditor != editorView)
                {
                    // Selecting position -1 with length 0 clears the highlight in the other
                    // editors, so only the target editor shows a selection.
                    otherEditor.Select(-1, 0); //给otherEditor选中位置给一个不能选中的数
                }
            }

            editorView.Select(nPosition, nLength);

        }

        public bool IsBackwardBtnEnable()
        {
            // At least two entries are needed: the current location and one earlier position to
            // return to.
            return backStack.Count >= 2;
        }

        public bool IsForwardBtnEnable()
        {
            return forwardStack.Count >= 1;
        }

        /// <summary>
        /// Drops all history in both directions, after which neither navigation button is enabled.
        /// </summary>
        public void ClearPosition()
        {
            backStack.Clear();
            forwardStack.Clear();
        }
    }
}
