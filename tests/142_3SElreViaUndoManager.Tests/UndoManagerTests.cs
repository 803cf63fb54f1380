using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace PELTELOR.ElreVia.UndoManager.Tests
{
    /// <summary>The undo manager as editors get it: created by the component manager under its type guid.</summary>
    public class UndoManagerTests
    {
        static readonly Guid UNDOMANAGER = new Guid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}");

        /// <summary>Appends its text to a log on redo and takes it away on undo; merges with a following typing action.</summary>
        class Typing : IUndoableAction
        {
            readonly List<string> _log;
            string _stText;

            internal Typing(List<string> log, string stText)
            {
                _log = log;
                _stText = stText;
                _log.Add(stText);
            }

            public string Description { get { return "type " + _stText; } }

            public object Undo()
            {
                _log.Remove(_stText);
                return _stText;
            }

            public object Redo()
            {
                _log.Add(_stText);
                return _stText;
            }

            public bool Merge(IUndoableAction action)
            {
                var next = action as Typing;
                if (next == null || (_stText + next._stText).Contains(" "))
                    return false;
                _log.Remove(_stText);
                _log.Remove(next._stText);
                _stText += next._stText;
                _log.Add(_stText);
                return true;
            }
        }

        [Fact]
        public void StacksCompoundActionsSavePointAndMerge()
        {
            var undo = ComponentManager.Singleton.CreateInstance<IUndoManager5>(UNDOMANAGER);
            var log = new List<string>();
            var events = new List<string>();
            undo.ActionUndone += (s, e) => events.Add("undone " + e.Action.Description + "=" + e.Result);

            undo.AddAction(new Typing(log, "a"));
            undo.AddAction(new Typing(log, "b"));          // merged into "ab"
            undo.SetSavePoint();
            Assert.False(undo.Dirty);
            undo.BeginCompoundAction("paste");
            undo.BeginCompoundAction("nested");
            undo.AddAction(new Typing(log, "x y"));
            undo.AddAction(new Typing(log, "z"));
            undo.EndCompoundAction();
            Assert.True(undo.InCompoundAction);
            undo.EndCompoundAction();

            Assert.Equal(new[] { "paste", "type ab" }, undo.UndoActions);
            Assert.True(undo.Dirty);
            Assert.Equal("x y", undo.Undo());                // children undone newest first
            Assert.Equal(new[] { "ab" }, log);
            Assert.False(undo.Dirty);
            Assert.Equal("paste", undo.NextRedoAction);
            Assert.Equal(new[] { "undone paste=x y" }, events);

            Assert.Equal("z", undo.Redo());
            Assert.Equal(new[] { "ab", "x y", "z" }, log);
            undo.Undo();
            undo.AddAction(new Typing(log, "q z"));         // a new action drops the redo stack
            Assert.False(undo.CanRedo);
        }

        [Fact]
        public void UnbalancedCompoundActionsAndEmptyStacksThrow()
        {
            var undo = ComponentManager.Singleton.CreateInstance<IUndoManager5>(UNDOMANAGER);
            Assert.Throws<InvalidOperationException>(() => undo.EndCompoundAction());
            Assert.Throws<InvalidOperationException>(() => undo.Undo());
            undo.AddAction(new Typing(new List<string>(), "a"));
            undo.BeginCompoundAction("open");
            Assert.Throws<InvalidOperationException>(() => undo.Undo());
        }

        [Fact]
        public void ClearInsideACompoundActionLeavesTheGroupOpenAndUndoable()
        {
            var undo = ComponentManager.Singleton.CreateInstance<IUndoManager5>(UNDOMANAGER);
            var log = new List<string>();
            undo.BeginCompoundAction("paste");
            undo.AddAction(new Typing(log, "x"));
            undo.Clear();
            undo.AddAction(new Typing(log, "y"));
            undo.EndCompoundAction();

            Assert.Equal(new[] { "paste" }, undo.UndoActions);
            Assert.Equal("y", undo.Undo());
            Assert.Equal(new[] { "x" }, log);
        }
    }
}
