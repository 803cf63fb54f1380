// Written for this build: part of 004's own code that was not shipped (a step of the sequence the editor shows).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>A step of the sequence: the module instance and its links to the steps before and after it.</summary>
    internal class SequenceStep : ISequenceStep
    {
        public SequenceStep(IModuleInstance instance, IModuleStepEditor mse)
        {
            Instance = instance ?? throw new ArgumentNullException("instance");
            ParentMSE = mse;
            Childs = new List<ISequenceStep>();
            Parents = new List<ISequenceStep>();
            References = new List<IModuleSlotObject>();
            ConnectionLineColor = MSECellConstants.ColorConnectionLine;
        }

        public IModuleInstance Instance { get; }

        public IModuleStepEditor ParentMSE { get; }

        public IList<ISequenceStep> Childs { get; }

        public IList<ISequenceStep> Parents { get; }

        public IList<IModuleSlotObject> References { get; }

        public int X { get; set; }

        public int Y { get; set; }

        public IMSECell Cell { get; set; }

        public Color ConnectionLineColor { get; set; }

        public int SequenceHeightAfter()
        {
            return HeightAfter(this, new Dictionary<ISequenceStep, int>());
        }

        static int HeightAfter(ISequenceStep step, Dictionary<ISequenceStep, int> known)
        {
            int nHeight;
            if (known.TryGetValue(step, out nHeight))
                return nHeight;
            known[step] = 1; // a step met again on its own way down counts once
            nHeight = 1 + step.Childs.Select(c => HeightAfter(c, known)).DefaultIfEmpty(0).Max();
            known[step] = nHeight;
            return nHeight;
        }

        public int SequenceWidthAfter(IModuleInstance scope)
        {
            return WidthAfter(this, scope, new HashSet<ISequenceStep>());
        }

        /// <summary>
        /// Steps side by side (the children of a parallel or branch step) each take their own width and one column more;
        /// a single next step takes its own width. Steps outside the scope (after the end of a column) take none.
        /// </summary>
        static int WidthAfter(ISequenceStep step, IModuleInstance scope, HashSet<ISequenceStep> seen)
        {
            if (!seen.Add(step))
                return 0;
            List<ISequenceStep> inScope = step.Childs.Where(c => IsBelow(c.Instance, scope)).ToList();
            if (inScope.Count == 0)
                return 0;
            if (inScope.Count == 1)
                return WidthAfter(inScope[0], scope, seen);
            return inScope.Sum(c => WidthAfter(c, c.Instance.Parent, seen) + 1) - 1;
        }

        static bool IsBelow(IModuleInstance instance, IModuleInstance scope)
        {
            if (scope == null)
                return true;
            for (IModuleInstance parent = instance.Parent; parent != null; parent = parent.Parent)
                if (parent.InstanceGuid == scope.InstanceGuid)
                    return true;
            return false;
        }

        public override string ToString()
        {
            return Instance.InstanceName + " (" + X + "," + Y + ")";
        }
    }
}
