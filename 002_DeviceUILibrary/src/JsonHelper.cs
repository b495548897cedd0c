/*
 * Converts objects to and from JSON with Newtonsoft.Json and packs byte data with GZip through
 * Compress and Decompress. There are two round-trip pairs, and they must not be mixed.
 * SerializeObjectToData and DeSerializeDataToString use the system's default ANSI code page on raw
 * bytes. CompressString and DecompressString use UTF-8 and Base64 text. JObjectToDeviceCLS maps a
 * JSON object with DEVICE_* keys onto a new DeviceCLS.
 */
using System;
using System.Text;
using System.Windows;
using System.IO;
using System.IO.Compression;
using UtilityUI.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeviceUILibrary
{
    public class JsonHelper
    {
        #region Json 相关操作

        /// <summary>
        /// 对象序列化为JSON字符串
        /// </summary>
        /// <param name="obj">需要序列化的对象</param>
        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 对象序列化为JSON字符串
        /// </summary>
        /// <param name="o">需要序列化的对象</param>
        public static byte[] SerializeObjectToData(object o)
        {
            string strJson = JsonConvert.SerializeObject(o);
            // Encoding.Default is the system ANSI code page, so characters outside it are replaced
            // before compression. DeSerializeDataToString must decode with the same encoding.
            byte[] data1 = Encoding.Default.GetBytes(strJson);
            byte[] data2 = Compress(data1);
            
            return data2;
        }

        /// <summary>
        /// 解压缩数据
        /// </summary>
        /// <param name="Sour">接受传输的字节型数据</param>
        /// <returns>能转换成字符串的数据</returns>
        public static string DeSerializeDataToString(byte[] Sour)
        {
            byte[] data1 = Decompress(Sour);
            return Encoding.Default.GetString(data1);
        }

        /// <summary>
        /// 返序列化Json到Object泛型对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T DeserializeJsonToObject<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            StringReader sr = new StringReader(json);
            object o = serializer.Deserialize(new JsonTextReader(sr), typeof(T));
            // The 'as' cast yields null rather than throwing when the result is not a T, and the
            // JSON text null also gives null.
            T t = o as T;
            return t;
        }

        /// <summary>
        /// 返序列化Json到Object对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject)
        {
            // The second argument only supplies the anonymous type's shape; its values are not
            // read.
            return JsonConvert.DeserializeAnonymousType(json, anonymousTypeObject);
        }

        #endregion

        #region 压缩相关操作

        /// <summary>
        /// 创建压缩的数组
        /// </summary>
        /// <param name="data"></param>
        public static byte[] Compress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true so that closing the GZip stream, which flushes the compressed
                // tail, does not close ms. The buffer is then read back from position 0.
                GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress, true);
                zipStream.Write(data, 0, data.Length);
                zipStream.Close();
                byte[] buffer = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(buffer, 0, buffer.Length);
                ms.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 解压byte[]
        /// </summary>
        /// <param name="data"></param>
        public static byte[] Decompress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);
                GZipStream zipStream = new GZipStream(ms, CompressionMode.Decompress, true);
                MemoryStream msreader = new MemoryStream();
                // Decompressed output is read in 4096-byte chunks until Read returns 0, so output
                // of any size is collected.
                byte[] buffer = new byte[0x1000];
                while (true)
                {
                    int reader = zipStream.Read(buffer, 0, buffer.Length);
                    if (reader <= 0)
                    {
                        break;
                    }
                    msreader.Write(buffer, 0, reader);
                }
                zipStream.Close();
                ms.Close();
                msreader.Position = 0;
                buffer = msreader.ToArray();
                msreader.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 压缩一个string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string CompressString(string str)
        {
            // UTF-8 bytes are compressed and then Base64-encoded so the result is plain text.
            // DecompressString undoes the steps in reverse order.
            return Convert.ToBase64String(Compress(Encoding.GetEncoding("UTF-8").GetBytes(str)));
        }

        /// <summary>
        /// 解压缩为string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DecompressString(string str)
        {
            // Input that is not valid Base64 throws FormatException before decompression starts.
            byte[] data = Decompress(Convert.FromBase64String(str));
            return Encoding.GetEncoding("UTF-8").GetString(data);
        }
      
        #endregion

        /// <summary>
        /// 执行路径的Json文件转换成C#设备参数DeviceCLS对象
        /// </summary>
        /// <param name="objJson"></param>
        /// <returns></returns>
        public static DeviceCLS JObjectToDeviceCLS(JObject objJson)
        {
            // An empty object returns a fresh DeviceCLS with default fields and DisableDevice
            // still false.
            DeviceCLS objDeviceCLS =new DeviceCLS();
            if (objJson.Count > 0)
            {
                for (int index = 0; index < objJson.Count; index++)
                {
                    // Every pass reads the same keys, so the outcome equals that of a single pass.
                    // A missing DEVICE_ARRIVAL converts to 0, while a missing string key gives a
                    // null token and its ToString call throws.
                    objDeviceCLS.DEVICE_ARRIVAL = Convert.ToInt16(objJson["DEVICE_ARRIVAL"]);
                    // Must be assigned before DEVICE_ICON, because the icon setter builds its
                    // image path from this value.
                    objDeviceCLS.DEVICE_WORKSAPCE_PATH = objJson["DEVICE_WORKSAPCE_PATH"].ToString();
                    objDeviceCLS.DEVICE_ICON = objJson["DEVICE_ICON"].ToString();
                    objDeviceCLS.DEVICE_ID = objJson["DEVICE_ID"].ToString();
                    objDeviceCLS.DEVICE_UI = objJson["DEVICE_UI"].ToString();
                    objDeviceCLS.DEVICE_NAME = objJson["DEVICE_NAME"].ToString();
                    objDeviceCLS.DEVICE_ENABLE = objJson["DEVICE_ENABLE"].ToString();
                    objDeviceCLS.DEVICE_ENABLE = objJson["DEVICE_ENABLE"].ToString();
                    // Goes through the DisableDevice setter, which also sets the grey background.
                    objDeviceCLS.DisableDevice = true;
                }
            }

            return objDeviceCLS;
        }
    }//end JsonHelper Class
}//end DeviceUILibrary Namespace
