// Stand-in for SQL Server: a TDS listener on 127.0.0.1 that Microsoft.Data.SqlClient reaches with
// Encrypt=False (PRELOGIN answers ENCRYPT_NOT_SUP, so nothing is encrypted). LOGIN7 is accepted and
// the database it names is opened as its own SQLite database (SqlDatabase.cs); SQL batches and RPC
// requests (stored procedures, sp_executesql) run there and come back as TDS tokens.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TalriNex.StandIns
{
    public sealed class TdsServer
    {
        public const int PacketSize = 4096;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const ushort SelectCommand = 0xC1, ExecuteCommand = 0xE0;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly SqlCatalog _catalog;
        private readonly TcpListener _listener;

        public TdsServer(SqlCatalog catalog, int port)
        {
            _catalog = catalog;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
        }

        public async Task RunAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var client = await _listener.AcceptTcpClientAsync(cancellationToken);
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            SqlSession? session = null;
            try
            {
                using var stream = client.GetStream();
                while (ReadMessage(stream) is var (type, message))
                {
                    var response = new TdsWriter();
                    switch (type)
                    {
                        case 0x12:
                            WritePreLogin(response);
                            break;
                        case 0x10:
                            session = Login(message, response);
                            break;
                        case 0x01:
                            RunBatch(session!, message, response);
                            break;
                        case 0x03:
                            RunRpc(session!, message, response);
                            break;
                        default:
                            WriteDone(response, 0xFD, type == 0x06 ? DoneAttention : (ushort)0, 0, 0);
                            break;
                    }

                    Send(stream, response);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                session?.Dispose();
                client.Dispose();
            }
        }

        private static (byte Type, byte[] Message)? ReadMessage(Stream stream)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (stream.ReadAtLeast(header, 8, throwOnEndOfStream: false) < 8)
                    return null;

                var body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                    return (header[0], message.ToArray());
            }
        }

        private static void Send(Stream stream, TdsWriter response)
        {
            var packets = response.Packets().ToList();
            for (var i = 0; i < packets.Count; i++)
            {
                var length = packets[i].Count + 8;
                var last = i == packets.Count - 1;
                // Every connection reports SPID 0x0033 in the packet header, while SQL Server
                // sends each session's own SPID.
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0x33, (byte)(i + 1), 0 });
                stream.Write(packets[i]);
            }
        }

        private static void WritePreLogin(TdsWriter response)
        {
            // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, MARS (off): headers of 5 bytes each, then 0xFF.
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            var offset = options.Length * 5 + 1;
            for (var i = 0; i < options.Length; i++)
            {
                response.Bytes(new[] { tokens[i], (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length });
                offset += options[i].Length;
            }

            response.Byte(0xFF);
            foreach (var option in options)
                response.Bytes(option);
        }

        /// <summary>
        /// The user name and password in LOGIN7 are never read, so any login succeeds, and any
        /// database name opens, created with the schema if new; SQL Server rejects bad credentials
        /// with error 18456 and an unknown database with error 4060.
        /// </summary>
        private SqlSession Login(byte[] message, TdsWriter response)
        {
            var reader = new TdsReader(message);
            reader.Position = 68;
            int databaseOffset = reader.UShort(), databaseLength = reader.UShort();
            reader.Position = databaseOffset;
            var database = reader.Chars(databaseLength);
            if (database.Length == 0)
                database = "master";

            var session = _catalog.Open(database);

            WriteToken(response, 0xE3, w => { w.Byte(1); w.BVarChar(database); w.BVarChar("master"); });
            WriteToken(response, 0xE3, w => { w.Byte(7); w.Byte((byte)Collation.Length); w.Bytes(Collation); w.Byte(0); });
            WriteToken(response, 0xAD, w =>
            {
                w.Byte(1);
                w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                w.BVarChar("TalriNex SQL Server stand-in");
                w.Bytes(new byte[] { 16, 0, 0, 0 });
            });
            // The packet size is fixed at 4096 whatever LOGIN7 asks for, where SQL Server takes
            // the size the client requests.
            WriteToken(response, 0xE3, w => { w.Byte(4); w.BVarChar($"{PacketSize}"); w.BVarChar($"{PacketSize}"); });
            WriteDone(response, 0xFD, 0, 0, 0);
            return session;
        }

        private static void RunBatch(SqlSession session, byte[] message, TdsWriter response)
        {
            var reader = new TdsReader(message);
            reader.SkipAllHeaders();
            var sql = reader.Chars((message.Length - reader.Position) / 2);
            try
            {
                WriteOutcomes(response, session.RunBatch(sql, SqlSession.NewValues()), 0xFD);
                WriteDone(response, 0xFD, 0, 0, 0);
            }
            catch (Exception ex)
            {
                WriteError(response, ex);
                WriteDone(response, 0xFD, DoneError, 0, 0);
            }
        }

        private static void RunRpc(SqlSession session, byte[] message, TdsWriter response)
        {
            var reader = new TdsReader(message);
            reader.SkipAllHeaders();
            var nameLength = reader.UShort();
            // Of the procedure ids SQL Server knows, only 10 (sp_executesql) is handled; any other
            // id gives an empty name, which then fails as an unknown procedure.
            var procedure = nameLength == 0xFFFF ? (reader.UShort() == 10 ? "sp_executesql" : "") : reader.Chars(nameLength);
            reader.UShort();

            try
            {
                var parameters = new List<(string Name, byte Status, object? Value)>();
                while (reader.Position < message.Length && reader.Peek() is not (0x80 or 0xFF))
                {
                    var name = reader.BVarChar().Trim();
                    var status = reader.Byte();
                    parameters.Add((name, status, TdsTypes.ReadValue(reader, TdsTypes.ReadTypeInfo(reader))));
                }

                // A parameter sent with the "default value" status (a null value from SqlClient) counts as not sent.
                var values = SqlSession.NewValues();
                foreach (var parameter in parameters.Where(p => p.Name.Length > 0 && (p.Status & 0x02) == 0))
                    values[parameter.Name] = parameter.Value;

                var outcomes = procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)
                    ? session.RunBatch((string)parameters[0].Value!, values)
                    : session.RunProcedure(procedure, values);
                WriteOutcomes(response, outcomes, 0xFF);

                // The return status is always 0, whereas SQL Server sends the value the procedure
                // returns.
                response.Byte(0x79);
                response.Int(0);
                for (var i = 0; i < parameters.Count; i++)
                {
                    if ((parameters[i].Status & 0x01) == 0)
                        continue;

                    var value = values.GetValueOrDefault(parameters[i].Name);
                    var kind = TdsTypes.KindOf(new[] { value });
                    response.Byte(0xAC);
                    response.UShort((ushort)i);
                    response.BVarChar(parameters[i].Name);
                    response.Byte(0x01);
                    response.UInt(0);
                    response.UShort(0);
                    TdsTypes.WriteTypeInfo(response, kind, Collation);
                    TdsTypes.WriteValue(response, kind, value);
                }

                WriteDone(response, 0xFE, 0, ExecuteCommand, 0);
            }
            catch (Exception ex)
            {
                WriteError(response, ex);
                WriteDone(response, 0xFE, DoneError, ExecuteCommand, 0);
            }
        }

        private static void WriteOutcomes(TdsWriter response, IEnumerable<SqlOutcome> outcomes, byte doneToken)
        {
            foreach (var outcome in outcomes)
            {
                if (outcome is SqlRowCount count)
                {
                    var status = (ushort)(DoneMore | (count.Count >= 0 ? DoneCount : 0));
                    WriteDone(response, doneToken, status, 0xC3, (ulong)Math.Max(count.Count, 0));
                    continue;
                }

                var result = (SqlResultSet)outcome;
                // Each column's type is taken from the values returned in it rather than from a
                // declared column type as on SQL Server.
                var kinds = Enumerable.Range(0, result.Columns.Length)
                    .Select(i => TdsTypes.KindOf(result.Rows.Select(row => row[i])))
                    .ToArray();

                response.Byte(0x81);
                response.UShort((ushort)kinds.Length);
                for (var i = 0; i < kinds.Length; i++)
                {
                    response.UInt(0);
                    response.UShort(0x0001);
                    TdsTypes.WriteTypeInfo(response, kinds[i], Collation);
                    response.BVarChar(result.Columns[i]);
                }

                foreach (var row in result.Rows)
                {
                    response.Byte(0xD1);
                    for (var i = 0; i < kinds.Length; i++)
                        TdsTypes.WriteValue(response, kinds[i], row[i]);
                }

                WriteDone(response, doneToken, DoneMore | DoneCount, SelectCommand, (ulong)result.Rows.Count);
            }
        }

        private static void WriteError(TdsWriter response, Exception error)
        {
            WriteToken(response, 0xAA, w =>
            {
                w.Int(error is SqlServerError sqlServerError ? sqlServerError.Number : 50000);
                w.Byte(1);
                w.Byte(16);
                w.UShort((ushort)error.Message.Length);
                w.Bytes(Encoding.Unicode.GetBytes(error.Message));
                w.BVarChar("127.0.0.1");
                w.BVarChar("");
                w.Int(1);
            });
        }

        private static void WriteToken(TdsWriter response, byte token, Action<TdsWriter> body)
        {
            var content = new TdsWriter();
            body(content);
            var bytes = content.ToArray();
            response.Byte(token);
            response.UShort((ushort)bytes.Length);
            response.Bytes(bytes);
        }

        private static void WriteDone(TdsWriter response, byte token, ushort status, ushort command, ulong count)
        {
            response.Byte(token);
            response.UShort(status);
            response.UShort(command);
            response.ULong(count);
        }
    }
}
