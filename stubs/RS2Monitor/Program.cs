/*
 * Stand-in for an RS2-family radon monitor on a serial port, for running and testing the program on
 * a machine that has none. socat makes a pty pair; the program opens one end as its serial port and
 * this program opens the other. It answers every request that RS2ComActiveDevice sends (the binary
 * protocol of Spruce.Parser/src/BelnodorRS2) with packets built by Spruce.Parser's own classes:
 *   connect      its serial, model, QC counter, clock and running test, with status Pending
 *   auth         Pending the first time after a connect, then Accepted; Denied when the CRC is not
 *                the one of the connect answer's timestamp
 *   status       SystemReady and ReadyForTesting, and RunningTest while a test runs
 *   test list    the ids of all the tests it holds, the running one too
 *   start        a new running test: a new serial, stamped with its clock; counted by the QC counter
 *   stop         ends the running test
 *   test result  the test's summary and its hourly readings
 *   delete test, reset QC counter, set clock: done and acknowledged
 * A request with a wrong CRC is answered with a NAK (CrcMismatch), one it cannot read with a NAK
 * (DataLengthMismatch), and one it does not know, or about a test it does not hold, with a NAK
 * (UnrecognizedCommand). Each answer goes out in pieces of 64 bytes, as a USB serial adapter
 * delivers it, and a line on the standard output names the request it answers.
 *
 * It keeps its tests, its clock and its QC counter in memory only: each start is a new monitor.
 * Its time does not run on by itself: a test holds the hourly readings of its whole duration at
 * once (a test started for 12 hours has 12), so that a download gives readings at once.
 *
 * Usage: mono RS2Monitor.exe PTY [--serial N] [--model N] [--tests N] [--qc N]
 *   PTY       the monitor's end of the pty pair
 *   --serial  its serial number (default 5160)
 *   --model   its model number: 310, 516 or 830 (default 516)
 *   --tests   completed tests of 24 hours it holds at start (default 0)
 *   --qc      its QC counter at start (default: the number of those tests)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BinarySerialization;
using Spruce.Parser.BelnodorRS2;
using Spruce.Parser.BelnodorRS2.Crc;

namespace RS2Monitor
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || args.Length % 2 == 0)
            {
                Console.Error.WriteLine("Usage: mono RS2Monitor.exe PTY [--serial N] [--model N] [--tests N] [--qc N]");
                return 2;
            }

            var options = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }

            var tests = Option(options, "--tests", "0");
            var monitor = new Monitor(
                ushort.Parse(Option(options, "--serial", "5160")),
                ushort.Parse(Option(options, "--model", "516")),
                int.Parse(tests),
                byte.Parse(Option(options, "--qc", tests)));

            Console.WriteLine($"RS2 monitor {monitor.Serial} (model {monitor.Model}) on {args[0]}");
            // one stream for each way: a stream that both reads and writes a pty would write back
            // what it has read ahead into its buffer
            using (var input = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (var output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                byte[] request;
                while ((request = ReadPacket(input)) != null)
                {
                    // in pieces of 64 bytes, as a USB serial adapter delivers them
                    var answer = monitor.Answer(request);
                    for (int sent = 0; sent < answer.Length; sent += 64)
                    {
                        output.Write(answer, sent, Math.Min(64, answer.Length - sent));
                        output.Flush();
                        Thread.Sleep(5);
                    }
                }
            }

            return 0;
        }

        private static string Option(IDictionary<string, string> options, string name, string defaultValue)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Reads one packet: STX, the payload size (2 bytes, little endian), the payload and its CRC
        /// (2 bytes). Bytes before an STX are skipped. Null when the line is closed.
        /// </summary>
        private static byte[] ReadPacket(Stream port)
        {
            var head = new byte[3];
            do
            {
                if (!ReadExactly(port, head, 0, 1))
                {
                    return null;
                }
            }
            while (head[0] != 1);

            if (!ReadExactly(port, head, 1, 2))
            {
                return null;
            }

            var packet = new byte[3 + BitConverter.ToUInt16(head, 1) + 2];
            Array.Copy(head, packet, 3);
            return ReadExactly(port, packet, 3, packet.Length - 3) ? packet : null;
        }

        private static bool ReadExactly(Stream port, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read;
                try
                {
                    read = port.Read(buffer, offset, count);
                }
                catch (IOException)
                {
                    // the pty pair is gone: the cable was pulled
                    return false;
                }

                if (read <= 0)
                {
                    return false;
                }

                offset += read;
                count -= read;
            }

            return true;
        }
    }

    /// <summary>
    /// The monitor's state and its answers to the requests.
    /// </summary>
    public class Monitor
    {
        private const int PresetTestHours = 24;

        private static readonly BinarySerializer Serializer = new BinarySerializer();

        private readonly List<StoredTest> _tests = new List<StoredTest>();
        private StoredTest _running;
        private long _clockOffset;
        private byte _qcCount;
        private ulong _connectTimestamp;
        private bool _authPending;

        public Monitor(ushort serial, ushort model, int presetTests, byte qcCount)
        {
            Serial = serial;
            Model = model;
            for (int i = 0; i < presetTests; i++)
            {
                var start = Clock - (ulong)((presetTests - i) * (PresetTestHours + 1) * 3600);
                _tests.Add(new StoredTest(NextTestSerial(), start, 0, PresetTestHours) { End = start + PresetTestHours * 3600 });
            }

            _qcCount = qcCount;
        }

        public ushort Serial { get; }

        public ushort Model { get; }

        private ulong Clock => (ulong)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + _clockOffset);

        public byte[] Answer(byte[] request)
        {
            var type = (PacketType)request[3];
            try
            {
                switch (type)
                {
                    case PacketType.ConnectRequest:
                        Read<ConnectRequest>(request);
                        _connectTimestamp = Clock;
                        _authPending = true;
                        return Log(type, ConnectAnswer(ConnectStatus.Pending));
                    case PacketType.AuthRequest:
                        var auth = Read<AuthRequest>(request);
                        var status = auth.Crc16 != TimestampCrcCalculator.Crc(_connectTimestamp)
                            ? ConnectStatus.Denied
                            : _authPending ? ConnectStatus.Pending : ConnectStatus.Accepted;
                        _authPending = false;
                        return Log(type, ConnectAnswer(status), status.ToString());
                    case PacketType.StatusRequest:
                        Read<StatusRequest>(request);
                        var systemStatus = SystemStatus.SystemReady | SystemStatus.ReadyForTesting | SystemStatus.AcPowerConnected;
                        return Log(type, RequestBuilder<StatusResponse>.create(() => new StatusResponse
                        {
                            Serial = Serial,
                            Status = _running == null ? systemStatus : systemStatus | SystemStatus.RunningTest
                        }));
                    case PacketType.GetTestListRequest:
                        Read<GetTestListRequest>(request);
                        return Log(type, RequestBuilder<TestListResponse>.create(() => new TestListResponse
                        {
                            TestIds = _tests.Select(t => t.Id).ToList()
                        }), _tests.Count + " tests");
                    case PacketType.StartTestRequest:
                        var start = Read<StartTestRequest>(request);
                        StopRunning();
                        _running = new StoredTest(NextTestSerial(), Clock, start.Delay, start.Duration);
                        _tests.Add(_running);
                        _qcCount++;
                        return Log(type, RequestBuilder<TestStartedResponse>.create(() => new TestStartedResponse { TestId = _running.Id }), Name(_running.Id));
                    case PacketType.StopTestRequest:
                        Read<StopTestRequest>(request);
                        StopRunning();
                        return Log(type, Ack());
                    case PacketType.GetTestResultRequest:
                        var result = Find(Read<GetTestResultRequest>(request).TestId);
                        return result == null ? Nak(type, ErrorCode.UnrecognizedCommand) : Log(type, ResultAnswer(result), Name(result.Id));
                    case PacketType.DeleteTestRequest:
                        var deleted = Find(Read<DeleteTestRequest>(request).TestId);
                        if (deleted == null)
                        {
                            return Nak(type, ErrorCode.UnrecognizedCommand);
                        }

                        _tests.Remove(deleted);
                        if (deleted == _running)
                        {
                            _running = null;
                        }

                        return Log(type, Ack(), Name(deleted.Id));
                    case PacketType.ResetQcRequest:
                        Read<ResetQcRequest>(request);
                        _qcCount = 0;
                        return Log(type, Ack());
                    case PacketType.SetClockRequest:
                        var clock = Read<SetClockRequest>(request);
                        _clockOffset = (long)clock.Timestamp - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                        return Log(type, Ack(), clock.Timestamp.ToString());
                    default:
                        return Nak(type, ErrorCode.UnrecognizedCommand);
                }
            }
            catch (Exception e) when (e.GetBaseException() is InvalidDataException)
            {
                return Nak(type, ErrorCode.CrcMismatch);
            }
            catch (Exception)
            {
                return Nak(type, ErrorCode.DataLengthMismatch);
            }
        }

        /// <summary>
        /// The request's payload; the serializer checks the packet's CRC.
        /// </summary>
        private static T Read<T>(byte[] request) where T : Payload, new()
        {
            return Serializer.Deserialize<Packet<T>>(request).Payload;
        }

        private byte[] ConnectAnswer(ConnectStatus status)
        {
            return RequestBuilder<ConnectResponse>.create(() => new ConnectResponse
            {
                ConnectStatus = status,
                QcCount = _qcCount,
                Serial = Serial,
                Model = Model,
                ActiveTestId = _running?.Id ?? new TestId(),
                Timestamp = _connectTimestamp,
                DataRecordCount = _running?.Hours ?? 0
            });
        }

        private byte[] ResultAnswer(StoredTest test)
        {
            var records = Enumerable.Range(1, test.Hours).Select(hour => new DataRecord
            {
                RadonConcentration = Radon(hour),
                TotalAlphaCounts = (ushort)(Radon(hour) * 2),
                Temperature = 21,
                Humidity = (ushort)(40 + hour % 10),
                // hundredths of a kPa
                Pressure = 10130,
                Event = Event.None
            }).ToList();

            return RequestBuilder<TestResultResponse>.create(() => new TestResultResponse
            {
                SummaryRecord = new SummaryRecord
                {
                    DeviceSerial = Serial,
                    DeviceModel = Model,
                    LastCalibrationDate = 1514764800,
                    TestId = test.Id,
                    DeviceQcCount = _qcCount,
                    TestStart = test.Start,
                    TestEnd = test.End,
                    AverageRadon = records.Count == 0 ? (ushort)0 : (ushort)Math.Round(records.Average(r => r.RadonConcentration)),
                    MinRadon = records.Count == 0 ? (ushort)0 : records.Min(r => r.RadonConcentration),
                    MaxRadon = records.Count == 0 ? (ushort)0 : records.Max(r => r.RadonConcentration),
                    AverageTemp = 21,
                    AverageHumidity = records.Count == 0 ? (ushort)0 : (ushort)Math.Round(records.Average(r => r.Humidity)),
                    AveragePressure = records.Count == 0 ? (ushort)0 : (ushort)Math.Round(records.Average(r => r.Pressure)),
                    Delay = test.Delay
                },
                DataRecords = records
            });
        }

        /// <summary>
        /// Radon in tenths of pCi/L in the given hour: between 1.5 and 3.4 pCi/L.
        /// </summary>
        private static ushort Radon(int hour)
        {
            return (ushort)(15 + hour * 7 % 20);
        }

        private static byte[] Ack()
        {
            return RequestBuilder<CommandAckResponse>.create();
        }

        private static byte[] Nak(PacketType request, ErrorCode error)
        {
            return Log(request, RequestBuilder<CommandNakResponse>.create(() => new CommandNakResponse { ErrorCode = error }), "NAK " + error);
        }

        private static byte[] Log(PacketType request, byte[] answer, string note = null)
        {
            Console.WriteLine($"{request} {note}".TrimEnd());
            return answer;
        }

        private static string Name(TestId id)
        {
            return id.TestSerial + "-" + id.TestTimestamp;
        }

        private void StopRunning()
        {
            if (_running != null)
            {
                _running.End = _running.Start + (ulong)_running.Hours * 3600;
                _running = null;
            }
        }

        private StoredTest Find(TestId id)
        {
            return _tests.FirstOrDefault(t => t.Id.TestSerial == id.TestSerial && t.Id.TestTimestamp == id.TestTimestamp);
        }

        private ushort NextTestSerial()
        {
            return (ushort)(_tests.Count == 0 ? 1 : _tests.Max(t => t.Id.TestSerial) + 1);
        }

        private class StoredTest
        {
            public StoredTest(ushort serial, ulong start, byte delay, ushort hours)
            {
                Id = new TestId { TestSerial = serial, TestTimestamp = start };
                Start = start;
                Delay = delay;
                Hours = hours;
            }

            public TestId Id { get; }

            public ulong Start { get; }

            public byte Delay { get; }

            public ushort Hours { get; }

            public ulong End { get; set; }
        }
    }
}
