// Part of the SQL Server stand-in (see TdsServer.cs): writes the little-endian fields of a TDS message.
using System.Text;

namespace TalriNex.StandIns
{
    public sealed class TdsWriter
    {
        private readonly MemoryStream _stream = new();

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

        public byte[] ToArray() => _stream.ToArray();
    }
}
