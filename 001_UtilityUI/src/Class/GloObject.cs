/*
 * Process-wide JSON state; CheckVersion reads UpdateInfo's Ignore_Version and writes its
 * LastCheckeDate.
 */
using Newtonsoft.Json.Linq;

namespace UtilityUI.Class
{
    public class GloObject
    {
        public GloObject() { }
        public static JObject Global = new JObject();
        public static JObject UpdateInfo = new JObject();
    }

}
