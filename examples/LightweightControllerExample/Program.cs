// Drives a plate stacker through LightweightController. The controller is not here, so SimulatedController
// answers on the transport as it would: it keeps a location database and the gripper position.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.LightweightControllerClient;
using LWC = Brimerel.Automation.Motion.Devices.LightweightControllerClient.LightweightController;

class SimulatedController : ITransportLayer
{
    /// <summary>
    /// Maps a location name to its four axis values; location puts fill it, and location get and
    /// transfer read it.
    /// </summary>
    readonly Dictionary<string, float[]> locations = new Dictionary<string, float[]>();
    float[] position = new float[4];
    /// <summary>
    /// Where the gripper last went: empty at start, 'home' after homing, and the target after a
    /// transfer.
    /// </summary>
    string at = "";

    /// <summary>
    /// Identifiers travel as ASCII fields of LWC.IdentifierLength bytes padded with NUL; Name
    /// strips the padding and Pad adds it.
    /// </summary>
    static string Name(byte[] b, int offset) => Encoding.ASCII.GetString(b, offset, LWC.IdentifierLength).TrimEnd('\0');
    static byte[] Pad(string s) => Encoding.ASCII.GetBytes(s.PadRight(LWC.IdentifierLength, '\0'));

    public void Transaction(ulong address, byte[] cmd, out byte[] reply)
    {
        // The first reply byte is the status, 0 for success; the error cases overwrite it and add
        // no payload.
        var r = new List<byte> { 0 };
        switch (cmd[0])
        {
            case 0x00: r.AddRange(Pad("SimLWC")); break;                                   // id
            case 0x02: r.AddRange(BitConverter.GetBytes((ushort)1)); r.AddRange(BitConverter.GetBytes((ushort)4)); r.AddRange(Pad("2026-01-01")); break;
            case 0x31: position = new float[4]; at = "home"; break;                          // home
            // Reads four floats at bytes 23, 27, 31 and 35 and stores them under the name at
            // offset 1, replacing any earlier location of that name.
            case 0x4B: locations[Name(cmd, 1)] = Enumerable.Range(0, 4).Select(i => BitConverter.ToSingle(cmd, 23 + 4 * i)).ToArray(); break;
            case 0x4A:                                                                       // location get
                // An unknown name answers LocationNotFound; otherwise the reply is the Valid flag
                // as two bytes, followed by the four floats.
                if (!locations.TryGetValue(Name(cmd, 1), out var axes)) { r[0] = (byte)LWC.ModuleErrorCodes.LocationNotFound; break; }
                r.AddRange(BitConverter.GetBytes((ushort)LWC.LocationFlags.Valid));
                foreach (var a in axes) r.AddRange(BitConverter.GetBytes(a));
                break;
            case 0x37:                                                                       // transfer
                var from = Name(cmd, 1); var to = Name(cmd, 21);
                // Both ends must be stored, with the second name read from offset 21; only the end
                // point is recorded as the new position.
                if (!locations.ContainsKey(from) || !locations.ContainsKey(to)) { r[0] = (byte)LWC.ModuleErrorCodes.LocationNotFound; break; }
                position = locations[to]; at = to;
                break;
            case 0x1A:                                                                       // position get
                foreach (var a in position) r.AddRange(BitConverter.GetBytes(a));
                r.AddRange(Pad(at));
                break;
            default: r[0] = (byte)LWC.ModuleErrorCodes.UnknownCommand; break;
        }
        reply = r.ToArray();
    }
}

class Program
{
    static void Main()
    {
        var lwc = new LWC(new SimulatedController()) { Address = LWC.DefaultModuleAddress };
        lwc.Id(out var id);
        lwc.Version(out var major, out var minor, out var built);
        Console.WriteLine("Controller {0} {1}.{2} ({3})", id, major, minor, built);
        lwc.Home();
        lwc.LocationPut("stack", LWC.LocationFlags.Valid, 0f, 120f, 35f, 0f);
        lwc.LocationPut("reader", LWC.LocationFlags.Valid, 300f, 80f, 10f, 90f);
        lwc.Transfer("stack", "reader");
        lwc.PositionGet(true, out var j0, out var j1, out var j2, out var j3, out var name);
        Console.WriteLine("After transfer at {0}: {1} {2} {3} {4}", name, j0, j1, j2, j3);
        // 'washer' was never stored, so that transfer is answered with LocationNotFound, and any
        // opcode the switch does not handle gets UnknownCommand; the catch prints the controller
        // error and moves on to the next action.
        foreach (Action act in new Action[] { () => lwc.Transfer("stack", "washer"), () => lwc.TCEnable(true) })
        {
            try { act(); }
            catch (LightweightControllerException e) { Console.WriteLine("Controller error {0}: {1}", e.ModuleErrorCode, e.Message); }
        }
    }
}
