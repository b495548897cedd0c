/*
 * Static byte helpers for device data: nibble extraction, reading and setting single bits, and
 * decoding a zero-padded byte buffer to a string. GetBit counts bits from 0, while set_bit counts
 * from 1.
 */
using System;
using System.Text;

namespace DeviceUI.SDK
{
    public class BitCalc
    {
        /// <summary>
        /// Returns the low nibble, 0–15; for 0xA7 this is 7.
        /// </summary>
        public static int GetLow4(byte data)
        {
            return (data & 0x0F);
        }
        /// <summary>
        /// Returns the high nibble shifted down, 0–15; for 0xA7 this is 10.
        /// </summary>
        public static int getHeight4(byte data)
        {
            return (data & 0xF0) >> 4;
        }

        /// <summary>
        /// Index 0 is the least significant bit; any index outside 0–7 yields 0 rather than an
        /// error.
        /// </summary>
        public static int GetBit(byte data, short index)
        {
            byte i;
            switch (index)
            {
                case (0):
                    i = 0x01;
                    break;
                case (1):
                    i = 0x02;
                    break;
                case (2):
                    i = 0x04;
                    break;
                case (3):
                    i = 0x08;
                    break;
                case (4):
                    i = 0x10;
                    break;
                case (5):
                    i = 0x20;
                    break;
                case (6):
                    i = 0x40;
                    break;
                case (7):
                    i = 0x80;
                    break;
                default:
                    return 0;
            }
            if ((data & i) == i)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public static byte set_bit(byte data, int index, bool flag)
        {
            if (index > 8 || index < 1)
            {
                throw new ArgumentOutOfRangeException("位过8或小于1是不可以的");
            }
            // Maps the 1-based index to a mask: 1→1, 2→2<<0=2, 3→2<<1=4, up to 8→2<<6=128.
            int position = (index < 2) ? index : 2 << (index - 2);
            if (flag == false)
            {
                return (byte)(data & ~position);
            }
            else
            {
                return (byte)(data | position);
            }
        }

        /// <summary>
        /// Changes the caller's array in place: after the first zero byte, every 0xFE becomes zero;
        /// all NULs are then stripped from the UTF-8 text, so {0x41,0,0xFE} gives "A".
        /// </summary>
        public static string GetStrID(byte[] cc)
        {
            bool dd = false;
            for (int i = 0; i < cc.Length; i++)
            {
                if (cc[i] == 0)
                {
                    dd = true;
                }
                if (dd == true && cc[i] == 0xFE)
                {
                    cc[i] = 0;
                }
            }
            return Encoding.UTF8.GetString(cc).Replace("\0", "");
        }
    }
}
