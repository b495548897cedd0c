/*
 * Wraps the MacroApi.dll reads into list-based and ID-based calls. Each read creates an empty
 * MACRO_DATA_EX, passes it by reference for the native call to fill, and ignores the returned
 * bool. Methods taking DEVIC pass that device path, while the others pass null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;

namespace MacroUI
{
    public class MacroSDK
    {

        #region 获取所有的宏
        /// <summary>
        /// 获取所有的宏
        /// </summary>
        public ObservableCollection<MacroData> Get_MACRO_DATA_EX_All()
        {
            ObservableCollection<MacroData> listMacroData = new ObservableCollection<MacroData>();
            // Counts first, then reads each macro by zero-based index.
            int num = MacroAPI.MacroApi_GetCount(null);
            try
            {
                for (int i = 0; i < num; i++)
                {
                    MacroData macroData = new MacroData();

                    MacroAPI.MACRO_DATA_EX dataEx = new MacroAPI.MACRO_DATA_EX();
                    MacroAPI.MacroApi_Get1(null, i, ref dataEx);

                    macroData.Name = MacroHelp.GetStrID(dataEx.MacroData.Head.chName);
                    macroData.MacroID = MacroHelp.GetStrID(dataEx.Head.szMacroID);
                    // MacroID must be numeric text within the Int16 range. "12" gives ID 12, while
                    // "abc" or "40000" throws, and the catch reports it and returns only the macros
                    // read before that point.
                    macroData.ID = Convert.ToInt16(macroData.MacroID);
                    listMacroData.Add(macroData);
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("macroID 转换出错");
            }
            return listMacroData;
        }
        #endregion

        #region 获取对应ID的宏数据
        public MacroAPI.MACRO_DATA_EX Get_MACRO_DATA_EX(string ID)
        {
            MacroAPI.MACRO_DATA_EX datas = new MacroAPI.MACRO_DATA_EX();
            MacroAPI.MacroApi_Get2(null, new StringBuilder(ID), ref datas);
            return datas;
        }
        #endregion

        #region 获取对应设备的所有宏
        public List<MacroAPI.MACRO_DATA_EX> Get_MACRO_DATA_EX_Device_All(string DEVIC)
        {
            List<MacroAPI.MACRO_DATA_EX> listMacroEx = new List<MacroAPI.MACRO_DATA_EX>();
            // Unlike Get_MACRO_DATA_EX_All, exceptions here propagate, and the raw structures are
            // returned without decoding.
            int num = MacroAPI.MacroApi_GetCount(new StringBuilder(DEVIC));
            for (int j = 0; j < num; j++)
            {
                MacroAPI.MACRO_DATA_EX datas = new MacroAPI.MACRO_DATA_EX();
                MacroAPI.MacroApi_Get1(new StringBuilder(DEVIC), j, ref datas);

                listMacroEx.Add(datas);
            }

            return listMacroEx;
        }
        #endregion

        #region 获取对应设备的对应宏数据
        public MacroAPI.MACRO_DATA_EX Get_MACRO_DATA_EX_Device(string DEVIC,string ID)
        {
            MacroAPI.MACRO_DATA_EX datas = new MacroAPI.MACRO_DATA_EX();
            MacroAPI.MacroApi_Get2(new StringBuilder(DEVIC),new StringBuilder(ID), ref datas);
            return datas;
        }
        #endregion
    }
}
