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
            for (int i = 8; i < byName.Length; i++) byName[i] = 0xFE;
            Assert.Equal("Macro 2", BitCalc.GetStrID(byName));
            byte[] byID = new byte[128];
            Encoding.Unicode.GetBytes("7").CopyTo(byID, 0);
            Assert.Equal("7", BitCalc.GetStrID(byID));
        }
    }
}
