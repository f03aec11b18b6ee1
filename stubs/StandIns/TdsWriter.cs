// Part of the SQL Server stand-in (see TdsServer.cs): writes the little-endian fields of a TDS message
// and says where its packets end: every PacketData bytes, and wherever EndPacket ends one early.
using System.Text;

namespace TalriNex.StandIns
{
    public sealed class TdsWriter
    {
        private const int PacketData = TdsServer.PacketSize - 8;

        private readonly MemoryStream _stream = new();
        private readonly List<int> _packetStarts = new() { 0 };

        public int Room => PacketData - ((int)_stream.Length - _packetStarts[^1]) % PacketData;

        public void EndPacket() => _packetStarts.Add((int)_stream.Length);

        public void Byte(byte value) => _stream.WriteByte(value);

        public void Bytes(byte[] value) => _stream.Write(value);

        public void UShort(ushort value) => Bytes(BitConverter.GetBytes(value));

        public void Int(int value) => Bytes(BitConverter.GetBytes(value));

        public void UInt(uint value) => Bytes(BitConverter.GetBytes(value));

        public void ULong(ulong value) => Bytes(BitConverter.GetBytes(value));

        public void BVarChar(string value)
        {
            Byte((byte)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public IEnumerable<ArraySegment<byte>> Packets()
        {
            var data = _stream.ToArray();
            var ends = _packetStarts.Skip(1).Append(data.Length).ToList();
            for (var i = 0; i < ends.Count; i++)
                for (var offset = _packetStarts[i]; offset == _packetStarts[i] || offset < ends[i]; offset += PacketData)
                    yield return new ArraySegment<byte>(data, offset, Math.Min(PacketData, ends[i] - offset));
        }

        public byte[] ToArray() => _stream.ToArray();
    }
}
