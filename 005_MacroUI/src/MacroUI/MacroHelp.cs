/*
 * Static helpers for the macro editor. They load the key table from Keys.xml into a shared
 * DataTable, search the WPF visual tree up or down for a control, pack and unpack bits of macro
 * key bytes, and turn fixed-size native byte buffers into strings. The only state is DataTable,
 * which ConvertXMLToDataSet must fill before anything reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace MacroUI
{
    public class MacroHelp
    {
        /// <summary>
        /// Keeps its previous value when loading fails, which on the first run is null.
        /// </summary>
        public static DataTable DataTable;
        public static void ConvertXMLToDataSet()
        {
            StringReader StrStream = null;
            System.Xml.XmlTextReader Xmlrdr = null;
            string xmlFile = System.String.Empty;
            // The file is looked up beside the executable, not in the working directory.
            xmlFile = System.Windows.Forms.Application.StartupPath + "\\Keys.xml";
            try
            {
                DataSet ds = new DataSet();
                StrStream = new StringReader(File.ReadAllText(xmlFile));
                Xmlrdr = new System.Xml.XmlTextReader(StrStream);
                // With no resolver, external references in the XML are not fetched.
                Xmlrdr.XmlResolver = null;
                ds.ReadXml(Xmlrdr);
                // Only the first table built from the XML is kept; a file that yields no tables
                // throws here and is caught below.
                DataTable = ds.Tables[0];
            }
            catch (Exception e)
            {
                // Every failure, including a missing file, is swallowed, so readers have to check
                // DataTable for null.
                string str = e.Message;
            }
            finally
            {
                if (Xmlrdr != null)
                    Xmlrdr.Close();
            }
        }

        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                // A null or empty name matches the first ancestor of type T whatever its name; the
                // starting element itself is never tested.
                if (parent is T && (((T)parent).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)parent;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
        public static T FindChildOfType<T>(DependencyObject root) where T : class
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);

            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                // Breadth-first search that visits each element's children from last to first. The
                // root is never returned, and null comes back when no descendant is a T.
                for (int i = VisualTreeHelper.GetChildrenCount(current) - 1; 0 <= i; i--)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    var typedChild = child as T;
                    if (typedChild != null)
                    {
                        return typedChild;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// 计算宏KEY的低位数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetLow4(byte data)
        {
            // For 0xA7 this gives 7, and getHeight4 gives 10 (0xA).
            return data & 0x0F;
        }

        /// <summary>
        /// 计算宏KEY的高位数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int getHeight4(byte data)
        {
            return (data & 0xF0) >> 4;
        }
        /// <summary>
        /// 计算位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int GetBit(byte data, short index)
        {
            byte bit;
            switch (index)
            {
                case 0:
                    bit = 0x01;
                    break;
                case 1:
                    bit = 0x02;
                    break;
                case 2:
                    bit = 0x04;
                    break;
                case 3:
                    bit = 0x08;
                    break;
                case 4:
                    bit = 0x10;
                    break;
                case 5:
                    bit = 0x20;
                    break;
                case 6:
                    bit = 0x40;
                    break;
                case 7:
                    bit = 0x80;
                    break;
                default:
                    return 0;
            }

            // Index 0 is the lowest bit. For data 0x05, indexes 0 and 2 give 1 and index 1 gives
            // 0; any index outside 0 to 7 gives 0.
            return ((data & bit) == bit) ? 1 : 0;
        }

        /// <summary>
        /// 设置位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static byte set_bit(byte data, int index, Boolean flag)
        {
            // Here the index is 1-based, unlike GetBit. Index 1 gives mask 1, 2 gives 2 << 0 = 2,
            // 3 gives 4 and 8 gives 2 << 6 = 128, so index n addresses bit n-1.
            if (index > 8 || index < 1) throw new ArgumentOutOfRangeException("位过8或小于1是不可以的");
            //表示数据里面的索引位，就是0000 0001这个是数据里面的1索引位
            int bit = (index < 2) ? index : (2 << (index - 2));
            //如果设置为真就设值，但是不能改变其他位，所以要跟原值作或运算
            //或运算
            return flag ? (byte)(data | bit) : (byte)(data & (~bit));
        }


        public static UInt16 set16_bit(int time, int key)
        {
            // The low bit of key lands in bit 15 and time fills the lower bits; time 100 with key
            // 1 gives 0x8064 (32868), and with key 0 gives 100.
            return (UInt16)(((key & 0x01) << 15) | time);
        }

        /// <summary>
        /// 将byte[] str 转为string
        /// </summary>
        /// <param name="cc"></param>
        /// <returns></returns>
        public static string GetStrID(byte[] cc)
        {
            Boolean flag = false;
            for (int i = 0; i < cc.Length; i++)
            {
                // Bytes equal to 254 are cleared only after the first zero byte. The caller's
                // array is modified in place.
                if (cc[i] == 0)
                {
                    flag = true;
                }
                if (flag == true && cc[i] == 254)
                {
                    cc[i] = 0;
                }
            }
            // All remaining zero bytes are then removed, so {0x31, 0x32, 0, 254} yields "12".
            return Encoding.UTF8.GetString(cc).Replace("\0", "");
        }
    }
}
