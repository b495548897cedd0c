/*
 * Tests of the DeviceUILibrary helpers: JsonHelper's gzip and Base64 packings of JSON and text,
 * the Broadcast event, and DeviceUIAction.GetInstance, which loads a class from a plugin file and
 * gives null when it cannot.
 */
using System;
using System.IO;
using DeviceUILibrary;
using Xunit;

namespace KeyboardUtility.Tests
{
    public class DeviceUILibraryTests
    {
        [Fact]
        public void DataPairRoundTripsAnObjectThroughGzip()
        {
            byte[] data = JsonHelper.SerializeObjectToData(new { DEVICE_ID = "vid_1a81-pid_206f", DEVICE_ARRIVAL = 1 });
            // 0x1f is the first byte of every gzip stream, so the data must be compressed, not
            // plain JSON.
            Assert.Equal(0x1f, data[0]);
            string strJson = JsonHelper.DeSerializeDataToString(data);
            // The JSON is expected to be compact, with properties in declaration order.
            Assert.Equal("{\"DEVICE_ID\":\"vid_1a81-pid_206f\",\"DEVICE_ARRIVAL\":1}", strJson);
            // The template object names only DEVICE_ARRIVAL, and that is the only field read back.
            Assert.Equal(1, JsonHelper.DeserializeAnonymousType(strJson, new { DEVICE_ARRIVAL = 0 }).DEVICE_ARRIVAL);
        }

        [Fact]
        public void StringPairRoundTripsUtf8AsBase64()
        {
            // Mixing CJK characters and a symbol checks that multi-byte UTF-8 survives the round
            // trip.
            string strText = "宏 macro ⇑";
            string strPacked = JsonHelper.CompressString(strText);
            Assert.Equal(strText, JsonHelper.DecompressString(strPacked));
        }

        [Fact]
        public void PairsRejectInputThatIsNotTheirs()
        {
            // The string contains characters outside Base64, so decoding fails before any
            // decompression.
            Assert.Throws<FormatException>(() => JsonHelper.DecompressString("not base64!"));
            // Four bytes without a gzip header must raise exactly Exception, not a subclass, and
            // carry a message.
            Exception ex = Assert.Throws<Exception>(() => JsonHelper.Decompress(new byte[] { 1, 2, 3, 4 }));
            Assert.False(string.IsNullOrEmpty(ex.Message));
            Assert.Null(JsonHelper.DeserializeJsonToObject<string[]>("null"));
        }

        [Fact]
        public void SendMsgReachesSubscriberOrNoOne()
        {
            Broadcast broadcast = new Broadcast();
            // With no subscriber attached, SendMsg must not throw.
            broadcast.SendMsg(Msg_Type.Save, "x");

            Msg_Type received = Msg_Type.Loaded;
            object payload = null;
            broadcast.Broadcast_Event += (type, obj) => { received = type; payload = obj; };
            broadcast.SendMsg(Msg_Type.SwitchProfile, "profile 2");
            Assert.Equal(Msg_Type.SwitchProfile, received);
            Assert.Equal("profile 2", payload);
        }

        [Fact]
        public void GetInstanceGivesNullForMissingOrWrongPlugin()
        {
            Assert.Null(DeviceUIAction.GetInstance(Path.GetTempPath().TrimEnd('/'), "NoSuchPlugin.dll", "DeviceUI", "Device"));
            string strDir = Path.GetDirectoryName(typeof(JsonHelper).Assembly.Location);
            Assert.Null(DeviceUIAction.GetInstance(strDir, "DeviceUILibrary.dll", "DeviceUILibrary", "NoSuchClass"));
            // Broadcast does exist in the assembly, yet null is still expected, so finding the
            // class alone is not enough.
            Assert.Null(DeviceUIAction.GetInstance(strDir, "DeviceUILibrary.dll", "DeviceUILibrary", "Broadcast"));
        }
    }
}
