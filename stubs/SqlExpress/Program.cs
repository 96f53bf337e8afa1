// Stand-in for SQL Server Express, instance SQLEXPRESS. SQL Server cannot run on this machine, so this
// small server answers what System.Data.SqlClient sends for the task calendar: the SQL Browser (SSRP)
// query on UDP 127.0.0.1:1434, then the TDS 7.4 subset it uses (PRELOGIN, LOGIN7, SQL batches and
// sp_executesql RPCs) on a TCP port of 127.0.0.1. Windows sign-in is a sign-in service: any login is
// accepted and nothing is checked. The SQL runs for real in SQLite, one file per database name in the
// folder given as the first argument; a new database file first runs <name>.sql beside this program.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlExpress
{
    static class Program
    {
        static string dataDir;

        static void Main(string[] args)
        {
            dataDir = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
            Directory.CreateDirectory(dataDir);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            UdpClient browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
            new Thread(() => Browse(browser, port)) { IsBackground = true }.Start();
            Console.WriteLine("SQLEXPRESS stand-in on 127.0.0.1:" + port + ", databases in " + dataDir);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client.GetStream()).Run()) { IsBackground = true }.Start();
            }
        }

        // SSRP: CLNT_UCAST_INST (0x04, instance name, 0x00) is answered with SVR_RESP (0x05, length, text).
        static void Browse(UdpClient udp, int port)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] request = udp.Receive(ref from);
                if (request.Length < 2 || request[0] != 0x04
                    || !Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0').Equals("SQLEXPRESS", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                byte[] text = Encoding.ASCII.GetBytes("ServerName;" + Environment.MachineName
                    + ";InstanceName;SQLEXPRESS;IsClustered;No;Version;10.50.1600.1;tcp;" + port + ";;");
                byte[] answer = new byte[3 + text.Length];
                answer[0] = 0x05;
                answer[1] = (byte)text.Length;
                answer[2] = (byte)(text.Length >> 8);
                text.CopyTo(answer, 3);
                udp.Send(answer, answer.Length, from);
            }
        }

        /// <summary>
        /// Opens the SQLite file of a database, creating it from its script on first use.
        /// </summary>
        public static SqliteConnection OpenDatabase(string name)
        {
            lock (typeof(Program))
            {
                string file = Path.Combine(dataDir, name + ".db");
                // A name with no file here yields a new SQLite database, built from its script
                // when there is one, where SQL Server refuses a login whose Initial Catalog does
                // not exist.
                bool isNew = !File.Exists(file);
                SqliteConnection db = new SqliteConnection("Data Source=" + file);
                db.Open();
                string script = Path.Combine(AppContext.BaseDirectory, name + ".sql");
                if (isNew && File.Exists(script))
                {
                    SqliteCommand create = db.CreateCommand();
                    create.CommandText = Session.Translate(File.ReadAllText(script));
                    create.ExecuteNonQuery();
                }
                return db;
            }
        }
    }

    /// <summary>
    /// One client connection: reads TDS messages and answers each with a token stream.
    /// </summary>
    class Session
    {
        const byte ColMetadata = 0x81, TabName = 0xA4, ColInfo = 0xA5, Error = 0xAA, LoginAck = 0xAD, Row = 0xD1;
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly Regex SetOption = new Regex(@"SET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)\s*;?", RegexOptions.IgnoreCase);
        static readonly Regex Identity = new Regex(@"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)\s+primary\s+key\b", RegexOptions.IgnoreCase);

        readonly Stream stream;
        SqliteConnection db;
        bool fmtOnly, browse;
        MemoryStream reply;
        BinaryWriter w;

        public Session(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// SQL Server's identity key becomes SQLite's auto-numbered one, which reports IsAutoIncrement.
        /// </summary>
        public static string Translate(string sql)
        {
            return Identity.Replace(sql, "integer primary key autoincrement");
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    MemoryStream message = new MemoryStream();
                    byte type = ReadMessage(message);
                    byte[] payload = message.ToArray();
                    reply = new MemoryStream();
                    w = new BinaryWriter(reply, Encoding.Unicode);
                    if (type == 0x12)
                    {
                        // PRELOGIN: VERSION and ENCRYPTION (0x02, not supported), then the terminator.
                        w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 10, 50, 0x06, 0x40, 0, 0, 0x02 });
                    }
                    else if (type == 0x10)
                    {
                        Login(payload);
                    }
                    else if (type == 0x01)
                    {
                        // A batch: ALL_HEADERS, whose first four bytes hold its length, then the SQL.
                        int at = BitConverter.ToInt32(payload, 0);
                        Execute(Encoding.Unicode.GetString(payload, at, payload.Length - at), new List<SqliteParameter>(), Done, Done);
                    }
                    else if (type == 0x03)
                    {
                        Rpc(new BinaryReader(new MemoryStream(payload), Encoding.Unicode));
                    }
                    else
                    {
                        throw new NotSupportedException("TDS message type 0x" + type.ToString("X2"));
                    }
                    Send(reply.ToArray());
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException)
            {
            }
            finally
            {
                stream.Dispose();
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

        byte ReadMessage(MemoryStream payload)
        {
            byte[] header = new byte[8];
            do
            {
                stream.ReadExactly(header);
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                payload.Write(body);
            }
            while ((header[1] & 0x01) == 0);
            return header[0];
        }

        void Send(byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                // Replies go out in packets of at most 4096 bytes, whatever packet size the client
                // asked for in LOGIN7, and no packet-size ENVCHANGE is sent, unlike SQL Server.
                int n = Math.Min(4088, data.Length - offset);
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + n == data.Length ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, n);
                stream.Write(packet);
                offset += n;
            }
            while (offset < data.Length);
        }

        void Login(byte[] login7)
        {
            // ibDatabase and cchDatabase of LOGIN7 name the Initial Catalog.
            int at = BitConverter.ToUInt16(login7, 68), length = BitConverter.ToUInt16(login7, 70);
            db = Program.OpenDatabase(Encoding.Unicode.GetString(login7, at, length * 2));
            WriteToken(LoginAck, b =>
            {
                b.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
                WriteBVarChar(b, "Microsoft SQL Server");
                b.Write(new byte[] { 10, 50, 0x06, 0x40 });
            });
            // ENVCHANGE of the SQL collation, which SqlClient writes into every nvarchar parameter.
            w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
            w.Write(Collation);
            w.Write((byte)0);
            WriteDone(Done, 0, 0, 0);
        }

        /// <summary>
        /// sp_executesql (ProcID 10): the statement, the parameter declarations, then the values.
        /// </summary>
        void Rpc(BinaryReader r)
        {
            r.BaseStream.Position = r.ReadInt32();
            if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10)
            {
                throw new NotSupportedException("only sp_executesql is served");
            }
            r.ReadUInt16();
            string statement = null;
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            for (int i = 0; r.BaseStream.Position < r.BaseStream.Length; i++)
            {
                string name = new string(r.ReadChars(r.ReadByte()));
                r.ReadByte();
                object value = ReadValue(r);
                if (i == 0)
                {
                    statement = (string)value;
                }
                else if (i > 1)
                {
                    parameters.Add(new SqliteParameter(name, value));
                }
            }
            // As in a stored procedure, SET options changed inside sp_executesql end with it.
            bool outerFmtOnly = fmtOnly, outerBrowse = browse;
            Execute(statement, parameters, DoneInProc, DoneProc);
            fmtOnly = outerFmtOnly;
            browse = outerBrowse;
        }

        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            if (type == 0xE7)
            {
                r.ReadUInt16();
                r.ReadBytes(Collation.Length);
                ushort bytes = r.ReadUInt16();
                return bytes == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(bytes));
            }
            r.ReadByte();
            int length = r.ReadByte();
            if (length == 0)
            {
                return DBNull.Value;
            }
            if (type == 0x26 && length == 4)
            {
                return r.ReadInt32();
            }
            if (type == 0x6F && length == 8)
            {
                // Days since 1900-01-01, then the time of day in 1/300 seconds.
                DateTime day = new DateTime(1900, 1, 1).AddDays(r.ReadInt32());
                return day.AddMilliseconds(Math.Round(r.ReadUInt32() * 10 / 3.0)).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            // Only nvarchar, a four-byte intn and an eight-byte datetime parameter are read here;
            // any other parameter type throws, where SQL Server accepts every type.
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }

        /// <summary>
        /// Runs the statements of a batch between its SET FMTONLY / NO_BROWSETABLE options; stops at
        /// the first error.
        /// </summary>
        void Execute(string sql, List<SqliteParameter> parameters, byte statementDone, byte finalDone)
        {
            string[] pieces = SetOption.Split(sql);
            bool ok = true;
            for (int i = 0; ok && i < pieces.Length; i += 3)
            {
                string statement = Translate(pieces[i]).Trim();
                if (statement.Length > 0)
                {
                    ok = Statement(statement, parameters, statementDone);
                }
                if (i + 2 < pieces.Length)
                {
                    bool on = pieces[i + 2].Equals("ON", StringComparison.OrdinalIgnoreCase);
                    if (pieces[i + 1].Equals("FMTONLY", StringComparison.OrdinalIgnoreCase))
                    {
                        fmtOnly = on;
                    }
                    else
                    {
                        browse = on;
                    }
                }
            }
            WriteDone(finalDone, ok ? (ushort)0 : DoneError, 0, 0);
        }

        bool Statement(string sql, List<SqliteParameter> parameters, byte done)
        {
            SqliteCommand command = db.CreateCommand();
            command.CommandText = sql;
            foreach (SqliteParameter p in parameters)
            {
                command.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
            }
            string verb = sql.Split(' ', '\t', '\r', '\n')[0].ToUpperInvariant();
            ushort curCmd = verb == "SELECT" ? (ushort)0xC1 : verb == "INSERT" ? (ushort)0xC3 : verb == "DELETE" ? (ushort)0xC4 : verb == "UPDATE" ? (ushort)0xC5 : (ushort)0;
            try
            {
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        WriteDone(done, curCmd == 0 ? DoneMore : (ushort)(DoneMore | DoneCount), curCmd, reader.RecordsAffected);
                        return true;
                    }
                    Column[] columns = Columns(reader);
                    int rows = 0;
                    // With FMTONLY ON the statement still runs in SQLite and only its rows are
                    // held back, whereas SQL Server does not execute statements under FMTONLY and
                    // returns metadata only, so an INSERT or DELETE here still changes the data.
                    while (!fmtOnly && reader.Read())
                    {
                        w.Write(Row);
                        for (int i = 0; i < columns.Length; i++)
                        {
                            columns[i].WriteValue(w, reader.GetValue(i));
                        }
                        rows++;
                    }
                    WriteDone(done, (ushort)(DoneMore | DoneCount), curCmd, rows);
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Match missing = Regex.Match(e.Message, @"no such table: ([\w.]+)");
                WriteToken(Error, b =>
                {
                    // Only a missing table maps to a SQL Server error number, 208 with its
                    // message. Every other SQLite failure is sent as 50000 with SQLite's own text,
                    // where SQL Server reports each error under its own number.
                    b.Write(missing.Success ? 208 : 50000);
                    b.Write((byte)1);
                    b.Write((byte)16);
                    WriteUsVarChar(b, missing.Success ? "Invalid object name '" + missing.Groups[1].Value + "'." : e.Message);
                    WriteBVarChar(b, "SQLEXPRESS");
                    WriteBVarChar(b, "");
                    // The line number is always 1 here, not the line of the failing statement.
                    b.Write(1);
                });
                WriteDone(done, DoneError, curCmd, 0);
                return false;
            }
        }

        /// <summary>
        /// COLMETADATA for the result, typed from the declared column types; in browse mode also
        /// TABNAME and COLINFO with the base tables and key columns.
        /// </summary>
        Column[] Columns(SqliteDataReader reader)
        {
            DataTable schema = reader.GetSchemaTable();
            Column[] columns = new Column[reader.FieldCount];
            List<string> tables = new List<string>();
            w.Write(ColMetadata);
            w.Write((ushort)columns.Length);
            for (int i = 0; i < columns.Length; i++)
            {
                DataRow info = schema.Rows[i];
                Column c = columns[i] = new Column();
                c.Table = info["BaseTableName"] as string;
                c.BaseName = info["BaseColumnName"] as string;
                c.Key = info["IsKey"] as bool? == true;
                if (c.Table != null && !tables.Contains(c.Table))
                {
                    tables.Add(c.Table);
                }
                string type = (c.Table == null ? reader.GetDataTypeName(i) : DeclaredType(c.Table, c.BaseName)).ToLowerInvariant();
                Match size = Regex.Match(type, @"\(\s*(\d+)");
                // Any declared type that neither starts with int nor contains date is sent as
                // nvarchar, so columns SQL Server would return as bit, float, decimal, smallint or
                // bigint reach SqlClient as strings.
                c.Type = type.StartsWith("int") ? (byte)0x26 : type.Contains("date") ? (byte)0x6F : (byte)0xE7;
                ushort flags = (ushort)(info["AllowDBNull"] as bool? == false ? 0 : 0x01);
                // SqlClient reads the updatable bits through the mask 0x0B, so writable columns say 0x08.
                flags |= (ushort)(info["IsAutoIncrement"] as bool? == true ? 0x10 : 0x08);
                w.Write(0);
                w.Write(flags);
                w.Write(c.Type);
                if (c.Type == 0xE7)
                {
                    // An nvarchar with no number in its declaration, such as nvarchar(max), is
                    // sent as nvarchar(4000). SQL Server instead marks max columns with a length
                    // of 0xFFFF and sends them in chunks.
                    w.Write((ushort)(size.Success ? Math.Min(int.Parse(size.Groups[1].Value), 4000) * 2 : 8000));
                    w.Write(Collation);
                }
                else
                {
                    w.Write((byte)(c.Type == 0x26 ? 4 : 8));
                }
                WriteBVarChar(w, reader.GetName(i));
            }
            if (browse)
            {
                WriteToken(TabName, n =>
                {
                    foreach (string table in tables)
                    {
                        n.Write((byte)1);
                        WriteUsVarChar(n, table);
                    }
                });
                WriteToken(ColInfo, f =>
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        Column c = columns[i];
                        bool renamed = c.BaseName != null && c.BaseName != reader.GetName(i);
                        f.Write((byte)(i + 1));
                        f.Write((byte)(tables.IndexOf(c.Table) + 1));
                        f.Write((byte)((c.Table == null ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (renamed ? 0x20 : 0)));
                        if (renamed)
                        {
                            WriteBVarChar(f, c.BaseName);
                        }
                    }
                });
            }
            return columns;
        }

        /// <summary>
        /// The type as the table declares it, size included, such as nvarchar(50).
        /// </summary>
        string DeclaredType(string table, string column)
        {
            SqliteCommand command = db.CreateCommand();
            command.CommandText = "SELECT type FROM pragma_table_info(@table) WHERE name = @column";
            command.Parameters.AddWithValue("@table", table);
            command.Parameters.AddWithValue("@column", column);
            return (string)command.ExecuteScalar();
        }

        void WriteDone(byte token, ushort status, ushort curCmd, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write(curCmd);
            w.Write(rows);
        }

        /// <summary>
        /// A token whose body follows its two-byte length.
        /// </summary>
        void WriteToken(byte token, Action<BinaryWriter> fill)
        {
            MemoryStream body = new MemoryStream();
            fill(new BinaryWriter(body, Encoding.Unicode));
            w.Write(token);
            w.Write((ushort)body.Length);
            w.Write(body.ToArray());
        }

        static void WriteUsVarChar(BinaryWriter b, string text)
        {
            b.Write((ushort)text.Length);
            b.Write(text.ToCharArray());
        }

        static void WriteBVarChar(BinaryWriter b, string text)
        {
            b.Write((byte)text.Length);
            b.Write(text.ToCharArray());
        }

        class Column
        {
            public byte Type;
            public string Table, BaseName;
            public bool Key;

            public void WriteValue(BinaryWriter w, object value)
            {
                if (Type == 0xE7)
                {
                    byte[] text = value is DBNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    w.Write((ushort)(text == null ? 0xFFFF : text.Length));
                    w.Write(text ?? new byte[0]);
                }
                else if (value is DBNull)
                {
                    w.Write((byte)0);
                }
                else if (Type == 0x26)
                {
                    w.Write((byte)4);
                    w.Write(Convert.ToInt32(value));
                }
                else
                {
                    DateTime d = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    w.Write((byte)8);
                    w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                }
            }
        }
    }
}
