// Stand-in for the host system's fluidics analyzer (namespace Mivotor.Common.Utilities.FluidicsAnalyzer): reads the
// fluidic descriptions that devices publish in their "Fluidics" property and searches flow paths between devices.
// A description is a list of statements, separated by ';' or new lines:
//   FlowUnit <devicePath>                         a device that delivers flow
//   Detector <devicePath>                         a detector
//   Valve <devicePath> <propertyName>             a valve; the property holds its position
//   Position <valvePath> <name> <p>-<q> [<r>-<s> ...]  the ports that the valve joins in that position
//   Connect <from> <to>                           a capillary, in the flow direction
// A node is a device path or <devicePath>:<port>; the ports of a valve are <valvePath>:<port>.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivotor.Common.Utilities.FluidicsAnalyzer
{
    /// <summary>A device in the fluidic description.</summary>
    public partial class FluidicDevice
    {
        public FluidicDevice(string devicePath) { DevicePath = devicePath; }

        public string DevicePath { get; private set; }

        /// <summary>True when the node (a device path or device path:port) belongs to this device.</summary>
        public bool Owns(string node)
        {
            return node == DevicePath || node.StartsWith(DevicePath + ":", StringComparison.Ordinal);
        }
    }

    public partial class FluidicValve : FluidicDevice
    {
        public FluidicValve(string devicePath, string propertyName) : base(devicePath) { PropertyName = propertyName; }

        /// <summary>The property of the valve device that holds its position.</summary>
        public string PropertyName { get; private set; }

        /// <summary>Per position name, the pairs of ports that the valve joins.</summary>
        public IDictionary<string, List<Tuple<string, string>>> Positions { get; } =
            new Dictionary<string, List<Tuple<string, string>>>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>The fluidic setup of an instrument, merged from the descriptions of its devices.</summary>
    public partial class FluidicDescription
    {
        private readonly List<FluidicDevice> m_FlowUnits = new List<FluidicDevice>();
        private readonly List<FluidicDevice> m_Detectors = new List<FluidicDevice>();
        private readonly List<FluidicValve> m_Valves = new List<FluidicValve>();
        private readonly List<Tuple<string, string>> m_Connections = new List<Tuple<string, string>>();

        public FluidicDescription(IEnumerable<string> descriptions)
        {
            if (descriptions == null) throw new ArgumentNullException("descriptions");
            var positions = new List<string[]>();
            foreach (var description in descriptions)
            {
                foreach (var statement in description.Split(new[] { ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var words = statement.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0) continue;
                    switch (words[0].ToLowerInvariant())
                    {
                        case "flowunit": m_FlowUnits.Add(new FluidicDevice(Word(words, 1, statement))); break;
                        case "detector": m_Detectors.Add(new FluidicDevice(Word(words, 1, statement))); break;
                        case "valve": m_Valves.Add(new FluidicValve(Word(words, 1, statement), Word(words, 2, statement))); break;
                        case "connect": m_Connections.Add(Tuple.Create(Word(words, 1, statement), Word(words, 2, statement))); break;
                        case "position": Word(words, 3, statement); positions.Add(words); break;
                        default: throw new FormatException("Unknown fluidic statement: " + statement.Trim());
                    }
                }
            }
            // Positions may be described before or after their valve.
            foreach (var words in positions)
            {
                var valve = m_Valves.FirstOrDefault(v => v.DevicePath == words[1]);
                if (valve == null) throw new FormatException("Position of an undescribed valve: " + words[1]);
                var pairs = new List<Tuple<string, string>>();
                foreach (var pair in words.Skip(3))
                {
                    var ports = pair.Split('-');
                    if (ports.Length != 2) throw new FormatException("A valve joins two ports (p-q), not " + pair);
                    pairs.Add(Tuple.Create(valve.DevicePath + ":" + ports[0], valve.DevicePath + ":" + ports[1]));
                }
                valve.Positions[words[2]] = pairs;
            }
        }

        private static string Word(string[] words, int index, string statement)
        {
            if (words.Length <= index) throw new FormatException("Fluidic statement lacks a value: " + statement.Trim());
            return words[index];
        }

        public IEnumerable<FluidicDevice> FlowUnits { get { return m_FlowUnits; } }
        public IEnumerable<FluidicDevice> Detectors { get { return m_Detectors; } }
        public IEnumerable<FluidicValve> Valves { get { return m_Valves; } }
        public IEnumerable<Tuple<string, string>> Connections { get { return m_Connections; } }
    }

    /// <summary>Searches the flow paths of a fluidic description, with the valves in their set positions.</summary>
    public partial class FluidicsAnalyzer
    {
        private readonly FluidicDescription m_Description;
        private readonly Dictionary<FluidicValve, string> m_Positions = new Dictionary<FluidicValve, string>();

        public FluidicsAnalyzer(FluidicDescription description)
        {
            if (description == null) throw new ArgumentNullException("description");
            m_Description = description;
        }

        /// <summary>Sets the valve's position by name; a valve with no known position joins no ports.</summary>
        public void SetValvePosition(FluidicValve valve, string position)
        {
            if (valve == null) throw new ArgumentNullException("valve");
            m_Positions[valve] = position;
        }

        /// <summary>True when liquid from the source device can reach the target device, downstream.</summary>
        public bool HasPathBetween(FluidicDevice source, FluidicDevice target)
        {
            if (source == null || target == null) return false;
            var edges = new List<Tuple<string, string>>(m_Description.Connections);
            foreach (var valve in m_Description.Valves)
            {
                string position;
                List<Tuple<string, string>> pairs;
                if (m_Positions.TryGetValue(valve, out position) && position != null && valve.Positions.TryGetValue(position, out pairs))
                {
                    // Inside a valve the liquid may pass either way.
                    edges.AddRange(pairs);
                    edges.AddRange(pairs.Select(p => Tuple.Create(p.Item2, p.Item1)));
                }
            }
            var nodes = edges.SelectMany(e => new[] { e.Item1, e.Item2 }).Concat(new[] { source.DevicePath });
            var visited = new HashSet<string>(nodes.Where(source.Owns));
            var queue = new Queue<string>(visited);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                if (target.Owns(node)) return true;
                foreach (var edge in edges.Where(e => e.Item1 == node && visited.Add(e.Item2))) queue.Enqueue(edge.Item2);
            }
            return false;
        }
    }
}
