/*
 * Tests of DeviceUI.SDK helpers that turn fixed-size device buffers into strings and marshal a
 * header struct into unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using DeviceUI.SDK;
using Xunit;

namespace KeyboardUtility.Tests
{
    public class DeviceUITests
    {
        [Fact]
        public void KeyMacroNameAndIdDecodeFromDeviceBuffers()
        {
            byte[] byName = new byte[32];
            Encoding.UTF8.GetBytes("Macro 2").CopyTo(byName, 0);
            // "Macro 2" takes 7 bytes, so byte 7 stays zero as a terminator; the 0xFE filler after
            // it must not reach the result.
            for (int i = 8; i < byName.Length; i++) byName[i] = 0xFE;
            Assert.Equal("Macro 2", BitCalc.GetStrID(byName));
            byte[] byID = new byte[128];
            // This 128-byte buffer holds UTF-16 text (0x37 0x00 for "7"), unlike the 32-byte UTF-8
            // buffer above.
            Encoding.Unicode.GetBytes("7").CopyTo(byID, 0);
            Assert.Equal("7", BitCalc.GetStrID(byID));
        }

        [Fact]
        public void StructToIntPtrHandsBackLiveCopy()
        {
            kmp_SDK.DEVICE_DATA_HEAD head = new kmp_SDK.DEVICE_DATA_HEAD { wSize = 0x1234, chName = new byte[32] };
            for (int i = 0; i < head.chName.Length; i++) head.chName[i] = (byte)(i + 1);
            // The returned pointer is freed with FreeHGlobal in finally, so the caller owns that
            // memory.
            IntPtr ptr = kmp_SDK.StructToIntPtr(head);
            try
            {
                kmp_SDK.DEVICE_DATA_HEAD copy = (kmp_SDK.DEVICE_DATA_HEAD)Marshal.PtrToStructure(ptr, typeof(kmp_SDK.DEVICE_DATA_HEAD));
                Assert.Equal(head.wSize, copy.wSize);
                // Comparing chName element by element checks that the 32-byte array survives
                // marshalling.
                Assert.Equal(head.chName, copy.chName);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
