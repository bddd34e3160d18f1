/*
 * Converts unsigned integers to and from bool arrays that hold one bit per element, with the least
 * significant bit at index 0. It also formats such arrays as text. GetBits and the Get*
 * conversions undo each other for full-width arrays. GetBitString prints in array order, so the
 * lowest bit comes first.
 */
using System;

namespace Abide_AddOn_API.Classes {
    public static class BitHelper {

        #region "To Bits"
        /// <summary>
        /// Tests the low bit of v and then shifts it out, so element k is bit k. For example, 6
        /// gives false, true, true, false and then four false.
        /// </summary>
        public static bool[] GetBits(Byte value) {
            bool[] bitsToReturn = new bool[8];
            // Widening to ulong lets every overload run the same test-and-shift loop.
            ulong v = value;
            for (int k = 0; k < 8; k++) {
                if (v % 2 == 0) {
                    bitsToReturn[k] = false;
                } else {
                    bitsToReturn[k] = true;
                }
                v >>= 1;
            }
            return bitsToReturn;
        }

        public static bool[] GetBits(ushort value) {
            bool[] bitsToReturn = new bool[16];
            ulong v = value;
            for (int k = 0; k < 16; k++) {
                if (v % 2 == 0) {
                    bitsToReturn[k] = false;
                } else {
                    bitsToReturn[k] = true;
                }
                v >>= 1;
            }
            return bitsToReturn;
        }

        public static bool[] GetBits(uint value) {
            bool[] bitsToReturn = new bool[32];
            ulong v = value;
            for (int k = 0; k < 32; k++) {
                if (v % 2 == 0) {
                    bitsToReturn[k] = false;
                } else {
                    bitsToReturn[k] = true;
                }
                v >>= 1;
            }
            return bitsToReturn;
        }

        public static bool[] GetBits(ulong value) {
            bool[] bitsToReturn = new bool[64];
            ulong v = value;
            for (int k = 0; k < 64; k++) {
                if (v % 2 == 0) {
                    bitsToReturn[k] = false;
                } else {
                    bitsToReturn[k] = true;
                }
                v >>= 1;
            }
            return bitsToReturn;
        }
        #endregion

        #region "To Actual"
        /// <summary>
        /// Copies the input into an eight-element array. A shorter input leaves its high bits
        /// false, and one longer than eight makes Array.Copy throw, as does a null input.
        /// </summary>
        public static byte GetByte(bool[] BitValues) {
            bool[] bits = new bool[8];
            Array.Copy(BitValues, bits, BitValues.Length);
            byte valueToReturn = 0;
            for (int k = 7; k >= 0; k--) {
                if (bits[k]) {
                    // Adds 2^k for each set bit. With bits 1 and 2 set, the sum is 2 + 4 = 6.
                    valueToReturn += (byte)Math.Pow(2, k);
                }
            }
            return valueToReturn;
        }
        public static ushort GetUShort(bool[] BitValues) {
            bool[] bits = new bool[16];
            Array.Copy(BitValues, bits, BitValues.Length);
            ushort valueToReturn = 0;
            for (int k = 15; k >= 0; k--) {
                if (bits[k]) {
                    valueToReturn += (ushort)Math.Pow(2, k);
                }
            }
            return valueToReturn;
        }
        public static uint GetUInt(bool[] BitValues) {
            bool[] bits = new bool[32];
            Array.Copy(BitValues, bits, BitValues.Length);
            uint valueToReturn = 0x0;
            for (int k = 31; k >= 0; k--) {
                if (bits[k]) {
                    valueToReturn += (uint)Math.Pow(2, k);
                }
            }
            return valueToReturn;
        }
        public static ulong GetULong(bool[] BitValues) {
            bool[] bits = new bool[64];
            Array.Copy(BitValues, bits, BitValues.Length);
            ulong valueToReturn = 0x0;
            for (int k = 63; k >= 0; k--) {
                if (bits[k]) {
                    // Math.Pow returns a double, and every power of two up to 2^63 is exact in a
                    // double, so the cast keeps the top bit's full value.
                    valueToReturn += (ulong)Math.Pow(2, k);
                }
            }
            return valueToReturn;
        }
        #endregion

        /// <summary>
        /// Puts a space before each new group of four, in array order. GetBits of 6 prints as "0110
        /// 0000", and an empty array gives an empty string.
        /// </summary>
        public static string GetBitString(bool[] Bits) {
            string result = string.Empty;
            int space = 0;
            for (int k = 0; k < Bits.Length; k++) {
                if (space == 4) {
                    space = 0;
                    result += " ";
                }
                result += (Bits[k]) ? "1" : "0";
                space++;
            }
            return result;
        }
    }
}
