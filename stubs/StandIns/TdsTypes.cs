// Part of the SQL Server stand-in (see TdsServer.cs): the TDS data types that the back end's calls
// send as parameters (int, nvarchar, the varchar of output parameters, table-valued parameters), and
// the three that results come back as: bigint (INTN 8), float (FLTN 8) and nvarchar(max).
using System.Globalization;
using System.Text;

namespace TalriNex.StandIns
{
    public enum ColumnKind
    {
        Integer,
        Real,
        Text
    }

    public sealed record TypeInfo(byte Type, int Length);

    public static class TdsTypes
    {
        public static TypeInfo ReadTypeInfo(TdsReader reader)
        {
            var type = reader.Byte();
            switch (type)
            {
                case 0x26:
                    return new TypeInfo(type, reader.Byte());
                case 0xA7 or 0xE7:
                    var maxLength = reader.UShort();
                    reader.Bytes(5);
                    return new TypeInfo(type, maxLength);
                case 0xF3:
                    return new TypeInfo(type, 0);
                default:
                    throw new NotSupportedException($"TDS type 0x{type:X2} is not supported by the SQL Server stand-in.");
            }
        }

        public static object? ReadValue(TdsReader reader, TypeInfo info)
        {
            if (info.Type == 0xF3)
                return ReadTable(reader);

            if (info.Type == 0x26)
            {
                var length = reader.Byte();
                return length switch
                {
                    0 => null,
                    1 => (long)reader.Byte(),
                    2 => (long)BitConverter.ToInt16(reader.Bytes(2)),
                    4 => (long)BitConverter.ToInt32(reader.Bytes(4)),
                    _ => BitConverter.ToInt64(reader.Bytes(8))
                };
            }

            byte[]? bytes;
            if (info.Length == 0xFFFF)
            {
                bytes = ReadPartiallyLengthPrefixed(reader);
            }
            else
            {
                var length = reader.UShort();
                bytes = length == 0xFFFF ? null : reader.Bytes(length);
            }

            if (bytes == null)
                return null;

            // The bytes of a varchar are decoded as Latin-1 whatever collation came with the type,
            // because ReadTypeInfo skips the five collation bytes; SQL Server decodes them with
            // the code page of that collation.
            return info.Type == 0xE7 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
        }

        private static byte[]? ReadPartiallyLengthPrefixed(TdsReader reader)
        {
            if (reader.ULong() == ulong.MaxValue)
                return null;

            var bytes = new MemoryStream();
            for (var chunk = reader.UInt(); chunk != 0; chunk = reader.UInt())
                bytes.Write(reader.Bytes((int)chunk));

            return bytes.ToArray();
        }

        private static SqlTable ReadTable(TdsReader reader)
        {
            reader.BVarChar();
            reader.BVarChar();
            var table = new SqlTable(reader.BVarChar(), new List<object?[]>());

            var columns = new List<(TypeInfo Info, bool Default)>();
            var count = reader.UShort();
            for (var i = 0; count != 0xFFFF && i < count; i++)
            {
                reader.UInt();
                var flags = reader.UShort();
                columns.Add((ReadTypeInfo(reader), (flags & 0x0200) != 0));
                reader.BVarChar();
            }

            for (var token = reader.Byte(); token != 0x00; token = reader.Byte())
                reader.Bytes(reader.UShort() * (token == 0x10 ? 3 : 2));

            while (reader.Byte() == 0x01)
                table.Rows.Add(columns.Select(c => c.Default ? null : ReadValue(reader, c.Info)).ToArray());

            return table;
        }

        public static ColumnKind KindOf(IEnumerable<object?> values)
        {
            var present = values.Where(v => v != null).ToList();
            if (present.Count == 0 || present.Any(v => v is not (long or double)))
                return ColumnKind.Text;

            return present.All(v => v is long) ? ColumnKind.Integer : ColumnKind.Real;
        }

        public static void WriteTypeInfo(TdsWriter writer, ColumnKind kind, byte[] collation)
        {
            if (kind == ColumnKind.Text)
            {
                writer.Byte(0xE7);
                writer.UShort(0xFFFF);
                writer.Bytes(collation);
                return;
            }

            writer.Byte(kind == ColumnKind.Integer ? (byte)0x26 : (byte)0x6D);
            writer.Byte(8);
        }

        public static void WriteValue(TdsWriter writer, ColumnKind kind, object? value)
        {
            if (kind != ColumnKind.Text)
            {
                writer.Byte(value == null ? (byte)0 : (byte)8);
                if (value != null)
                    writer.Bytes(kind == ColumnKind.Integer
                        ? BitConverter.GetBytes((long)value)
                        : BitConverter.GetBytes(Convert.ToDouble(value)));
                return;
            }

            if (value == null)
            {
                writer.ULong(ulong.MaxValue);
                return;
            }

            var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
            writer.ULong((ulong)bytes.Length);
            for (var offset = 0; offset < bytes.Length;)
            {
                // A chunk stands whole in one packet with its length, the packet ending early where too little
                // room is left: SqlClient does not always read a chunk that runs on into the next packet.
                if (writer.Room < 6)
                    writer.EndPacket();

                var chunk = Math.Min(bytes.Length - offset, writer.Room - 4);
                writer.UInt((uint)chunk);
                writer.Bytes(bytes[offset..(offset + chunk)]);
                offset += chunk;
            }

            writer.UInt(0);
        }
    }
}
