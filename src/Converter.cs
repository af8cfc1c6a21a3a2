/*
 * Converts numbers between the host's byte order and big- or little-endian order. Each
 * GetBigEndian overload swaps bytes only on little-endian hosts, and each GetLittleEndian overload
 * swaps only on big-endian hosts, so a value already in the target order comes back unchanged.
 * Reversing the bytes twice restores the original, so the same call also turns a value read in
 * that order back into host order.
 */
using System;
using System.Text;

public class Converter {

    public static int GetBigEndian(int value) {
        if (BitConverter.IsLittleEndian) {
            return swapByteOrder(value);
        }
        return value;
    }

    public static UInt16 GetBigEndian(UInt16 value) {
        if (BitConverter.IsLittleEndian) {
            return swapByteOrder(value);
        }
        return value;
    }

    public static UInt32 GetBigEndian(UInt32 value) {
        if (BitConverter.IsLittleEndian) {
            return swapByteOrder(value);
        }
        return value;
    }

    public static long GetBigEndian(long value) {
        if (BitConverter.IsLittleEndian) {
            return swapByteOrder(value);
        }
        return value;
    }

   

    public static double GetBigEndian(double value) {
        if (BitConverter.IsLittleEndian) {
            return swapByteOrder(value);
        }
        return value;
    }

    public static float GetBigEndian(float value) {
        if (BitConverter.IsLittleEndian) {
            // Reinterprets the float's four bytes as an int, swaps them, then reads the result
            // back as a float, so the bit pattern is reversed rather than the numeric value.
            return BitConverter.ToSingle(BitConverter.GetBytes(swapByteOrder(BitConverter.ToInt32(BitConverter.GetBytes(value), 0))), 0);
        }
        return value;
    }

    public static int GetLittleEndian(int value) {
        if (BitConverter.IsLittleEndian) {
            return value;
        }
        return swapByteOrder(value);
    }

    public static UInt32 GetLittleEndian(UInt32 value) {
        if (BitConverter.IsLittleEndian) {
            return value;
        }
        return swapByteOrder(value);
    }

    public static UInt16 GetLittleEndian(UInt16 value) {
        if (BitConverter.IsLittleEndian) {
            return value;
        }
        return swapByteOrder(value);
    }

    public static double GetLittleEndian(double value) {
        if (BitConverter.IsLittleEndian) {
            return value;
        }
        return swapByteOrder(value);
    }

    
    #region swapByteOrder
    /// <summary>
    /// Moves each byte to the mirrored position, so 0x11223344 becomes 0x44332211.
    /// </summary>
    private static int swapByteOrder(int value) {
            // The uint masks promote the expression to long, so shifting the top byte right brings
            // in no sign bits; the cast keeps the low 32 bits.
            int littleEndian = 
                (int)(    
                    ((0xFF000000 & value) >> 24) 
                    | ((0x00FF0000 & value) >> 8) 
                    | ((0x0000FF00 & value) << 8) 
                    | ((0x000000FF & value) << 24)
                );
            return littleEndian;
    }

    private static long swapByteOrder(long value) {
            // Working on ulong makes the right shifts fill with zeros instead of copies of the
            // sign bit.
            ulong uvalue = (ulong)value;
            ulong swapped = 
                (((0x00000000000000FF) & uvalue) << 56) |
                (((0x000000000000FF00) & uvalue) << 40) |
                (((0x0000000000FF0000) & uvalue) << 24) |
                (((0x00000000FF000000) & uvalue) << 8) |
                (((0x000000FF00000000) & uvalue) >> 8) |
                (((0x0000FF0000000000) & uvalue) >> 24) |
                (((0x00FF000000000000) & uvalue) >> 40) |
                (((0xFF00000000000000) & uvalue) >> 56);
            return (long)swapped;
    }

    static UInt16 swapByteOrder(UInt16 value) {
        return (UInt16)(
            ((0xFF00 & value) >> 8) 
            | ((0x00FF & value) << 8) 
       );
        
    }

    static UInt32 swapByteOrder(UInt32 value) {
            UInt32 littleEndian = 
                (    
                    ((0xFF000000 & value) >> 24) 
                    | ((0x00FF0000 & value) >> 8) 
                    | ((0x0000FF00 & value) << 8) 
                    | ((0x000000FF & value) << 24)
                );
            return littleEndian;
    }

  
    static double swapByteOrder(double value) {
        // Reverses all eight bytes from BitConverter and rebuilds the double from them.
        byte[] b = BitConverter.GetBytes(value);
        Array.Reverse(b, 0, b.Length);
        return BitConverter.ToDouble(b, 0);
    }
    #endregion
}
