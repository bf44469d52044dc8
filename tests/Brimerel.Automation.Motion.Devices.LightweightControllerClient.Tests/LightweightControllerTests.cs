/*
 * Tests the LightweightController client against a fake transport that records the address and
 * command bytes of each transaction and returns a reply set beforehand. Each test sets a reply,
 * calls one client method, then compares the decoded out-values or the sent bytes with packets
 * built by Cmd. Cmd builds the expected commands and also the replies, so both directions share
 * one encoding. The last tests cover short replies, non-zero result codes and transport failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.LightweightControllerClient;
using Xunit;
using LWC = Brimerel.Automation.Motion.Devices.LightweightControllerClient.LightweightController;

public class LightweightControllerTests
{
    // Answers every command with the reply packet that the test sets, as the controller would send it.
    class Device : ITransportLayer
    {
        /// <summary>
        /// The reply stays in place until a test replaces it, so several commands in a row can
        /// share one empty success reply.
        /// </summary>
        public byte[] Reply = { 0 };
        public byte[] Command;
        public ulong To;
        public Exception Fail;

        public void Transaction(ulong address, byte[] command, out byte[] reply)
        {
            // When set, the exception is thrown before anything is recorded, so it reaches the
            // caller as it is.
            if (Fail != null) throw Fail;
            To = address;
            Command = command;
            reply = Reply;
        }
    }

    readonly Device device = new Device();
    readonly LWC lwc;

    public LightweightControllerTests()
    {
        // DefaultModuleAddress comes out as 0x20 on the wire, as the first identity check asserts.
        lwc = new LWC(device) { Address = LWC.DefaultModuleAddress };
    }

    /// <summary>
    /// Pads with NUL to the fixed field width; longer text is not cut, which lets a reply carry
    /// more bytes than a field holds.
    /// </summary>
    static byte[] Str(string s, int length) => Encoding.ASCII.GetBytes(s.PadRight(length, '\0'));

    // A success reply: result byte 0, then the fields in wire order (little-endian).
    void Answer(params object[] fields) => device.Reply = Cmd(0, fields);

    /// <summary>
    /// A code byte followed by each field: byte[] as it is, bool as one byte, ushort and short as 2
    /// bytes, uint as 4, and any other value unboxed as a float to 4 bytes, so integer literals
    /// must be cast to one of the listed types.
    /// </summary>
    static byte[] Cmd(byte code, params object[] fields)
    {
        var bytes = new List<byte> { code };
        foreach (var f in fields)
            bytes.AddRange(f is byte[] b ? b : f is bool x ? new[] { x ? (byte)1 : (byte)0 } : f is ushort u ? BitConverter.GetBytes(u)
                : f is short s ? BitConverter.GetBytes(s) : f is uint i ? BitConverter.GetBytes(i) : BitConverter.GetBytes((float)f));
        return bytes.ToArray();
    }

    [Fact]
    public void IdentityVersionAndSerialNumbers()
    {
        Answer(Str("LWC-1", 20));
        lwc.Id(out var id);
        Assert.Equal("LWC-1", id);
        // Id goes out as the bare code byte 0x00 with no arguments.
        Assert.Equal(new byte[] { 0x00 }, device.Command);
        Assert.Equal(0x20UL, device.To);

        // Reply layout: two ushorts, then a 20-byte date string.
        Answer((ushort)3, (ushort)14, Str("2024-05-01", 20));
        lwc.Version(out var major, out var minor, out var date);
        Assert.Equal((3, 14, "2024-05-01"), (major, minor, date));

        Answer((ushort)2, (ushort)1);
        lwc.Protocol(out var protocol, out var minProtocol);
        Assert.Equal((2, 1), (protocol, minProtocol));

        Answer();
        lwc.SerialNumberSet("SN0001");
        Assert.Equal(Cmd(0x5E, Str("SN0001", 20)), device.Command);
        // The reply carries 24 characters, but only the first 20 come back, so the client reads a
        // 20-byte serial field.
        Answer(Str("ABCDEFGHIJKLMNOPQRSTUVWX", 24));
        lwc.SerialNumberGet(out var serial);
        Assert.Equal("ABCDEFGHIJKLMNOPQRST", serial);
    }

    [Fact]
    public void StatusAndErrors()
    {
        Answer((ushort)LWC.MoverStateSummary.Fault, (ushort)(LWC.MoverStatusFlags.InError | LWC.MoverStatusFlags.IsPowered));
        lwc.Status(out var summary, out var flags);
        Assert.Equal(LWC.MoverStateSummary.Fault, summary);
        Assert.Equal(LWC.MoverStatusFlags.InError | LWC.MoverStatusFlags.IsPowered, flags);

        Answer((short)-43, Str("axis 2 following error", 40));
        lwc.ErrorGet(out var code, out var context);
        Assert.Equal((-43, "axis 2 following error"), (code, context));
    }

    [Fact]
    public void Logs()
    {
        // Log reply: ushort type, uint timestamp, one-byte "more" flag and a 40-byte text field.
        Answer((ushort)LWC.LogMessageType.Warning, 123456u, true, Str("door opened", 40));
        lwc.LogMessageGet(out var type, out var stamp, out var more, out var text);
        Assert.Equal((LWC.LogMessageType.Warning, 123456u, true, "door opened"), (type, stamp, more, text));

        Answer();
        lwc.LogSeek(LWC.LogPositionType.End);
        // LogPositionType.End is sent as the ushort 2.
        Assert.Equal(Cmd(0x1D, (ushort)2), device.Command);
    }

    [Fact]
    public void InputsOutputsAndLighting()
    {
        Answer();
        lwc.OutputsSet(0x00F0, 0x0030);
        Assert.Equal(Cmd(0x3C, (ushort)0x00F0, (ushort)0x0030), device.Command);

        Answer((ushort)LWC.LightingMode.Automatic);
        lwc.LightingModeGet(out var mode);
        Assert.Equal(LWC.LightingMode.Automatic, mode);
    }

    [Fact]
    public void BarcodeReader()
    {
        Answer(true, false, (ushort)2);
        lwc.BCRStatus(out var attached, out var busy, out var reads);
        Assert.Equal((true, false, 2), (attached, busy, reads));

        Answer(true, Str("PLATE-0042", 40));
        lwc.BCRNextRead(out var valid, out var barcode);
        Assert.Equal((true, "PLATE-0042"), (valid, barcode));
    }

    [Fact]
    public void Motion()
    {
        Answer();
        lwc.Transfer("stack1", "reader");
        Assert.Equal(Cmd(0x37, Str("stack1", 20), Str("reader", 20)), device.Command);

        // No new Answer call is needed: the empty success reply set before Transfer is still in
        // place. The six floats are sent in argument order.
        lwc.MoveAbsolute(100f, 50f, 1f, 2f, 3f, 4f);
        Assert.Equal(Cmd(0x3D, 100f, 50f, 1f, 2f, 3f, 4f), device.Command);

        lwc.Grip(true, false);
        Assert.Equal(Cmd(0x3E, true, false), device.Command);

        Answer(1.5f, 2.5f, 3.5f, 4.5f, Str("reader", 20));
        lwc.PositionGet(true, out var j0, out var j1, out var j2, out var j3, out var at);
        // The bool argument of PositionGet is sent as a single byte after the code 0x1A.
        Assert.Equal(Cmd(0x1A, true), device.Command);
        Assert.Equal((1.5f, 2.5f, 3.5f, 4.5f, "reader"), (j0, j1, j2, j3, at));
    }

    [Fact]
    public void LocationDatabase()
    {
        Answer();
        lwc.LocationPut("nest1", LWC.LocationFlags.Valid | LWC.LocationFlags.Safe, 10f, 20f, 30f, 40f);
        // Valid | Safe goes out as the ushort 3, between the padded name and the four floats.
        Assert.Equal(Cmd(0x4B, Str("nest1", 20), (ushort)3, 10f, 20f, 30f, 40f), device.Command);

        Answer((ushort)LWC.LocationFlags.HighLift, 1f, 2f, 3f, 4f);
        lwc.LocationGet("nest1", out var flags, out var a0, out var a1, out var a2, out var a3);
        Assert.Equal((LWC.LocationFlags.HighLift, 1f, 2f, 3f, 4f), (flags, a0, a1, a2, a3));

        Answer(true, (ushort)5, (ushort)95);
        lwc.LocDBStatus(out var modified, out var entries, out var free);
        Assert.Equal((true, 5, 95), (modified, entries, free));
    }

    [Fact]
    public void Inventory()
    {
        // Inventory reply: 20-byte nest name, one-byte presence flag, short form value and 40-byte
        // barcode.
        Answer(Str("nest3", 20), true, (short)2, Str("BC123", 40));
        lwc.InventoryNext(out var nest, out var present, out var form, out var barcode);
        Assert.Equal(("nest3", true, 2, "BC123"), (nest, present, form, barcode));
    }

    [Fact]
    public void TemperatureControl()
    {
        Answer((ushort)(LWC.TCStatusFlags.Enabled | LWC.TCStatusFlags.Cooling), (ushort)LWC.TCErrorFlags.FanFailure, 4.5f, 40f, 4f, 5f);
        lwc.TCStatus(out var status, out var errors, out var t, out var h, out var tMin, out var tMax);
        Assert.Equal((LWC.TCStatusFlags.Enabled | LWC.TCStatusFlags.Cooling, LWC.TCErrorFlags.FanFailure, 4.5f, 40f, 4f, 5f),
            (status, errors, t, h, tMin, tMax));

        Answer();
        lwc.TCSetpointSet(8f);
        Assert.Equal(Cmd(0xD5, 8f), device.Command);
    }

    [Fact]
    public void UserData()
    {
        Answer();
        lwc.UserDataSet(7, 0xDEADBEEF);
        // The index goes out as a ushort and the value as a uint.
        Assert.Equal(Cmd(0xE4, (ushort)7, 0xDEADBEEFu), device.Command);

        Answer(42u);
        lwc.UserDataGet(7, out var value);
        Assert.Equal(42u, value);
    }

    [Fact]
    public void ConfigurationKeysAndSettings()
    {
        Answer(Str("GripForce", 20));
        lwc.KeyGetNext(out var key);
        Assert.Equal("GripForce", key);

        Answer(false, 0.5f, 12f);
        lwc.SettingInfo("GripForce", out var isInt, out var min, out var max);
        Assert.Equal(Cmd(0x5A, Str("GripForce", 20)), device.Command);
        Assert.Equal((false, 0.5f, 12f), (isInt, min, max));

        Answer();
        lwc.SettingSet("GripForce", 3f);
        Assert.Equal(Cmd(0x5C, Str("GripForce", 20), 3f), device.Command);
    }

    [Fact]
    public void Maintenance()
    {
        Answer(35f, 24f, 48f, true, false);
        lwc.MLModuleState(out var board, out var volts, out var motor, out var fuse, out var hub);
        Assert.Equal((35f, 24f, 48f, true, false), (board, volts, motor, fuse, hub));

        Answer();
        lwc.BootLoader(LWC.BootLoaderMagic);
        Assert.Equal(Cmd(0x7F, LWC.BootLoaderMagic), device.Command);
    }

    [Fact]
    public void ShortRepliesRaiseShortResultPacket()
    {
        // Not even a result byte: the client reports ShortResultPacket instead of indexing past
        // the end.
        device.Reply = new byte[0];
        var e = Assert.Throws<LightweightControllerException>(() => lwc.Home());
        Assert.Equal((byte)LWC.ModuleErrorCodes.ShortResultPacket, e.ModuleErrorCode);

        // Result 0 plus 2 bytes, while Status reads two ushorts (4 bytes), so the reply is short.
        Answer((ushort)1);
        e = Assert.Throws<LightweightControllerException>(() => lwc.Status(out _, out _));
        Assert.Equal((byte)LWC.ModuleErrorCodes.ShortResultPacket, e.ModuleErrorCode);
    }

    [Fact]
    public void ErrorResultCodesRaiseTheirCode()
    {
        // A single non-zero first byte is taken as the error code, and the message comes from that
        // code's description.
        device.Reply = new byte[] { (byte)LWC.ModuleErrorCodes.LocationNotFound };
        var e = Assert.Throws<LightweightControllerException>(() => lwc.LocationGet("nowhere", out _, out _, out _, out _, out _));
        Assert.Equal((byte)LWC.ModuleErrorCodes.LocationNotFound, e.ModuleErrorCode);
        Assert.Equal("The requested location is not in the location database.", e.Message);

        // 200 is no named ModuleErrorCode, yet the raw value is kept and the generic message is
        // used.
        device.Reply = new byte[] { 200 };
        e = Assert.Throws<LightweightControllerException>(() => lwc.Halt());
        Assert.Equal(200, e.ModuleErrorCode);
        Assert.Equal("Unknown ModuleErrorCode.", e.Message);

        device.Fail = new TransportLayerException("no reply");
        // Transport failures are not wrapped in LightweightControllerException.
        Assert.Throws<TransportLayerException>(() => lwc.Halt());
    }
}
