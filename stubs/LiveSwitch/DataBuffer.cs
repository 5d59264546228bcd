// Stand-in for LiveSwitch's DataBuffer: a view of Length bytes of an array from Index.
using System;

namespace FM.LiveSwitch
{
    public sealed class DataBuffer
    {
        private DataBuffer(byte[] data, int index, int length)
        {
            Data = data;
            Index = index;
            Length = length;
        }

        public byte[] Data { get; private set; }

        public int Index { get; private set; }

        public int Length { get; private set; }

        public static DataBuffer Wrap(byte[] data)
        {
            return new DataBuffer(data ?? new byte[0], 0, data?.Length ?? 0);
        }

        /// <summary>A buffer of that many zero bytes.</summary>
        public static DataBuffer Allocate(int length)
        {
            return new DataBuffer(new byte[length], 0, length);
        }

        /// <summary>A copy of the bytes in view.</summary>
        public byte[] ToArray()
        {
            var bytes = new byte[Length];
            Array.Copy(Data, Index, bytes, 0, Length);
            return bytes;
        }

        public byte[] ToBytes()
        {
            return ToArray();
        }
    }
}
