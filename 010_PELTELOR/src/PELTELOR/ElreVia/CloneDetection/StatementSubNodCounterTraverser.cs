/*
 * Counts nodes like the simple traverser while recording in _masstable the count of each statement
 * in a sequence: each statement is counted on a fresh stack level, stored, then added to the
 * enclosing level.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.CloneDetection {
	class StatementSubNodCounterTraverser : StandardTraverser {
		public StatementSubNodCounterTraverser(SubNodeCounter snc) : base(snc) {
			this.Counter = snc;
		}

		public SubNodeCounter Counter { get; set; }
		public Utilities.LDictionary<_IStatement, int> _masstable;

		public override void visit(_ISequenceStatement seq) {
			foreach(_IStatement subtree in seq._StatementList) {
				this.Counter.Push(0);
				subtree.Accept(this);
				int mass = this.Counter.n;
				this.Counter.Pop();
				this._masstable[subtree] = mass;
				this.Counter.n += mass;
			}
				
			_subnodecounter.visit(seq);
		}
	}
}
