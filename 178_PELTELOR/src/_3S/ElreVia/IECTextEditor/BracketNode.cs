/*
 * Defines a fixed set of bracket tokens: parentheses, square brackets and block keywords. It also
 * defines which openers can be followed by which closers or intermediate keywords. The static
 * constructor first creates every node. It then records each start-to-end pair in temporary
 * forward and backward lists and registers both nodes in a lookup keyed by token id and text.
 * Finally it freezes the lists into arrays on the nodes. Callers use Get to turn a token into its
 * node, then follow ForwardNodes or BackwardNodes to find possible partners. Each token has
 * exactly one instance, so nodes are compared by reference.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
	using System;
	using System.Collections.Generic;

	class BracketNode
	{
		internal static readonly BracketNode LPAREN;
		internal static readonly BracketNode RPAREN;
		internal static readonly BracketNode LBRACKET;
		internal static readonly BracketNode RBRACKET;
		internal static readonly BracketNode CASE;
		internal static readonly BracketNode CONTINUE;
		internal static readonly BracketNode ELSE;
		internal static readonly BracketNode ELSIF;
		internal static readonly BracketNode END_CASE;
		internal static readonly BracketNode END_FOR;
		internal static readonly BracketNode END_IF;
		internal static readonly BracketNode END_REPEAT;
		internal static readonly BracketNode END_STRUCT;
		internal static readonly BracketNode END_TYPE;
		internal static readonly BracketNode END_UNION;
		internal static readonly BracketNode END_VAR;
		internal static readonly BracketNode END_WHILE;
		internal static readonly BracketNode EXIT;
		internal static readonly BracketNode FOR;
		internal static readonly BracketNode IF;
		internal static readonly BracketNode REPEAT;
		internal static readonly BracketNode STRUCT;
		internal static readonly BracketNode TYPE;
		internal static readonly BracketNode UNION;
		internal static readonly BracketNode VAR;
		internal static readonly BracketNode VAR_ACCESS;
		internal static readonly BracketNode VAR_CONFIG;
		internal static readonly BracketNode VAR_EXTERNAL;
		internal static readonly BracketNode VAR_GLOBAL;
		internal static readonly BracketNode VAR_INPUT;
		internal static readonly BracketNode VAR_IN_OUT;
		internal static readonly BracketNode VAR_OUTPUT;
		internal static readonly BracketNode VAR_TEMP;
		internal static readonly BracketNode VAR_STAT;
		internal static readonly BracketNode WHILE;
		internal static readonly BracketNode TRY;
		internal static readonly BracketNode CATCH;
		internal static readonly BracketNode FINALLY;
		internal static readonly BracketNode ENDTRY;

		/// <summary>
		/// Filled only by AddLink, so a node can be found by Get only if it takes part in at least
		/// one link; every node created below does.
		/// </summary>
		private static readonly Dictionary<Id, BracketNode> ALL_BRACKET_NODES;

		/// <summary>
		/// Lookup key that matches a node by both token id and text; the byte/string constructor
		/// upper-cases the text, so looking up "end_if" finds the same key as "END_IF".
		/// </summary>
		private class Id
		{
			private byte _tokenId;
			private string _text;

			internal Id(byte tokenId, string text)
			{
				_tokenId = tokenId;
				_text = text.ToUpperInvariant();
			}

			/// <summary>
			/// Copies the node text without upper-casing it, so node texts must be written in upper
			/// case for Get to find them; all texts below already are.
			/// </summary>
			internal Id(BracketNode node)
			{
				_tokenId = node.TokenId;
				_text = node.Text;
			}

			public override bool Equals(object obj)
			{
				Id id = obj as Id;
				// Both fields must match, so the same text registered under a different token id
				// is a different key.
				return null != id && _tokenId == id._tokenId && _text == id._text;
			}

			public override int GetHashCode()
			{
				// Hashing the text alone stays consistent with Equals, because equal keys always
				// have equal text; keys that differ only by token id just share a bucket.
				return _text.GetHashCode();
			}
		}


		static BracketNode()
		{
			LPAREN = new BracketNode(AbstractTokenMarker.OPERATOR,    "(",             true);
			RPAREN = new BracketNode(AbstractTokenMarker.OPERATOR,    ")",             true);
			LBRACKET = new BracketNode(AbstractTokenMarker.OPERATOR,  "[",             true);
			RBRACKET = new BracketNode(AbstractTokenMarker.OPERATOR,  "]",             true);
			CASE = new BracketNode(AbstractTokenMarker.KEYWORD,       "CASE",          true);
			CONTINUE = new BracketNode(AbstractTokenMarker.KEYWORD,   "CONTINUE",      false);
			ELSE = new BracketNode(AbstractTokenMarker.KEYWORD,       "ELSE",          true);
			ELSIF = new BracketNode(AbstractTokenMarker.KEYWORD,      "ELSIF",         true);
			END_CASE = new BracketNode(AbstractTokenMarker.KEYWORD,   "END_CASE",      true);
			END_FOR = new BracketNode(AbstractTokenMarker.KEYWORD,    "END_FOR",       true);
			END_IF = new BracketNode(AbstractTokenMarker.KEYWORD,     "END_IF",        true);
			END_REPEAT = new BracketNode(AbstractTokenMarker.KEYWORD, "END_REPEAT",    true);
			END_STRUCT = new BracketNode(AbstractTokenMarker.KEYWORD, "END_STRUCT",    true);
			END_TYPE = new BracketNode(AbstractTokenMarker.KEYWORD,   "END_TYPE",      true);
			END_UNION = new BracketNode(AbstractTokenMarker.KEYWORD,  "END_UNION",     true);
			END_VAR = new BracketNode(AbstractTokenMarker.KEYWORD,    "END_VAR",       true);
			END_WHILE = new BracketNode(AbstractTokenMarker.KEYWORD,  "END_WHILE",     true);
			EXIT = new BracketNode(AbstractTokenMarker.KEYWORD,       "EXIT",          false);
			FOR = new BracketNode(AbstractTokenMarker.KEYWORD,        "FOR",           true);
			IF = new BracketNode(AbstractTokenMarker.KEYWORD,         "IF",            true);
			REPEAT = new BracketNode(AbstractTokenMarker.KEYWORD,     "REPEAT",        true);
			STRUCT = new BracketNode(AbstractTokenMarker.KEYWORD,     "STRUCT",        true);
			TYPE = new BracketNode(AbstractTokenMarker.KEYWORD,       "TYPE",          true);
			UNION = new BracketNode(AbstractTokenMarker.KEYWORD,      "UNION",         true);
			VAR = new BracketNode(AbstractTokenMarker.KEYWORD,        "VAR",           true);
			VAR_ACCESS = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_ACCESS",    true);
			VAR_CONFIG = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_CONFIG",    true);
			VAR_EXTERNAL = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_EXTERNAL", true);
			VAR_GLOBAL = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_GLOBAL",    true);
			VAR_INPUT = new BracketNode(AbstractTokenMarker.KEYWORD,  "VAR_INPUT",     true);
			VAR_IN_OUT = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_IN_OUT",    true);
			VAR_OUTPUT = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_OUTPUT",    true);
			VAR_TEMP = new BracketNode(AbstractTokenMarker.KEYWORD,   "VAR_TEMP",      true);
			VAR_STAT = new BracketNode(AbstractTokenMarker.KEYWORD,   "VAR_STAT",      true);
			WHILE = new BracketNode(AbstractTokenMarker.KEYWORD,      "WHILE",         true);
			TRY = new BracketNode(AbstractTokenMarker.KEYWORD,        "__TRY",         true);
			CATCH = new BracketNode(AbstractTokenMarker.KEYWORD,      "__CATCH",       true);
			FINALLY = new BracketNode(AbstractTokenMarker.KEYWORD,    "__FINALLY",     true);
			ENDTRY = new BracketNode(AbstractTokenMarker.KEYWORD,     "__ENDTRY",      true);

			// Temporary lists that collect the links in the order of the AddLink calls; they are
			// turned into the ForwardNodes and BackwardNodes arrays at the end.
			Dictionary<BracketNode, List<BracketNode>> allForwardNodes = new Dictionary<BracketNode, List<BracketNode>>();
			Dictionary<BracketNode, List<BracketNode>> allBackwardNodes = new Dictionary<BracketNode, List<BracketNode>>();
			ALL_BRACKET_NODES = new Dictionary<Id, BracketNode>();

			AddLink(LPAREN, RPAREN,         allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(LBRACKET, RBRACKET,     allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			AddLink(CASE, END_CASE,         allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			// ELSE is both an end and a start: it follows IF or ELSIF and is itself closed by
			// END_IF or END_CASE.
			AddLink(ELSE, END_IF,           allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(ELSE, END_CASE,         allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(IF, ELSE,               allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(IF, ELSIF,              allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(IF, END_IF,             allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			// ELSIF links to itself so that any number of ELSIF branches can follow each other
			// before ELSE or END_IF.
			AddLink(ELSIF, ELSIF,           allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(ELSIF, ELSE,            allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(ELSIF, END_IF,          allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			AddLink(FOR, END_FOR,           allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			// EXIT and CONTINUE were created with isBlock false; linking them from each loop start
			// gives EXIT.BackwardNodes = [FOR, REPEAT, WHILE].
			AddLink(FOR, EXIT,              allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(FOR, CONTINUE,          allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			AddLink(REPEAT, END_REPEAT,     allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(REPEAT, EXIT,           allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(REPEAT, CONTINUE,       allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			AddLink(WHILE, END_WHILE,       allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(WHILE, EXIT,            allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(WHILE, CONTINUE,        allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			AddLink(STRUCT, END_STRUCT,     allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(UNION, END_UNION,       allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(TYPE, END_TYPE,         allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			// Every VAR section kind closes with the same END_VAR, so END_VAR.BackwardNodes ends
			// up listing all ten VAR starts in the order added here.
			AddLink(VAR, END_VAR,           allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_ACCESS, END_VAR,    allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_CONFIG, END_VAR,    allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_EXTERNAL, END_VAR,  allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_GLOBAL, END_VAR,    allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_INPUT, END_VAR,     allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_IN_OUT, END_VAR,    allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_OUTPUT, END_VAR,    allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_TEMP, END_VAR,      allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(VAR_STAT, END_VAR,      allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			// TRY can be followed by CATCH, FINALLY or ENDTRY, CATCH by FINALLY or ENDTRY, and
			// FINALLY only by ENDTRY.
			AddLink(TRY, CATCH,             allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(TRY, ENDTRY,            allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(TRY, FINALLY,           allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(CATCH, ENDTRY,          allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(CATCH, FINALLY,         allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);
			AddLink(FINALLY, ENDTRY,        allForwardNodes, allBackwardNodes, ALL_BRACKET_NODES);

			// Array order follows the AddLink order, for example IF.ForwardNodes = [ELSE, ELSIF,
			// END_IF]. A node that never appears as a start keeps ForwardNodes null (END_IF, for
			// example). A node that never appears as an end keeps BackwardNodes null (IF, for
			// example).
			foreach (KeyValuePair<BracketNode, List<BracketNode>> node in allForwardNodes)
				node.Key.ForwardNodes = node.Value.ToArray();

			foreach (KeyValuePair<BracketNode, List<BracketNode>> node in allBackwardNodes)
				node.Key.BackwardNodes = node.Value.ToArray();
		}

		/// <summary>
		/// Appends endNode to startNode's forward list and startNode to endNode's backward list,
		/// creating each list on first use. Calling it twice with the same pair would add the
		/// entries twice. The lookup assignment overwrites the same key with the same instance, so
		/// registering a node again changes nothing.
		/// </summary>
		private static void AddLink(BracketNode startNode, BracketNode endNode,
			Dictionary<BracketNode, List<BracketNode>> allForwardNodes,
			Dictionary<BracketNode, List<BracketNode>> allBackwardNodes,
			Dictionary<Id, BracketNode> allNodes
			)
		{
			List<BracketNode> nodes;

			// start node -> list of end nodes
			allForwardNodes.TryGetValue(startNode, out nodes);
			if (null == nodes)
			{
				nodes = new List<BracketNode>();
				allForwardNodes[startNode] = nodes;
			}
			nodes.Add(endNode);

			// end node -> list of start nodes
			allBackwardNodes.TryGetValue(endNode, out nodes);
			if (null == nodes)
			{
				nodes = new List<BracketNode>();
				allBackwardNodes[endNode] = nodes;
			}
			nodes.Add(startNode);

			// all nodes: key -> node
			allNodes[new Id(startNode)] = startNode;
			allNodes[new Id(endNode)] = endNode;
		}


		/// <summary>
		/// Private, so the static constructor is the only place nodes are created and the set of
		/// nodes is closed.
		/// </summary>
		private BracketNode(byte tokenId, string text, bool isBlock)
		{
			TokenId = tokenId;
			Text = text;
			IsBlock = isBlock;
		}



		internal byte TokenId { get; private set; }

		internal string Text { get; private set; }

		/// <summary>
		/// False only for CONTINUE and EXIT; every other node is marked as a block.
		/// </summary>
		internal bool IsBlock { get; private set; }

		internal BracketNode[] ForwardNodes { get; private set; }

		internal BracketNode[] BackwardNodes { get; private set; }
		

		public override bool Equals(object obj)
		{
			// Reference identity is enough because each token has exactly one instance; the
			// dictionaries keyed by BracketNode in the static constructor rely on this.
			return object.ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			// Text-based hash stays consistent with reference equality, since one instance always
			// has one text.
			return Text.GetHashCode();
		}

		public override string ToString()
		{
			return Text;
		}



		/// <summary>
		/// Returns null when no node has this token id and text, for example a keyword text passed
		/// with the operator token id. The text is compared case-insensitively through the Id
		/// constructor and must not be null.
		/// </summary>
		internal static BracketNode Get(byte tokenId, string text)
		{
			BracketNode node;
			ALL_BRACKET_NODES.TryGetValue(new Id(tokenId, text), out node);
			return node;
		}
	}
}
