// Stand-in of the host (IDE core) plug-in of the CNC function block library (IFBAccess): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The CNC function block library as the CNC editor uses it offline: its path preprocessing blocks (each a filter
    /// that passes the path elements on unchanged: the stand-in does not bend the path), their configurations written
    /// to and read from a text, the source and counter of the pipeline, a simulator running the configured blocks, and
    /// an interpolator running along each element on the straight line from its start to its end at the element's
    /// velocity (units per second; 1 where none is given), one step per cycle.
    /// </summary>
    [TypeGuid("{e463e1fa-94f1-4bf4-aab6-700ddf6f090a}")]
    public class CNCFunctionBlocks : IFBAccess2
    {
        const string FORMAT = "FBCFG1";

        readonly BlockFactory _factory = new BlockFactory();

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public IFBFactory Factory
        {
            get { return _factory; }
        }

        public IFBConfigPersistor CreatePersistor()
        {
            return new Persistor();
        }

        public IFBProducer CreateSource(IEnumerable<IGeoData> elements, int queueCapacity)
        {
            return new Source(elements, queueCapacity);
        }

        public IFBCounter CreateCounter(int queueCapacity)
        {
            return new Filter("Counter", queueCapacity);
        }

        public IFBInterpolator CreateInterpolator(long ipoTimeMikros, IpoVelocityMode velocityMode)
        {
            return new Interpolator(ipoTimeMikros);
        }

        public IFBInterpolator CreateInterpolator2(long ipoTimeMikros, IpoVelocityMode velocityMode, double jerkMax)
        {
            return new Interpolator(ipoTimeMikros);
        }

        public IFBSimulator CreateSimulator()
        {
            return new Simulator();
        }

        class Queue : IOutQueue
        {
            readonly LinkedList<IGeoData> _items = new LinkedList<IGeoData>();
            readonly int _capacity;

            public Queue(int capacity)
            {
                _capacity = Math.Max(1, capacity);
            }

            public bool Full { get { return _items.Count >= _capacity; } }
            public bool EndOfList { get; set; }
            public int Count { get { return _items.Count; } }
            public void Enqueue(IGeoData item) { _items.AddLast(item); }
            public IGeoData Peek() { return _items.Count == 0 ? null : _items.First.Value; }

            public IGeoData Dequeue()
            {
                if (_items.Count == 0)
                    return null;
                IGeoData first = _items.First.Value;
                _items.RemoveFirst();
                return first;
            }
        }

        class Source : IFBProducer
        {
            readonly IEnumerator<IGeoData> _elements;
            readonly Queue _queue;

            public Source(IEnumerable<IGeoData> elements, int capacity)
            {
                _elements = (elements ?? new IGeoData[0]).GetEnumerator();
                _queue = new Queue(capacity);
            }

            public IOutQueue GetOutQueue() { return _queue; }

            public void Run()
            {
                while (!_queue.Full && !_queue.EndOfList)
                {
                    if (_elements.MoveNext())
                        _queue.Enqueue(_elements.Current);
                    else
                        _queue.EndOfList = true;
                }
            }
        }

        /// <summary>A block of the pipeline: passes the elements of the stage before on, unchanged, and counts them.</summary>
        class Filter : IFBCounter
        {
            readonly Queue _queue;
            IFBProducer _producer;

            public Filter(string stName, int capacity)
            {
                Name = stName;
                _queue = new Queue(capacity);
            }

            public string Name { get; }
            public int NumGeoInfos { get; private set; }
            public IOutQueue GetOutQueue() { return _queue; }
            public void Connect(IFBProducer producer) { _producer = producer; }

            public void Run()
            {
                if (_producer == null)
                    throw new FBException("The block " + Name + " is not connected.");
                IOutQueue input = _producer.GetOutQueue();
                while (!_queue.Full && input.Count > 0)
                {
                    _queue.Enqueue(input.Dequeue());
                    NumGeoInfos++;
                }
                _queue.EndOfList = input.EndOfList && input.Count == 0;
            }
        }

        class Simulator : IFBSimulator
        {
            List<IFBConfigData> _configs = new List<IFBConfigData>();
            IEnumerable<IGeoData> _elements = new IGeoData[0];
            IFBFactory _factory;
            int _capacity = 1;

            public void Init(IEnumerable<IFBConfigData> configs, int queueCapacity, IPosData startPosition, IEnumerable<IGeoData> elements, IFBFactory factory)
            {
                _configs = (configs ?? new IFBConfigData[0]).Where(c => c != null).ToList();
                _capacity = Math.Max(1, queueCapacity);
                _elements = elements ?? new IGeoData[0];
                _factory = factory;
            }

            public IEnumerable<IGeoData> Run()
            {
                IFBProducer last = new Source(_elements, _capacity);
                var stages = new List<IFBProducer> { last };
                foreach (IFBConfigData config in _configs)
                {
                    IFBFilter filter = _factory == null ? null : _factory.Create(_capacity, config);
                    if (filter == null)
                        continue;
                    filter.Connect(last);
                    stages.Add(filter);
                    last = filter;
                }
                IOutQueue output = last.GetOutQueue();
                while (true)
                {
                    foreach (IFBProducer stage in stages)
                        stage.Run();
                    while (output.Count > 0)
                        yield return output.Dequeue();
                    if (output.EndOfList)
                        yield break;
                }
            }
        }

        class Interpolator : IFBInterpolator
        {
            readonly double _dCycle;
            IFBProducer _producer;
            IGeoData _current;
            double _dOnElement;
            double _dWay;
            bool _bDone;

            public Interpolator(long ipoTimeMikros)
            {
                if (ipoTimeMikros <= 0)
                    throw new ArgumentOutOfRangeException("ipoTimeMikros");
                _dCycle = ipoTimeMikros / 1e6;
                SetPosition = new PosData(0, 0, 0);
                Tangent = new PosData(0, 0, 0);
            }

            public IPosData SetPosition { get; private set; }
            public IpoStatus Status { get; private set; }
            public double Velocity { get; private set; }
            public IVector3 Tangent { get; private set; }
            public double WayPos { get { return _dWay; } }
            public int CurrentSourceLine { get; private set; }
            public void Connect(IFBProducer producer) { _producer = producer; }
            public bool Done() { return _bDone; }

            public void Run()
            {
                if (_producer == null)
                    throw new FBException("The interpolator is not connected.");
                IOutQueue input = _producer.GetOutQueue();
                if (_current == null)
                {
                    _current = input.Count > 0 ? input.Peek() : null;
                    _dOnElement = 0;
                    if (_current == null)
                    {
                        _bDone = input.EndOfList;
                        Status = IpoStatus.FB_DID_NOT_FINISH;
                        Velocity = 0;
                        return;
                    }
                }
                IPosData start = _current.START_POS_, dest = _current.DEST_POS_;
                double dx = dest.X - start.X, dy = dest.Y - start.Y, dz = dest.Z - start.Z;
                double dLength = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                double dVel = _current.VEL > 0 ? _current.VEL : 1.0;
                double dStep = dVel * _dCycle;
                CurrentSourceLine = _current.SOURCELINE_NR;
                Tangent = dLength > 0 ? new PosData(dx / dLength, dy / dLength, dz / dLength) : new PosData(0, 0, 0);
                if (_dOnElement + dStep >= dLength)
                {
                    _dWay += dLength - _dOnElement;
                    SetPosition = new PosData(dest.X, dest.Y, dest.Z);
                    Velocity = dLength > _dOnElement ? dVel : 0;
                    Status = IpoStatus.DECELERATE;
                    input.Dequeue();
                    _current = null;
                    _bDone = input.EndOfList && input.Count == 0;
                    return;
                }
                _dOnElement += dStep;
                _dWay += dStep;
                double f = _dOnElement / dLength;
                SetPosition = new PosData(start.X + f * dx, start.Y + f * dy, start.Z + f * dz);
                Velocity = dVel;
                Status = IpoStatus.CONSTVEL;
            }
        }

        class PosData : IPosData
        {
            public PosData(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }
            public double[] A { get; } = new double[6];
            public double AA { get; set; }
            public double BB { get; set; }
            public double CC { get; set; }
            public ushort AUXDATA { get; set; } = 7;
            public ushort SPROFILE { get; set; }
        }

        class BlockFactory : IFBFactory
        {
            readonly List<MetaData> _blocks = new List<MetaData>
            {
                new MetaData("SMC_CheckVelocities", "Checks the velocities of the path."),
                new MetaData("SMC_ToolCorr", "Tool radius correction.", new Param("dToolRadius", "Radius of the tool.", 0, 1000, 1)),
                new MetaData("SMC_SmoothPath", "Smooths the corners of the path.", new Param("dEdgeDistance", "Distance from the corner where smoothing starts.", 0, 1000, 1)),
                new MetaData("SMC_RoundPath", "Rounds the corners of the path.", new Param("dRadius", "Radius of the rounding.", 0, 1000, 1)),
                new MetaData("SMC_AvoidLoop", "Removes loops of the path.")
            };

            public IEnumerable<IFBMetaData> GetRegisteredFBs() { return _blocks.ToArray(); }

            public IFBMetaData GetMetaData(string name) { return _blocks.FirstOrDefault(b => b.GetName() == name); }

            public IFBConfigData GetDefVals(IFBMetaData block)
            {
                if (block == null)
                    throw new ArgumentNullException("block");
                return new ConfigData(block.GetName(), block.GetParameters().Select(p => (IFBParamAss)new ParamAss(p.GetName(), ((Param)p).Default())));
            }

            public IFBConfigData GetDefVals(string blockName)
            {
                IFBMetaData block = GetMetaData(blockName);
                if (block == null)
                    throw new FBException("Unknown function block " + blockName + ".");
                return GetDefVals(block);
            }

            public IFBFilter Create(int queueCapacity, IFBConfigData config)
            {
                return config == null || GetMetaData(config.GetName()) == null ? null : new Filter(config.GetName(), queueCapacity);
            }

            public string GetErrorText(int errorNumber)
            {
                return "Error " + errorNumber.ToString(CultureInfo.InvariantCulture) + " of the CNC function blocks.";
            }
        }

        class MetaData : IFBMetaData
        {
            readonly string _name, _description;
            readonly Param[] _params;

            public MetaData(string name, string description, params Param[] parameters)
            {
                _name = name;
                _description = description;
                _params = parameters;
            }

            public string GetName() { return _name; }
            public string GetDescription() { return _description; }
            public IEnumerable<IFBParam> GetParameters() { return _params; }
        }

        class Param : IFBParam, IParamTypeLReal
        {
            readonly string _name, _description;
            readonly double _min, _max, _default;

            public Param(string name, string description, double min, double max, double def)
            {
                _name = name;
                _description = description;
                _min = min;
                _max = max;
                _default = def;
            }

            public string GetName() { return _name; }
            public string GetDescription() { return _description; }
            public IParamType GetParamType() { return this; }
            public double GetMin() { return _min; }
            public double GetMax() { return _max; }
            public IParamValue Default() { return new LRealValue(this, _default); }
        }

        class LRealValue : IParamValueLReal
        {
            readonly IParamTypeLReal _type;
            readonly double _value;

            public LRealValue(IParamTypeLReal type, double value)
            {
                _type = type;
                _value = value;
            }

            public IParamType GetParamType() { return _type; }
            public double GetValue() { return _value; }
            public IParamValue Update(double value) { return new LRealValue(_type, Math.Max(_type.GetMin(), Math.Min(_type.GetMax(), value))); }
            public override string ToString() { return _value.ToString("R", CultureInfo.InvariantCulture); }
        }

        class ParamAss : IFBParamAss
        {
            public ParamAss(string name, IParamValue value)
            {
                Name = name;
                Val = value;
            }

            public string Name { get; }
            public IParamValue Val { get; set; }
        }

        class ConfigData : IFBConfigData
        {
            readonly string _name;
            readonly List<IFBParamAss> _params;

            public ConfigData(string name, IEnumerable<IFBParamAss> parameters)
            {
                _name = name;
                _params = parameters.ToList();
            }

            public string GetName() { return _name; }
            public IEnumerable<IFBParamAss> GetParams() { return _params; }
            public IFBConfigData Clone() { return new ConfigData(_name, _params.Select(p => (IFBParamAss)new ParamAss(p.Name, p.Val))); }
        }

        /// <summary>Writes the configurations as lines "name;param=value;...", below a line naming the format.</summary>
        class Persistor : IFBConfigPersistor
        {
            public string SerializeList(IEnumerable<IFBConfigData> configs)
            {
                var sb = new StringBuilder(FORMAT);
                foreach (IFBConfigData config in configs ?? new IFBConfigData[0])
                {
                    sb.Append('\n').Append(config.GetName());
                    foreach (IFBParamAss p in config.GetParams())
                        sb.Append(';').Append(p.Name).Append('=').Append(Convert.ToString(p.Val is IParamValueLReal ? (object)((IParamValueLReal)p.Val).GetValue() : p.Val, CultureInfo.InvariantCulture));
                }
                return sb.ToString();
            }

            public IEnumerable<IFBConfigData> ParseList(string text, IFBFactory factory)
            {
                string[] lines = (text ?? string.Empty).Split('\n');
                if (lines[0] != FORMAT)
                    throw new FBUnsupportedFormatVersion("The configuration of the function blocks is of another format.");
                var configs = new List<IFBConfigData>();
                foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
                {
                    string[] parts = line.Split(';');
                    IFBConfigData config = factory.GetDefVals(parts[0]);
                    foreach (string part in parts.Skip(1))
                    {
                        int i = part.IndexOf('=');
                        IFBParamAss p = config.GetParams().FirstOrDefault(a => a.Name == part.Substring(0, Math.Max(0, i)));
                        if (p != null && p.Val is IParamValueLReal)
                            p.Val = ((IParamValueLReal)p.Val).Update(double.Parse(part.Substring(i + 1), CultureInfo.InvariantCulture));
                    }
                    configs.Add(config);
                }
                return configs;
            }
        }
    }
}
