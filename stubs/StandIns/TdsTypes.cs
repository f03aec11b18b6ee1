// Part of the SQL Server stand-in (see TdsServer.cs): the TDS data types that SqlClient sends as
// parameters, table-valued parameters among them, and the three that results come back as:
// bigint (INTN 8), float (FLTN 8) and nvarchar(max).
using System.Globalization;
using System.Numerics;
using System.Text;

namespace TalriNex.StandIns
{
    public enum ColumnKind
    {
        Integer,
        Real,
        Text
    }

    public sealed record TypeInfo(byte Type, int Length, byte Scale);

    public static class TdsTypes
    {
        public static TypeInfo ReadTypeInfo(TdsReader reader)
        {
            var type = reader.Byte();
            switch (type)
            {
                case 0x30 or 0x32:
                    return new TypeInfo(type, 1, 0);
                case 0x34:
                    return new TypeInfo(type, 2, 0);
                case 0x38 or 0x3B:
                    return new TypeInfo(type, 4, 0);
                case 0x7F or 0x3E or 0x3D:
                    return new TypeInfo(type, 8, 0);
                case 0x26 or 0x68 or 0x6D or 0x6F or 0x24:
                    return new TypeInfo(type, reader.Byte(), 0);
                case 0x6A or 0x6C:
                    var length = reader.Byte();
                    reader.Byte();
                    return new TypeInfo(type, length, reader.Byte());
                case 0xA7 or 0xAF or 0xE7 or 0xEF:
                    var maxLength = reader.UShort();
                    reader.Bytes(5);
                    return new TypeInfo(type, maxLength, 0);
                case 0xA5 or 0xAD:
                    return new TypeInfo(type, reader.UShort(), 0);
                case 0xF3:
                    return new TypeInfo(type, 0, 0);
                default:
                    throw new NotSupportedException($"TDS type 0x{type:X2} is not supported by the SQL Server stand-in.");
            }
        }

        public static object? ReadValue(TdsReader reader, TypeInfo info)
        {
            switch (info.Type)
            {
                case 0x30 or 0x32 or 0x34 or 0x38 or 0x7F or 0x3B or 0x3E or 0x3D:
                    return Decode(info, reader.Bytes(info.Length));
                case 0x26 or 0x68 or 0x6D or 0x6F or 0x24 or 0x6A or 0x6C:
                    var length = reader.Byte();
                    return length == 0 ? null : Decode(info, reader.Bytes(length));
                case 0xF3:
                    return ReadTable(reader);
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

            return bytes == null ? null : Decode(info, bytes);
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

        private static object Decode(TypeInfo info, byte[] bytes)
        {
            switch (info.Type)
            {
                case 0xE7 or 0xEF:
                    return Encoding.Unicode.GetString(bytes);
                case 0xA7 or 0xAF:
                    return Encoding.Latin1.GetString(bytes);
                case 0xA5 or 0xAD:
                    return bytes;
                case 0x24:
                    return new Guid(bytes).ToString();
                case 0x3B or 0x3E or 0x6D:
                    return bytes.Length == 4 ? BitConverter.ToSingle(bytes) : BitConverter.ToDouble(bytes);
                case 0x3D or 0x6F:
                    var days = BitConverter.ToInt32(bytes);
                    var ticks = BitConverter.ToUInt32(bytes, 4);
                    return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(ticks * 10 / 3.0)
                        .ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                case 0x6A or 0x6C:
                    var magnitude = (double)new BigInteger(bytes.AsSpan(1), isUnsigned: true);
                    return (bytes[0] == 0 ? -magnitude : magnitude) / Math.Pow(10, info.Scale);
                default:
                    return bytes.Length switch
                    {
                        1 => (long)bytes[0],
                        2 => (long)BitConverter.ToInt16(bytes),
                        4 => (long)BitConverter.ToInt32(bytes),
                        _ => BitConverter.ToInt64(bytes)
                    };
            }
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
            if (bytes.Length > 0)
            {
                writer.UInt((uint)bytes.Length);
                writer.Bytes(bytes);
            }

            writer.UInt(0);
        }
    }
}
