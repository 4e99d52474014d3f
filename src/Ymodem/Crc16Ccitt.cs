/*
 * Computes a 16-bit CRC over a whole array, most significant bit first, from the start value fixed
 * at construction; the Ymodem sender appends it to each block.
 */
namespace Ymodem
{
    /// <summary>
    /// CRC-16 CCITT (polynomial 0x1021), computed bit by bit from the chosen start value.
    /// </summary>
    public class Crc16Ccitt
    {
        private const ushort POLYNOMIAL = 0x1021;
        private ushort m_InitialValue;

        public Crc16Ccitt(InitialCrcValue initial_value)
        {
            m_InitialValue = (ushort)initial_value;
        }

        public ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = m_InitialValue;
            foreach (byte value in bytes)
            {
                crc ^= (ushort)(value << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    // A set top bit means the polynomial is XORed in after the shift, and the
                    // ushort cast drops the bit shifted out.
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ POLYNOMIAL) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
