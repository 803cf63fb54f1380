/*
 * Orders geometric elements into one travel sequence that starts near a given point and joins
 * elements whose endpoints touch. Each element becomes a Node with two docks, its start point and
 * its end point, and CreateGraph links docks of different nodes that lie within eps of each other.
 * CreateConnectedBlocks then repeatedly picks an entry dock near the current position with
 * FindNextStartNode. FollowConnectedPath walks the chain from that dock, removing each visited
 * node from the Graph and reversing elements entered at their end, with a connecting move before
 * each chain. PostProcess closes the remaining gaps and bends MOVTYP 10 entries' end vectors
 * toward their neighbours' tangents.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    public static class DXFSorter
    {
        /// <summary>
        /// An undirected link between a dock of one node and a dock of another. Being a struct, it
        /// is compared by field values, so List.Remove finds it by its node references and dock
        /// types.
        /// </summary>
        private struct Edge
        {
            private Dock d1; 
            private Dock d2;

            public Edge(Dock d1_, Dock d2_)
            {
                // A self-link would make a node its own neighbour; CreateGraph avoids this by
                // marking the current node Gray before it searches.
                Trace.Assert(!ReferenceEquals(d1_.n, d2_.n));
                this.d1 = d1_;
                this.d2 = d2_;
            }

            public Edge(Node n1, Dock.Type t1, Node n2, Dock.Type t2)
                : this(new Dock(n1, t1), new Dock(n2, t2))
            {
            }

            public Dock D1 
            { 
                get { return d1; } 
            }

            public Dock D2
            {
                get { return d2; }
            }
        }

        /// <summary>
        /// A node paired with one of its two endpoints; GetPos yields that endpoint's coordinates
        /// and serves as the key of the spatial tree.
        /// </summary>
        private struct Dock
        {
            public Node n;
            public Type t;

            public Dock(Node nn, Type tt)
            {
                n = nn;
                t = tt;
            }

            public static Vector3 GetPos(Dock d)
            {
                return d.t == Type.START ? d.n.StartPos : d.n.EndPos;
            }

            public enum Type
            {
                START, END
            }
        }

        /// <summary>
        /// startEdges and endEdges hold the links that touch the element's start point and end
        /// point. Color is White until CreateGraph has handled the node, Gray afterwards, and Black
        /// once the node has been removed during the path search.
        /// </summary>
        private class Node
        {
            public List<Edge> startEdges;
            public List<Edge> endEdges;
            public GElement elem;

            private EColor m_color;

            public Node(GElement e)
            {
                elem = e;
                startEdges = new List<Edge>();
                endEdges = new List<Edge>();
                m_color = EColor.White;
            }

            public Vector3 StartPos
            {
                get
                {
                    // Requires a non-empty GeoInfos list: the start is the first entry's START_POS
                    // and the end is the last entry's DEST_POS.
                    return GeoHelpers.PI2Vec(elem.GeoInfos[0].START_POS);
                }
            }

            public Vector3 EndPos
            {
                get
                {
                    return GeoHelpers.PI2Vec(elem.GeoInfos[elem.GeoInfos.Count - 1].DEST_POS);
                }
            }

            public EColor Color
            {
                get { return m_color; }
                set { m_color = value; }
            }

            public int Id
            {
                get
                {
                    return elem.GeoInfos[0].OBJ_NR;
                }
            }

            internal void AddEdge(Edge e, Dock.Type t)
            {
                if(t == Dock.Type.START)
                {
                    startEdges.Add(e);
                }
                else
                {
                    endEdges.Add(e);
                }
            }

            public enum EColor
            {
                White, Gray, Black
            }
        }

        /// <summary>
        /// m_nodes keeps every node, removed ones included, so code scanning Nodes must skip Black
        /// nodes; m_nNodes counts only the nodes not yet removed.
        /// </summary>
        private class Graph
        {
            private int m_nNodes;
            private List<Node> m_nodes;

            public Graph(List<Node> nodes)
            {
                m_nNodes = nodes.Count;
                m_nodes = nodes;
            }

            /// <summary>
            /// Unlinks n from its neighbours' lists but leaves n's own lists intact, which
            /// FollowConnectedPath relies on when it reads the outgoing edges after the removal.
            /// Afterwards no remaining node holds an edge to a Black node.
            /// </summary>
            public void RemoveNode(Node n)
            {
                Trace.Assert(n != null && Count > 0);
                Trace.Assert(n.Color != Node.EColor.Black);
                n.Color = Node.EColor.Black;
                Dock od;
                foreach (Edge e in Fun.Join(n.startEdges, n.endEdges))
                {
                    od = GetOtherNode(n, e);
                    if (od.t == Dock.Type.START)
                    {
                        od.n.startEdges.Remove(e);
                    }
                    else
                    {
                        od.n.endEdges.Remove(e);
                    }
                }

                --m_nNodes;
            }

            public int Count 
            {
                get { return m_nNodes; }
            }

            public List<Node> Nodes
            {
                get { return m_nodes; }
            }
        }

        /// <summary>
        /// Returns null if the callback reports an abort after any of the three phases. eps is the
        /// distance within which endpoints count as touching, while the gap threshold passed to
        /// PostProcess is fixed at 1e-6.
        /// </summary>
        public static List<IGeoInfo> Sort(List<GElement> elems, Vector3 vStart, double eps, Logger log, IProgressCallback cb)
        {
            log(LogEntry.INFO, -1, "Sorting elements ...");

            Trace.Assert(eps >= 0.0);

            Stopwatch sw = new Stopwatch();
            sw.Start();
            Graph g = CreateGraph(elems, eps, log, cb);
            sw.Stop();
            if (cb.Aborting)
            {
                return null;
            }

            Stopwatch sw2 = new Stopwatch();
            sw2.Start();
            List<IGeoInfo> result = CreateConnectedBlocks(g, vStart, log, cb);
            sw2.Stop();
            if (cb.Aborting)
            {
                return null;
            }

            Stopwatch sw3 = new Stopwatch();
            sw3.Start();
            PostProcess(result, vStart, 1e-6, cb);
            sw3.Stop();
            if (cb.Aborting)
            {
                return null;
            }

            log(LogEntry.INFO, -1, string.Format("  <*Time*> graph         : {0}", sw.Elapsed));
            log(LogEntry.INFO, -1, string.Format("  <*Time*> blocks        : {0}", sw2.Elapsed));
            log(LogEntry.INFO, -1, string.Format("  <*Time*> postprocessing: {0}", sw3.Elapsed));

            log(LogEntry.INFO, -1, "Sorting finished, created " + result.Count + " GeoInfo(s)");
            return result;
        }

        private static List<IGeoInfo> CreateConnectedBlocks(Graph g, Vector3 vStart, Logger log, IProgressCallback cb)
        {
            cb.NextTask(Strings.DXFSortConnectTask, g.Count, Strings.DXFSortUnits);
           
            int i = 1;
            Vector3 vPos = vStart;
            List<IGeoInfo> result = new List<IGeoInfo>();

            //  Loop until all nodes are visited
            while (g.Count != 0 && !cb.Aborting)
            {
                //  Find suitable starting edge/node for path
                Dock start = FindNextStartNode(g, vPos);

                //  Visit each node as long as it is connected
                List<IGeoInfo> gis = FollowConnectedPath(g, start, ref vPos);
                // Paths are appended in the order they are found, each beginning with its
                // connecting move from the previous path's end.
                result.AddRange(gis);

                cb.TaskProgress("Path " + i, gis.Count);
                ++i;
            }

            log(LogEntry.INFO, -1, "Created " + (i - 1) + " path(s)");
            return result;
        }

        /// <summary>
        /// First pass: wherever an entry's end and the next entry's start lie more than eps apart,
        /// the end is moved onto the next start if ModifyDestPoint allows it; otherwise a straight
        /// GeoInfo(100, ...) connector is inserted. The second pass adjusts MOVTYP 10 entries that
        /// border entries of another MOVTYP.
        /// </summary>
        private static void PostProcess(List<IGeoInfo> queue, Vector3 vStart, double eps, IProgressCallback cb)
        {
            int i;

            // The total is one tick per iteration of both passes over the initial list: for 5
            // entries, 4 + 3 = 7.
            cb.NextTask(Strings.DXFSortPostProcTask, queue.Count * 2 - 3, Strings.DXFSortUnits);

            for (i = 0; i + 1 < queue.Count && !cb.Aborting; ++i)
            {
                cb.TaskProgress("GeoInfo " + i);
                Vector3 v1 = GeoHelpers.PI2Vec(queue[i].DEST_POS);
                Vector3 v2 = GeoHelpers.PI2Vec(queue[i + 1].START_POS);
                if ((v1 - v2).Length() > eps && !queue[i].ModifyDestPoint(v2))
                {
                    // The inserted connector sits at i+1 and ends exactly at v2, so the next
                    // iteration finds no gap there and moves on.
                    GeoInfo gi = new GeoInfo(100, v1, v2);
                    gi.CalcLength();
                    queue.Insert(i + 1, gi);
                }
            }

            // Starts at 1 and stops before the last entry, because each check needs both a
            // predecessor and a successor.
            for (i = 1; i + 1 < queue.Count && !cb.Aborting; ++i)
            {
                cb.TaskProgress("GeoInfo " + i);
                IGeoInfo gic = queue[i];
                // Between the two Transf calls the P3, P7, P11 triple is handled as a vector. It
                // takes the direction of the predecessor's tangent at 1.0 and keeps its own
                // length, so a vector of length 2 beside a tangent (0, 5, 0) becomes (0, 2, 0).
                if (queue[i - 1].MOVTYP != 10 && gic.MOVTYP == 10)
                {
                    gic.TransfSplPH();

                    Vector3 v1 = new Vector3(gic.P3, gic.P7, gic.P11);
                    Vector3 t1 = queue[i - 1].GetTangent(1.0);
                    Vector3 v2 = t1.Normalized() * v1.Length();
                    gic.P3 = v2.x;
                    gic.P7 = v2.y;
                    gic.P11 = v2.z;

                    gic.TransfSplHP();
                    gic.CalcLength();
                }
                // The same is done for the P4, P8, P12 triple against the successor's tangent at
                // 0.0; an entry lying between two entries of another MOVTYP gets both ends
                // adjusted.
                if (queue[i + 1].MOVTYP != 10 && gic.MOVTYP == 10)
                {
                    gic.TransfSplPH();

                    Vector3 v1 = new Vector3(gic.P4, gic.P8, gic.P12);
                    Vector3 t1 = queue[i + 1].GetTangent(0.0);
                    Vector3 v2 = t1.Normalized() * v1.Length();
                    gic.P4 = v2.x;
                    gic.P8 = v2.y;
                    gic.P12 = v2.z;

                    gic.TransfSplHP();
                    gic.CalcLength();
                }
            }
        }

        /// <summary>
        /// Walks one chain from start. It appends a connector from vPos to the entry point, then
        /// each element's GeoInfos in travel order, and returns with vPos set to where the chain
        /// ends. The returned list always holds at least the connector.
        /// </summary>
        private static List<IGeoInfo> FollowConnectedPath(Graph g, Dock start, ref Vector3 vPos)
        {
            List<IGeoInfo> result = new List<IGeoInfo>();

            //  Add edge from current point to start node
            Vector3 vNextPt = start.t == Dock.Type.START ? start.n.StartPos : start.n.EndPos;
            GeoInfo gi = new GeoInfo(100, vPos, vNextPt);
            gi.CalcLength();
            result.Add(gi);

            Dock d = start;
            bool bStop = false;
            while (!bStop)
            {
                // Entering at START runs the element forward and leaves it at its end, so the next
                // neighbour comes from endEdges; entering at END runs it reversed and leaves
                // through startEdges. The list is read before RemoveNode, which does not change
                // it.
                List<Edge> edges = d.t == Dock.Type.START ? d.n.endEdges : d.n.startEdges;
                result.AddRange(ToQueue(d));
                g.RemoveNode(d.n);
                if (edges.Count == 0)
                {
                    bStop = true;
                }
                else
                {
                    //  Just take first, two can never exist on the right Hamilton path
                    Edge e = edges[0];
                    Trace.Assert(ReferenceEquals(e.D1.n, d.n) || ReferenceEquals(e.D2.n, d.n));
                    // The neighbour's dock on this edge becomes the entry point of the next
                    // element, which also fixes that element's direction.
                    d = ReferenceEquals(e.D1.n, d.n) ? e.D2 : e.D1;
                    // This holds because RemoveNode strips links to removed nodes from their
                    // neighbours' lists.
                    Trace.Assert(d.n.Color != Node.EColor.Black);
                }
            }

            //  Store position for next iteration
            Trace.Assert(result.Count != 0);
            vPos = GeoHelpers.PI2Vec(result[result.Count - 1].DEST_POS);
            return result;
        }

        /// <summary>
        /// Chooses the entry dock for the next chain. Nodes whose start and end link counts differ,
        /// or that have no links at all, are preferred, so chains tend to begin at a loose end, and
        /// among them the nearest qualifying dock wins. Only when no such node remains is the
        /// nearest dock of any other remaining node used, as happens for closed loops.
        /// </summary>
        private static Dock FindNextStartNode(Graph g, Vector3 vPos)
        {
            Trace.Assert(g.Count != 0);

            //  Find node with minimal distance to current point
            int iMinD12Node = -1;
            Dock.Type dtMinD12Type = Dock.Type.START;
            double dMinD12 = 0.0;

            //  Remember nodes with passable edge dockings
            int iMinD12dxNode = -1;
            double dMinD12dx = 0.0;
            Dock.Type dtMinD12dxType = Dock.Type.START;

            for (int i = 0; i != g.Nodes.Count; ++i)
            {
                Node n = g.Nodes[i];
                if(n.Color != Node.EColor.Black)
                {
                    int iStarts = n.startEdges.Count;
                    int iEnds = n.endEdges.Count;

                    double dS = (n.StartPos - vPos).Length();
                    double dE = (n.EndPos - vPos).Length();
                    // Example: in an open chain A-B-C, A has no start links and one end link. The
                    // Odd(iEnds) branch therefore picks entry at START, and the walk goes A, B, C.
                    // When both counts share a parity (both odd, both even but unequal, or both
                    // zero), either dock can serve and the closer one is taken.
                    if (iStarts != iEnds || iStarts == 0 && iEnds == 0)
                    {
                        // With an odd start count and an even end count, entering at END makes the
                        // walk leave through the start side, so the distance is measured to
                        // EndPos.
                        if(Odd(iStarts) && Even(iEnds))
                        {
                            if (iMinD12dxNode == -1 || dE < dMinD12dx)
                            {
                                iMinD12dxNode = i;
                                dMinD12dx = dE;
                                dtMinD12dxType = Dock.Type.END;
                            }
                        }
                        else if (Odd(iEnds) && Even(iStarts))
                        {
                            if (iMinD12dxNode == -1 || dS < dMinD12dx)
                            {
                                iMinD12dxNode = i;
                                dMinD12dx = dS;
                                dtMinD12dxType = Dock.Type.START;
                            }
                        }
                        else
                        {
                            if (iMinD12dxNode == -1 || dS < dMinD12dx)
                            {
                                iMinD12dxNode = i;
                                dMinD12dx = dS;
                                dtMinD12dxType = Dock.Type.START;
                            }
                            if (iMinD12dxNode == -1 || dE < dMinD12dx)
                            {
                                iMinD12dxNode = i;
                                dMinD12dx = dE;
                                dtMinD12dxType = Dock.Type.END;
                            }
                        }
                    }
                    else
                    {
                        // Balanced nodes, such as each element of a closed loop with one start
                        // link and one end link. The strict < keeps START when both distances tie.
                        if (iMinD12Node == -1 || dS < dMinD12)
                        {
                            iMinD12Node = i;
                            dMinD12 = dS;
                            dtMinD12Type = Dock.Type.START;
                        }
                        if (iMinD12Node == -1 || dE < dMinD12)
                        {
                            iMinD12Node = i;
                            dMinD12 = dE;
                            dtMinD12Type = Dock.Type.END;
                        }
                    }
                }
            }

            //  Prefer with dxing edges
            if (iMinD12dxNode != -1)
            {
                return new Dock(g.Nodes[iMinD12dxNode], dtMinD12dxType);
            }
            else
            {
                Trace.Assert(iMinD12Node != -1);
                return new Dock(g.Nodes[iMinD12Node], dtMinD12Type);
            }
        }

        /// <summary>
        /// Builds the graph by querying a spatial tree over all 2n docks. For each node in list
        /// order, the cube of half-width eps around each endpoint is searched, and hits are kept
        /// only within Euclidean distance eps. Only White nodes, not yet processed, are linked, so
        /// each touching pair of docks gets one Edge shared by both nodes' lists, and the current
        /// node, already Gray, never links to itself.
        /// </summary>
        private static Graph CreateGraph(List<GElement> elems, double eps, Logger log, IProgressCallback cb)
        {
            Trace.Assert(eps >= 0.0);

            cb.NextTask(Strings.DXFSortCreateGraphTask, elems.Count, Strings.DXFSortUnits);
            List<Node> nodes = new List<Node>(elems.Count);
            foreach (GElement e in elems)
            {
                nodes.Add(new Node(e));
            }

            //  Create node partition tree
            ICollection<Dock> ds =
                Fun.CollFromEnum<Dock>(nodes.Count * 2, Fun.Join(
                    Fun.Map((Node n) => new Dock(n, Dock.Type.START), nodes),
                    Fun.Map((Node n) => new Dock(n, Dock.Type.END), nodes)));
            TDTree<Dock> tr = new TDTree<Dock>(ds, Dock.GetPos);

            // The cube is a quick pre-filter; points in its corners lie farther than eps away and
            // are dropped by the distance check.
            Vector3 vEps = new Vector3(eps, eps, eps);
            int iEdges = 0;
            for (int i = 0; i != nodes.Count && !cb.Aborting; ++i)
            {
                cb.TaskProgress("Node " + (i + 1), 1);
                Node n = nodes[i];
                n.Color = Node.EColor.Gray;
                Vector3 vs = n.StartPos;
                Vector3 ve = n.EndPos;
                BBox cs = new BBox(vs - vEps, vs + vEps);
                BBox ce = new BBox(ve - vEps, ve + vEps);

                //  Find nodes within either eps-cube
                IEnumerable<Dock> dss = tr.GetElemsInCube(cs);
                foreach (Dock dd in dss)
                {
                    if (dd.n.Color == Node.EColor.White)    //  ... which are not already added
                    {
                        //  Check, by euklidean distance, whether point lies within eps sphere
                        Vector3 vd = Dock.GetPos(dd) - vs;
                        if (vd.Length() <= eps)
                        {
                            // The edge goes into the list that matches each dock it touches: the
                            // current node's start list and the other node's start or end list.
                            Edge e = new Edge(dd.n, dd.t, n, Dock.Type.START);
                            n.startEdges.Add(e);
                            dd.n.AddEdge(e, dd.t);
                            ++iEdges;
                        }
                    }
                }

                IEnumerable<Dock> dse = tr.GetElemsInCube(ce);
                foreach (Dock dd in dse)
                {
                    if (dd.n.Color == Node.EColor.White)    //  ... which are not already added
                    {
                        //  Check, by euklidean distance, whether point lies within eps sphere
                        Vector3 vd = Dock.GetPos(dd) - ve;
                        if (vd.Length() <= eps)
                        {
                            Edge e = new Edge(dd.n, dd.t, n, Dock.Type.END);
                            n.endEdges.Add(e);
                            dd.n.AddEdge(e, dd.t);
                            ++iEdges;
                        }
                    }
                }
            }

            log(LogEntry.INFO, -1, "Created " + iEdges + " edge(s)");
            return new Graph(nodes);            
        }

        /// <summary>
        /// Writes the graph in SerializeGraph's text form to stFilePath through a memory buffer,
        /// and logs the Base64 form of the MD5 value that DLH.CalcMD5 returns for that buffer.
        /// </summary>
        private static void SerializeGraphToFile(Graph g, string stFilePath, Logger log)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ms, System.Text.Encoding.ASCII))
                {
                    SerializeGraph(g, sw);
                    sw.Flush();

                    byte[] md5 = DLH.CalcMD5(ms);

                    using (System.IO.FileStream fs = new System.IO.FileStream(stFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        ms.WriteTo(fs);
                    }

                    log(LogEntry.INFO, -1, string.Format("Wrote graph to file '{0}', MD5: {1}", stFilePath, System.Convert.ToBase64String(md5)));
                }
            }
        }

        /// <summary>
        /// Writes one line per node, sorted by Id, listing the neighbour Ids at each endpoint in
        /// ascending order, e.g. "7: start(3, 12) end()". The sorting makes the output independent
        /// of list order.
        /// </summary>
        private static void SerializeGraph(Graph g, System.IO.TextWriter tw)
        {
            IList<Node> ln = Fun.Sorted<Node>(CmpNodes, g.Nodes);
            foreach (Node n in ln)
            {
                string stStart = EdgeListToStr(n, n.startEdges);
                string stEnd = EdgeListToStr(n, n.endEdges);
                tw.WriteLine(string.Format("{0}: start({1}) end({2})", n.Id, stStart, stEnd));
            }
        }

        /// <summary>
        /// Neighbour Ids are joined with ", " by folding Intersperse over the sorted list; a node
        /// with no links there yields "".
        /// </summary>
        private static string EdgeListToStr(Node n, IEnumerable<Edge> edges)
        {
            IList<Edge> es = Fun.Sorted<Edge>((e1, e2) => CmpEdges(n, e1, e2), edges);
            if (es.Count != 0)
            {
                return Fun.Foldl1(Fun.Map((Edge e) => GetOtherNode(n, e).n.Id.ToString(), "", es), Intersperse(", "));
            }
            else
            {
                return "";
            }
        }

        private static Fun2<string, string, string> Intersperse(string stDelim)
        {
            return (st1, st2) => st1 + stDelim + st2;
        }

        /// <summary>
        /// Ids come from the OBJ_NR of each element's first GeoInfo; equal Ids compare as 0.
        /// </summary>
        private static int CmpNodes(Node nd1, Node nd2)
        {
            return nd1.Id < nd2.Id ? -1 : (nd1.Id > nd2.Id ? 1 : 0);
        }

        private static int CmpEdges(Node nd, Edge e1, Edge e2)
        {
            return CmpNodes(GetOtherNode(nd, e1).n, GetOtherNode(nd, e2).n);
        }

        /// <summary>
        /// Returns the dock at the far end of e as seen from n, and asserts that n is one of e's
        /// two nodes.
        /// </summary>
        private static Dock GetOtherNode(Node n, Edge e)
        {
            Trace.Assert(ReferenceEquals(e.D1.n, n) || ReferenceEquals(e.D2.n, n));
            return ReferenceEquals(e.D1.n, n) ? e.D2 : e.D1;
        }

        /// <summary>
        /// Tests the lowest bit; the counts passed here are list sizes and never negative.
        /// </summary>
        private static bool Odd(int a)
        {
            return (a & 1) == 1;
        }

        private static bool Even(int a)
        {
            return (a & 1) == 0;
        }

        /// <summary>
        /// Builds a new list in reverse order with each GeoInfo reversed, so travel runs from the
        /// element's original end to its original start.
        /// </summary>
        private static List<IGeoInfo> Reverse(List<IGeoInfo> gis)
        {
            Trace.Assert(gis.Count != 0);
            List<IGeoInfo> result = new List<IGeoInfo>();
            for (int i = gis.Count - 1; i >= 0; --i)
            {
                result.Add(gis[i].Reverse());
            }

            return result;
        }

        /// <summary>
        /// Entry at START returns the element's own GeoInfos list rather than a new one; the caller
        /// copies its entries with AddRange.
        /// </summary>
        private static List<IGeoInfo> ToQueue(Dock d)
        {
            return d.t == Dock.Type.START ? d.n.elem.GeoInfos : Reverse(d.n.elem.GeoInfos);
        }
    }
}
