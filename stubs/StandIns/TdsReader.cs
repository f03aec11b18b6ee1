// Part of the SQL Server stand-in (see TdsServer.cs): reads the little-endian fields of a TDS message.
using System.Text;

namespace TalriNex.StandIns
{
    public sealed class TdsReader
    {
        private readonly byte[] _data;

        public TdsReader(byte[] data)
        {
            _data = data;
        }

        public int Position { get; set; }

        public byte Peek() => _data[Position];

        public byte Byte() => _data[Position++];

        public byte[] Bytes(int count)
        {
            var bytes = _data.AsSpan(Position, count).ToArray();
            Position += count;
            return bytes;
        }

        public ushort UShort() => BitConverter.ToUInt16(Bytes(2));

        public uint UInt() => BitConverter.ToUInt32(Bytes(4));

        public ulong ULong() => BitConverter.ToUInt64(Bytes(8));

        public string Chars(int count) => Encoding.Unicode.GetString(Bytes(count * 2));

        public string BVarChar() => Chars(Byte());

        public void SkipAllHeaders()
        {
            var length = (int)UInt();
            Position += length - 4;
        }
    }
}
