/*
 * The same three CRC starting values, declared again in this namespace.
 */
namespace Ymodem
{
     public enum InitialCrcValue 
    { 
        Zeros, 
        NonZero1 = 0xffff, 
        NonZero2 = 0x1D0F,
    }
}
