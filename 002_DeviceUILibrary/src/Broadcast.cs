/*
 * Forwards a typed message and its payload to every handler of Broadcast_Event;
 * DeviceUIAction.Broadcast_msg is the shared instance.
 */
using Newtonsoft.Json.Linq;
using UNI.AppCommon5;
using UtilityUI.Common;

namespace DeviceUILibrary
{
    /// <summary>
    /// 广播消息接口：包含事件消息发送方法
    /// </summary>
    public class Broadcast
    {
        #region About Event
        public delegate void Broadcast_Msg(Msg_Type type, object objJson);

        public event Broadcast_Msg Broadcast_Event;

        public void SendMsg(Msg_Type type, object objJson)
        {
            // With no subscriber the message goes to no one.
            Broadcast_Event?.Invoke(type, objJson);
        }

        #endregion
    }//end Broadcast Class
}//end DeviceUILibrary Namespace
