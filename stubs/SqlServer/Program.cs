// A stand-in for SQL Server, for the tests and the example on machines where SQL Server can't
// run. It is not SQL Server: it speaks only the part of TDS 7.4 that the connector's SqlClient
// uses (PRELOGIN without encryption, LOGIN7 with one SQL login, SQL batches, sp_executesql RPCs
// with nvarchar and int parameters) and runs each statement as written in SQLite. Database X is
// the file X.db in the data folder; `use [X]` is the one statement it handles itself.
// Usage: SqlServerStandIn <port, 0 for a free one> <user> <password> <data folder>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <user> <password> <data folder>");
                return 2;
            }
            // Listens on the loopback address only, so only clients on the same machine can
            // connect; SQL Server listens on whatever addresses it is configured for.
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                Session session = new Session(listener.AcceptTcpClient(), args[1], args[2], args[3]);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// One client connection: reads TDS messages, answers each with one reply message.
    /// </summary>
    sealed class Session
    {
        const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20, SelectCommand = 0xC1;
        // SQL_Latin1_General_CP1_CI_AS; the client needs a collation to send string parameters.
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly Regex UseStatement = new Regex(@"^\s*use\s+(?:\[((?:[^\]]|\]\])+)\]|(\w+))\s*;?\s*$", RegexOptions.IgnoreCase);
        // Column kinds, in the order in which numeric kinds widen: int, bigint, float, text, binary.
        const string Kinds = "ilfsb";

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly string user, password, folder;
        readonly MemoryStream reply = new MemoryStream();
        readonly BinaryWriter w;
        int packetSize = 4096;
        byte packetId;
        string loginDatabase, databaseName;
        SqliteConnection database;

        public Session(TcpClient client, string user, string password, string folder)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.user = user;
            this.password = password;
            this.folder = folder;
            this.w = new BinaryWriter(this.reply, Encoding.Unicode);
        }

        public void Run()
        {
            try
            {
                byte type, status;
                byte[] message;
                while ((message = ReadMessage(out type, out status)) != null)
                {
                    // A pooled connection that is handed out again asks for a reset first.
                    if ((status & 0x18) != 0 && loginDatabase != null && databaseName != loginDatabase)
                    {
                        // On a reset the stub only switches back to the login database. SQL
                        // Server's reset also clears the rest of the session state, such as
                        // temporary tables and SET options.
                        Open(loginDatabase);
                    }
                    switch (type)
                    {
                        case PreLogin:
                            AnswerPreLogin();
                            break;
                        case Login7:
                            if (!Login(message))
                            {
                                return;
                            }
                            break;
                        case SqlBatch:
                            Batch(message);
                            break;
                        case Rpc:
                            Procedure(message);
                            break;
                        case Attention:
                            // The stub runs each request to the end before it reads the next
                            // message, so an attention cancels nothing and only gets the DONE
                            // acknowledgement. SQL Server stops the request that is still running.
                            DoneToken(Done, DoneAttention, 0, 0);
                            Send();
                            break;
                        default:
                            ErrorToken(50000, 16, "The SQL Server stand-in does not take TDS packets of type " + type);
                            DoneToken(Done, DoneError, 0, 0);
                            Send();
                            break;
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            finally
            {
                database?.Dispose();
                client.Dispose();
            }
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            status = 0;
            for (bool first = true; ; first = false)
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                {
                    return null;
                }
                if (first)
                {
                    type = header[0];
                    status = header[1];
                }
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        void Send()
        {
            byte[] data = reply.ToArray();
            reply.SetLength(0);
            int chunk = packetSize - 8;
            for (int at = 0; at == 0 || at < data.Length; at += chunk)
            {
                int n = Math.Min(chunk, data.Length - at);
                byte last = (byte)(at + n >= data.Length ? 1 : 0);
                // The header's SPID bytes are always zero here, while SQL Server puts the
                // session's process ID there.
                stream.Write(new byte[] { Reply, last, (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++packetId, 0 });
                stream.Write(data, at, n);
            }
        }

        void AnswerPreLogin()
        {
            // Options VERSION, ENCRYPTION (not supported), INSTOPT and MARS, then their data.
            w.Write(new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF });
            w.Write(new byte[] { 16, 0, 0, 1, 0, 0, 0x02, 0, 0 });
            Send();
        }

        bool Login(byte[] m)
        {
            int requestedPacketSize = BitConverter.ToInt32(m, 8);
            string loginUser = LoginField(m, 40, false);
            string name = LoginField(m, 68, false);
            if (loginUser != user || LoginField(m, 44, true) != password)
            {
                ErrorToken(18456, 14, "Login failed for user '" + loginUser + "'.");
            }
            else if (!Open(name))
            {
                ErrorToken(4060, 11, CannotOpen(name));
            }
            else
            {
                loginDatabase = name;
                EnvChange(1, BVarChar(name), BVarChar(string.Empty));
                EnvChange(7, new byte[] { 5, Collation[0], Collation[1], Collation[2], Collation[3], Collation[4] }, new byte[] { 0 });
                byte[] program = BVarChar("SQL Server stand-in");
                w.Write((byte)0xAD);
                w.Write((ushort)(1 + 4 + program.Length + 4));
                w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                w.Write(program);
                w.Write(new byte[] { 16, 0, 0, 1 });
                EnvChange(4, BVarChar(requestedPacketSize.ToString()), BVarChar(packetSize.ToString()));
                DoneToken(Done, 0, 0, 0);
                Send();
                packetSize = requestedPacketSize;
                return true;
            }
            DoneToken(Done, DoneError, 0, 0);
            Send();
            return false;
        }

        static string LoginField(byte[] m, int at, bool obfuscated)
        {
            byte[] text = new byte[BitConverter.ToUInt16(m, at + 2) * 2];
            Array.Copy(m, BitConverter.ToUInt16(m, at), text, 0, text.Length);
            for (int i = 0; obfuscated && i < text.Length; i++)
            {
                // Passwords come with each byte XORed with 0xA5 and its nibbles swapped.
                int b = text[i] ^ 0xA5;
                text[i] = (byte)((b << 4) | (b >> 4));
            }
            return Encoding.Unicode.GetString(text);
        }

        static string CannotOpen(string name)
        {
            return "Cannot open database \"" + name + "\" requested by the login. The login failed.";
        }

        bool Open(string name)
        {
            string path = Path.Combine(folder, name + ".db");
            if (name.Length == 0 || !File.Exists(path))
            {
                return false;
            }
            database?.Dispose();
            database = new SqliteConnection("Data Source=" + path);
            database.Open();
            databaseName = name;
            return true;
        }

        void Batch(byte[] m)
        {
            int headers = BitConverter.ToInt32(m, 0);
            string sql = Encoding.Unicode.GetString(m, headers, m.Length - headers);
            Match use = UseStatement.Match(sql);
            if (!use.Success)
            {
                Execute(sql, new List<KeyValuePair<string, object>>(), false);
                return;
            }
            string name = use.Groups[1].Success ? use.Groups[1].Value.Replace("]]", "]") : use.Groups[2].Value;
            string old = databaseName;
            if (Open(name))
            {
                EnvChange(1, BVarChar(name), BVarChar(old));
                DoneToken(Done, 0, 0, 0);
            }
            else
            {
                ErrorToken(4060, 11, CannotOpen(name));
                DoneToken(Done, DoneError, 0, 0);
            }
            Send();
        }

        /// <summary>
        /// An RPC of sp_executesql: @stmt, @params (the declarations, not needed by SQLite), then
        /// the parameters' values.
        /// </summary>
        void Procedure(byte[] m)
        {
            int pos = BitConverter.ToInt32(m, 0);
            int nameLength = BitConverter.ToUInt16(m, pos);
            pos += 2;
            string procedure = nameLength == 0xFFFF ? "#" + BitConverter.ToUInt16(m, pos) : Encoding.Unicode.GetString(m, pos, nameLength * 2);
            pos += (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2;
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            try
            {
                if (procedure != "#10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    throw new NotSupportedException("The SQL Server stand-in runs no procedure but sp_executesql, not " + procedure);
                }
                while (pos < m.Length)
                {
                    string name = Encoding.Unicode.GetString(m, pos + 1, m[pos] * 2);
                    pos += 1 + m[pos] * 2 + 1;
                    values.Add(new KeyValuePair<string, object>(name, ReadValue(m, ref pos)));
                }
            }
            catch (NotSupportedException e)
            {
                ErrorToken(50000, 16, e.Message);
                DoneToken(DoneProc, DoneError, 0, 0);
                Send();
                return;
            }
            Execute((string)values[0].Value, values.Skip(2).ToList(), true);
        }

        static object ReadValue(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            if (type == 0x26)
            {
                // INTN: its maximum length, then the value's length (0 for NULL) and the value.
                int length = m[pos + 1];
                pos += 2 + length;
                switch (length)
                {
                    case 0: return null;
                    case 1: return (long)m[pos - 1];
                    case 2: return (long)BitConverter.ToInt16(m, pos - 2);
                    case 4: return (long)BitConverter.ToInt32(m, pos - 4);
                    default: return BitConverter.ToInt64(m, pos - 8);
                }
            }
            if (type != 0xE7)
            {
                throw new NotSupportedException("The SQL Server stand-in takes nvarchar and int parameters only, not type 0x" + type.ToString("X2"));
            }
            // NVARCHAR: its maximum length and collation, then the value; nvarchar(max) comes in chunks.
            bool chunked = BitConverter.ToUInt16(m, pos) == 0xFFFF;
            pos += 2 + 5;
            if (!chunked)
            {
                int length = BitConverter.ToUInt16(m, pos);
                pos += 2;
                if (length == 0xFFFF)
                {
                    return null;
                }
                pos += length;
                return Encoding.Unicode.GetString(m, pos - length, length);
            }
            ulong total = BitConverter.ToUInt64(m, pos);
            pos += 8;
            if (total == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream text = new MemoryStream();
            for (int chunk = BitConverter.ToInt32(m, pos); chunk != 0; chunk = BitConverter.ToInt32(m, pos))
            {
                text.Write(m, pos + 4, chunk);
                pos += 4 + chunk;
            }
            pos += 4;
            return Encoding.Unicode.GetString(text.ToArray());
        }

        /// <summary>
        /// Runs the statements in SQLite and answers with each result set, the rows affected, or
        /// SQLite's error.
        /// </summary>
        void Execute(string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            byte done = rpc ? DoneInProc : Done;
            ushort status = 0;
            try
            {
                using (SqliteCommand command = database.CreateCommand())
                {
                    command.CommandText = sql;
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                WriteResult(reader, done);
                            }
                        }
                        while (reader.NextResult());
                        if (reader.RecordsAffected >= 0)
                        {
                            DoneToken(done, DoneMore | DoneCount, 0, reader.RecordsAffected);
                        }
                    }
                }
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException)
            {
                // Every SQLite failure comes back as error 50000 with severity 16 and SQLite's own
                // message. It does not carry the number and text SQL Server would give for the
                // same fault.
                ErrorToken(50000, 16, e.Message);
                status = DoneError;
            }
            DoneToken(rpc ? DoneProc : Done, status, 0, 0);
            Send();
        }

        void WriteResult(SqliteDataReader reader, byte done)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            char[] kinds = new char[reader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)kinds.Length);
            for (int c = 0; c < kinds.Length; c++)
            {
                // Column types come from the values in the rows, not from a declared type, so one
                // column can change type between queries. Example: values 1 and 7 go out as int, 1
                // and 5000000000 as bigint, and an all-NULL or empty column as nvarchar(max). SQL
                // Server sends the column's declared type.
                kinds[c] = Kind(rows, c);
                // User type 0, nullable, then the type: INTN, FLTN, varbinary(max) or nvarchar(max).
                w.Write(0);
                w.Write((ushort)1);
                switch (kinds[c])
                {
                    case 'i': w.Write(new byte[] { 0x26, 4 }); break;
                    case 'l': w.Write(new byte[] { 0x26, 8 }); break;
                    case 'f': w.Write(new byte[] { 0x6D, 8 }); break;
                    case 'b': w.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                    default: w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); w.Write(Collation); break;
                }
                w.Write(BVarChar(reader.GetName(c)));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < kinds.Length; c++)
                {
                    WriteValue(kinds[c], row[c]);
                }
            }
            DoneToken(done, DoneMore | DoneCount, SelectCommand, rows.Count);
        }

        /// <summary>
        /// The narrowest kind that holds every value SQLite gave for the column; text when all are NULL.
        /// </summary>
        static char Kind(List<object[]> rows, int c)
        {
            int kind = -1;
            foreach (object[] row in rows)
            {
                object v = row[c];
                if (v is DBNull)
                {
                    continue;
                }
                int k = v is long ? ((long)v >= int.MinValue && (long)v <= int.MaxValue ? 0 : 1) : v is double ? 2 : v is byte[] ? 4 : 3;
                // Numeric kinds widen to the larger of the two, while a number mixed with text or
                // binary falls back to text, which SQL Server's typed columns never need. Example:
                // 3 then 2.5 gives f, and 3 then "x" gives s.
                kind = kind < 0 || k == kind ? k : (k <= 2 && kind <= 2 ? Math.Max(k, kind) : 3);
            }
            return Kinds[kind < 0 ? 3 : kind];
        }

        void WriteValue(char kind, object v)
        {
            if (kind == 'i' || kind == 'l' || kind == 'f')
            {
                w.Write((byte)(v is DBNull ? 0 : kind == 'i' ? 4 : 8));
                if (!(v is DBNull))
                {
                    if (kind == 'i') w.Write((int)(long)v);
                    else if (kind == 'l') w.Write((long)v);
                    else w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                }
                return;
            }
            if (v is DBNull)
            {
                w.Write(ulong.MaxValue);
                return;
            }
            // A PLP value: its total length, one chunk, and the empty chunk that ends it.
            byte[] bytes = kind == 'b' ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
            w.Write((ulong)bytes.Length);
            if (bytes.Length > 0)
            {
                w.Write(bytes.Length);
                w.Write(bytes);
            }
            w.Write(0);
        }

        static byte[] BVarChar(string s)
        {
            byte[] bytes = new byte[1 + s.Length * 2];
            bytes[0] = (byte)s.Length;
            Encoding.Unicode.GetBytes(s, 0, s.Length, bytes, 1);
            return bytes;
        }

        void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }

        void DoneToken(byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        void ErrorToken(int number, byte severity, string message)
        {
            byte[] server = BVarChar("standin");
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write(severity);
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            w.Write(server);
            w.Write((byte)0);
            w.Write(1);
        }
    }
}
