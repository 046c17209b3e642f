using System;
using System.Windows;

namespace telbeVex.Classes.Network
{
    public class ScnBlock
    {

        public byte Opcode {get;set;}
        public uint Length { get; set; }
        public byte[] Data { get; set; }

        /// <summary>
        /// Takes one block (opcode byte, 4-byte length, payload) off the front of data; data then
        /// holds the rest, or null when nothing remains.
        /// </summary>
        public static ScnBlock StripBloc(ref byte[] data)
        {
            ScnBlock bloc = new ScnBlock();
            
            try
            {
                bloc.Opcode = data[0];
                bloc.Length = BitConverter.ToUInt32(data, 1);
                // An incomplete payload returns Data null and leaves data untouched, so more bytes
                // can be appended and read again.
                if (bloc.Length > (uint)(data.Length - 5))
                {
                    return bloc;
                }
                bloc.Data = new byte[(int)bloc.Length];
                Buffer.BlockCopy(data, 5, bloc.Data, 0, (int)bloc.Length);

                if (data.Length == bloc.Length + 5)
                {
                    data = null;
                }
                else
                {
                    byte[] newData = new byte[data.Length - bloc.Length - 5];
                    Buffer.BlockCopy(data, (int)bloc.Length + 5, newData, 0, newData.Length);
                    data = newData;
                }
            }
            catch (Exception)
            {
            }
            return bloc;
        }
    }
}
