/*
 * Tests of MacroHelp: the 16-bit key slot, which holds the press state in bit 15 and the delay in
 * the lower 15 bits, decoding of name and ID buffers, and loading the shipped key table into a
 * DataTable.
 */
using System;
using System.IO;
using System.Text;
using MacroUI;
using Xunit;

namespace KeyboardUtility.Tests
{
    public class MacroUITests
    {
        [Fact]
        public void KeySlotPacksStateInBit15AndDelayBelow()
        {
            ushort wPress = MacroHelp.set16_bit(20, 1);
            // A delay of 20 is 0x14; state 1 adds 0x8000, giving 0x8014.
            Assert.Equal(0x8014, wPress);
            Assert.Equal(20, wPress & 0x7FFF);
            Assert.Equal(1, (wPress >> 15) & 1);
            // State 0 leaves bit 15 clear, so the slot equals the delay.
            Assert.Equal(5, MacroHelp.set16_bit(5, 0));
        }

        [Fact]
        public void NameAndIdDecodeFromStoreBuffers()
        {
            byte[] byName = new byte[32];
            Encoding.UTF8.GetBytes("宏 1").CopyTo(byName, 0);
            // "宏 1" is 5 UTF-8 bytes (3+1+1), so byte 5 ends the name and the 0xFE at index 10
            // must be ignored.
            byName[10] = 0xFE;
            Assert.Equal("宏 1", MacroHelp.GetStrID(byName));
            byte[] byID = new byte[128];
            Encoding.Unicode.GetBytes("12").CopyTo(byID, 0);
            Assert.Equal("12", MacroHelp.GetStrID(byID));
        }

        [Fact]
        public void ShippedKeyTableGivesEachCodeItsName()
        {
            // The table is copied beside the startup path, where ConvertXMLToDataSet is expected
            // to look, and deleted afterwards.
            string strKeys = Path.Combine(System.Windows.Forms.Application.StartupPath, "Keys.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Keys.xml"), strKeys, true);
            try
            {
                MacroHelp.ConvertXMLToDataSet();
                // One row with 256 columns, CODE_00 to CODE_FF, each holding a key name.
                Assert.Equal(256, MacroHelp.DataTable.Columns.Count);
                Assert.Equal("A", MacroHelp.DataTable.Rows[0]["CODE_" + 0x41.ToString("X2")].ToString());
                Assert.Equal("F1", MacroHelp.DataTable.Rows[0]["CODE_70"].ToString());
            }
            finally
            {
                File.Delete(strKeys);
            }
        }
    }
}
