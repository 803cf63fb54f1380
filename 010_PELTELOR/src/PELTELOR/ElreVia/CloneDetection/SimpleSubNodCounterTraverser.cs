/*
 * Walks a tree with the given counter: a sequence statement sends the visitor into each of its
 * statements in order, then counts itself through _subnodecounter.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.CloneDetection {
	class SimpleSubNodCounterTraverser : StandardTraverser {
		public SimpleSubNodCounterTraverser(SubNodeCounter snc) : base(snc) {
			this.Counter = snc;
		}

		public SubNodeCounter Counter { get; set; }

		public override void visit(_ISequenceStatement seq) {
			foreach(_IStatement subtree in seq._StatementList) {
				subtree.Accept(this);
			}			
			_subnodecounter.visit(seq);
		}
	}

}
