/*
 * Static JObjects shared process-wide; BootCheckVersion reads and writes UpdateInfo.
 */
using Newtonsoft.Json.Linq;

namespace UtilityUI
{
    public class GloObject
    {
        public static JObject Global = new JObject();
        public static JObject UpdateInfo = new JObject();
    } 
}
