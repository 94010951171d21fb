// Stand-in for SQL Server, which can't be had on these machines. It listens on 127.0.0.1 and
// speaks the part of TDS 7.4 that System.Data.SqlClient uses here: PRELOGIN without encryption,
// LOGIN7 (any user and password), and RPC calls of stored procedures. Each call runs as the
// PostgreSQL function of the same name, its parameters bound by name (ignoring case and a missing
// "@"). A function that returns rows gives one result set; a PostgreSQL error comes back as a
// SQL Server error.
// Usage: SqlServer <port> <PostgreSQL connection string>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

static class Program
{
    const int PacketSize = 4096;
    static readonly DateTime Base = new DateTime(1900, 1, 1);
    static NpgsqlDataSource db;

    static void Main(string[] args)
    {
        db = NpgsqlDataSource.Create(args[1]);
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    Tokens reply = new Tokens();
                    // Only prelogin, login, RPC and attention requests are answered. Any other
                    // type, such as a SQL batch, gets an error reply, whereas SQL Server would run
                    // it.
                    if (type == 0x12) Prelogin(reply);
                    else if (type == 0x10) Login(reply);
                    else if (type == 0x03) Rpc(new Reader(message), reply);
                    else if (type == 0x06) reply.Done(0xFD, 0x20, 0);
                    else reply.Error("Request type " + type + " is not supported by the stand-in.").Done(0xFD, 0x02, 0);
                    Send(stream, reply.ToArray());
                }
            }
            catch (IOException) { }
        }
    }

    /// <summary>Reads the packets of one message; null when the client has gone.</summary>
    static byte[] ReadMessage(Stream stream, out byte type)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFull(stream, header)) return null;
            type = header[0];
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFull(stream, body)) return null;
            message.Write(body);
            if ((header[1] & 1) != 0) return message.ToArray();
        }
    }

    static bool ReadFull(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    /// <summary>Sends a reply as packets of type 4, the last one marked end of message.</summary>
    static void Send(Stream stream, byte[] payload)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(PacketSize - 8, payload.Length - offset);
            bool last = offset + length == payload.Length;
            byte[] packet = new byte[length + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((length + 8) >> 8);
            packet[3] = (byte)(length + 8);
            packet[6] = packetId++;
            Array.Copy(payload, offset, packet, 8, length);
            stream.Write(packet);
            offset += length;
        } while (offset < payload.Length);
        stream.Flush();
    }

    /// <summary>Options VERSION, ENCRYPTION (not supported), INSTOPT, THREADID and MARS.</summary>
    static void Prelogin(Tokens reply)
    {
        byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        int offset = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++)
        {
            reply.Byte((byte)i).Byte((byte)(offset >> 8)).Byte((byte)offset).Byte(0).Byte((byte)data[i].Length);
            offset += data[i].Length;
        }
        reply.Byte(0xFF);
        foreach (byte[] d in data) reply.Bytes(d);
    }

    static void Login(Tokens reply)
    {
        byte[] name = Encoding.Unicode.GetBytes("Event stand-in");
        // The login acknowledgement carries a fixed interface, TDS version and program name,
        // whereas SQL Server reports its own.
        reply.Byte(0xAD).UShort(1 + 4 + 1 + name.Length + 4).Byte(1).Bytes(new byte[] { 0x74, 0, 0, 4 })
            .Byte((byte)(name.Length / 2)).Bytes(name).Bytes(new byte[] { 15, 0, 0, 0 });
        byte[] size = Encoding.Unicode.GetBytes(PacketSize.ToString());
        reply.Byte(0xE3).UShort(1 + 2 * (1 + size.Length)).Byte(4)
            .Byte((byte)(size.Length / 2)).Bytes(size).Byte((byte)(size.Length / 2)).Bytes(size);
        reply.Byte(0xE3).UShort(1 + 1 + 5 + 1).Byte(7).Byte(5).Bytes(Collation).Byte(0);
        reply.Done(0xFD, 0, 0);
    }

    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    /// <summary>Runs one stored procedure call as the PostgreSQL function of its name.</summary>
    static void Rpc(Reader request, Tokens reply)
    {
        string procedure = "";
        try
        {
            request.Skip((int)request.UInt() - 4);
            // A procedure sent by id instead of by name (length 0xFFFF) is not handled here; SQL
            // Server accepts both.
            procedure = request.Text(request.UShort());
            request.UShort();
            List<KeyValuePair<string, object>> given = new List<KeyValuePair<string, object>>();
            // Reading stops at a batch separator, so only the first call of a batched RPC request
            // runs and the rest are ignored; SQL Server runs each call in the batch.
            while (!request.End && request.Peek() != 0x80 && request.Peek() != 0xFF)
            {
                string name = request.Text(request.Byte());
                byte status = request.Byte();
                object value = request.Value();
                // Parameters flagged as default values are left out. Output parameters are passed
                // in like input ones and never sent back, unlike SQL Server, which returns them as
                // RETURNVALUE tokens.
                if ((status & 0x02) == 0) given.Add(new KeyValuePair<string, object>(name, value));
            }
            Call(procedure, given, reply);
        }
        catch (Exception ex)
        {
            string message = ex is PostgresException ? ((PostgresException)ex).MessageText : ex.Message;
            reply.Clear();
            reply.Error(message, procedure).Done(0xFE, 0x02, 0);
        }
    }

    static string Key(string name)
    {
        return name.TrimStart('@').ToLowerInvariant();
    }

    static void Call(string procedure, List<KeyValuePair<string, object>> given, Tokens reply)
    {
        using NpgsqlConnection connection = db.OpenConnection();
        string[] names = null, types = null;
        bool isVoid = false;
        using (NpgsqlCommand lookup = new NpgsqlCommand(
            "SELECT coalesce(p.proargnames, '{}'), ARRAY(SELECT format_type(t, NULL) FROM unnest(p.proargtypes::oid[]) WITH ORDINALITY u(t, i) ORDER BY i), " +
            "p.prorettype = 'void'::regtype FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace " +
            "WHERE n.nspname = 'public' AND p.proname = $1", connection))
        {
            lookup.Parameters.Add(new NpgsqlParameter { Value = procedure });
            using NpgsqlDataReader found = lookup.ExecuteReader();
            if (!found.Read()) throw new InvalidOperationException("Could not find stored procedure '" + procedure + "'.");
            names = found.GetFieldValue<string[]>(0);
            types = found.GetFieldValue<string[]>(1);
            isVoid = found.GetBoolean(2);
        }
        // The input arguments come first in proargnames; the TABLE columns follow them.
        StringBuilder sql = new StringBuilder(isVoid ? "SELECT " : "SELECT * FROM ");
        sql.Append('"').Append(procedure.Replace("\"", "\"\"")).Append("\"(");
        using NpgsqlCommand command = new NpgsqlCommand { Connection = connection };
        foreach (KeyValuePair<string, object> parameter in given)
        {
            int index = Array.FindIndex(names, 0, types.Length, n => Key(n) == Key(parameter.Key));
            if (index < 0) throw new InvalidOperationException(parameter.Key + " is not a parameter for procedure " + procedure + ".");
            command.Parameters.Add(new NpgsqlParameter { Value = parameter.Value ?? DBNull.Value });
            if (command.Parameters.Count > 1) sql.Append(", ");
            sql.Append('"').Append(names[index].Replace("\"", "\"\"")).Append("\" => $").Append(command.Parameters.Count).Append("::").Append(types[index]);
        }
        command.CommandText = sql.Append(')').ToString();
        if (isVoid)
        {
            command.ExecuteNonQuery();
        }
        else
        {
            using NpgsqlDataReader rows = command.ExecuteReader();
            List<object[]> values = new List<object[]>();
            while (rows.Read())
            {
                object[] row = new object[rows.FieldCount];
                rows.GetValues(row);
                values.Add(row);
            }
            reply.ResultSet(rows, values);
        }
        // The RETURNSTATUS token is always 0 whatever the function returned, while SQL Server
        // sends the procedure's RETURN value.
        reply.Byte(0x79).UInt(0).Done(0xFE, 0, 0);
    }

    /// <summary>Reads the request's bytes in TDS order (little-endian).</summary>
    class Reader
    {
        readonly byte[] data;
        int position;

        public Reader(byte[] data) { this.data = data; }
        public bool End { get { return position >= data.Length; } }
        public byte Peek() { return data[position]; }
        public byte Byte() { return data[position++]; }
        public void Skip(int count) { position += count; }
        public ushort UShort() { position += 2; return BitConverter.ToUInt16(data, position - 2); }
        public uint UInt() { position += 4; return BitConverter.ToUInt32(data, position - 4); }
        public ulong ULong() { position += 8; return BitConverter.ToUInt64(data, position - 8); }
        public string Text(int chars) { position += 2 * chars; return Encoding.Unicode.GetString(data, position - 2 * chars, 2 * chars); }

        /// <summary>One parameter's TYPE_INFO and value: INTN, DATETIMN or NVARCHAR.</summary>
        public object Value()
        {
            byte type = Byte();
            if (type == 0x26)
            {
                Byte();
                byte length = Byte();
                long value = length == 1 ? data[position] : length == 2 ? BitConverter.ToInt16(data, position)
                    : length == 4 ? BitConverter.ToInt32(data, position) : length == 8 ? BitConverter.ToInt64(data, position) : 0;
                position += length;
                return length == 0 ? null : (object)value;
            }
            if (type == 0x6F)
            {
                Byte();
                byte length = Byte();
                if (length == 0) return null;
                if (length == 4) return Base.AddDays(UShort()).AddMinutes(UShort());
                int days = (int)UInt();
                return Base.AddDays(days).AddMilliseconds(Math.Round(UInt() * 10 / 3.0));
            }
            if (type == 0xE7)
            {
                ushort max = UShort();
                Skip(5);
                if (max != 0xFFFF)
                {
                    ushort length = UShort();
                    return length == 0xFFFF ? null : Text(length / 2);
                }
                if (ULong() == ulong.MaxValue) return null;
                StringBuilder text = new StringBuilder();
                for (uint chunk = UInt(); chunk != 0; chunk = UInt()) text.Append(Text((int)chunk / 2));
                return text.ToString();
            }
            throw new InvalidOperationException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
        }
    }

    /// <summary>Builds a reply's token stream.</summary>
    class Tokens
    {
        readonly MemoryStream data = new MemoryStream();

        public Tokens Byte(byte value) { data.WriteByte(value); return this; }
        public Tokens Bytes(byte[] value) { data.Write(value); return this; }
        public Tokens UShort(int value) { return Bytes(BitConverter.GetBytes((ushort)value)); }
        public Tokens UInt(uint value) { return Bytes(BitConverter.GetBytes(value)); }
        public Tokens ULong(ulong value) { return Bytes(BitConverter.GetBytes(value)); }
        public Tokens BText(string value) { return Byte((byte)value.Length).Bytes(Encoding.Unicode.GetBytes(value)); }
        public void Clear() { data.SetLength(0); }
        public byte[] ToArray() { return data.ToArray(); }

        public Tokens Done(byte token, int status, long rows)
        {
            return Byte(token).UShort(status).UShort(token == 0xFF ? 0xC1 : 0).ULong((ulong)rows);
        }

        /// <summary>An ERROR token of class 16, which SqlClient throws as a SqlException.</summary>
        public Tokens Error(string message, string procedure = "")
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("stand-in");
            byte[] proc = Encoding.Unicode.GetBytes(procedure);
            Byte(0xAA).UShort(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + proc.Length + 4);
            UInt(50000).Byte(1).Byte(16).UShort(message.Length).Bytes(text);
            return BText("stand-in").BText(procedure).UInt(1);
        }

        /// <summary>
        /// COLMETADATA, the rows and DONEINPROC: integers as INTN, timestamps as DATETIMN and
        /// everything else as NVARCHAR(MAX) text.
        /// </summary>
        public void ResultSet(NpgsqlDataReader rows, List<object[]> values)
        {
            Type[] types = new Type[rows.FieldCount];
            Byte(0x81).UShort(types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = rows.GetFieldType(i);
                // Every column is flagged nullable with user type 0, unlike SQL Server, which
                // reports each column's own nullability.
                UInt(0).UShort(1);
                int size = IntSize(types[i]);
                if (size > 0) Byte(0x26).Byte((byte)size);
                else if (types[i] == typeof(DateTime)) Byte(0x6F).Byte(8);
                else Byte(0xE7).UShort(0xFFFF).Bytes(Collation);
                BText(rows.GetName(i));
            }
            foreach (object[] row in values)
            {
                Byte(0xD1);
                for (int i = 0; i < row.Length; i++) Cell(types[i], row[i]);
            }
            Done(0xFF, 0x10, values.Count);
        }

        static int IntSize(Type type)
        {
            return type == typeof(long) ? 8 : type == typeof(int) ? 4 : type == typeof(short) ? 2 : 0;
        }

        void Cell(Type type, object value)
        {
            bool isNull = value == null || value is DBNull;
            int size = IntSize(type);
            if (size > 0)
            {
                if (isNull) Byte(0);
                else Byte((byte)size).Bytes(BitConverter.GetBytes(Convert.ToInt64(value)).AsSpan(0, size).ToArray());
            }
            else if (type == typeof(DateTime))
            {
                if (isNull) { Byte(0); return; }
                DateTime time = (DateTime)value;
                uint ticks = (uint)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3);
                Byte(8).UInt((uint)(time.Date - Base).Days).UInt(ticks);
            }
            else if (isNull)
            {
                ULong(ulong.MaxValue);
            }
            else
            {
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                ULong((ulong)text.Length);
                if (text.Length > 0) UInt((uint)text.Length).Bytes(text);
                UInt(0);
            }
        }
    }
}
