/*
 * 反射处理：同名属性的复制。
 */
using System.Reflection;

namespace UtilityUI.Common
{
    public static class ReflectProcess
    {
        /// <summary>
        /// 新建 TOut，并把 TIn 中可读且 TOut 中同名可写的属性值复制过去
        /// </summary>
        public static TOut MappingProperty<TIn, TOut>(TIn objIn) where TOut : new()
        {
            // Target properties with no matching source property keep the defaults from the
            // parameterless constructor.
            TOut objOut = new TOut();
            foreach (PropertyInfo propIn in typeof(TIn).GetProperties())
            {
                PropertyInfo propOut = typeof(TOut).GetProperty(propIn.Name);
                // Copies only when the target type accepts the source type. int to int copies,
                // while int to long or string to int is skipped without error.
                if (propIn.CanRead && propOut != null && propOut.CanWrite && propOut.PropertyType.IsAssignableFrom(propIn.PropertyType))
                {
                    propOut.SetValue(objOut, propIn.GetValue(objIn));
                }
            }
            return objOut;
        }

        /// <summary>
        /// 用用户信息应答的数据和令牌设置 FullUserInfo
        /// </summary>
        public static void SettingFullUserInfo(object objData, string strAccessToken)
        {
            // Reads the runtime type's public instance properties, so any object can be passed.
            // For UserInfo_Data, all four property names match FullUserInfo.
            foreach (PropertyInfo propIn in objData.GetType().GetProperties())
            {
                PropertyInfo propOut = typeof(FullUserInfo).GetProperty(propIn.Name, BindingFlags.Public | BindingFlags.Static);
                if (propOut != null && propOut.PropertyType.IsAssignableFrom(propIn.PropertyType))
                {
                    propOut.SetValue(null, propIn.GetValue(objData));
                }
            }
            // The token is set last from the argument, so it wins over any same-named property
            // copied from objData.
            FullUserInfo.access_token = strAccessToken;
        }
    }
}
