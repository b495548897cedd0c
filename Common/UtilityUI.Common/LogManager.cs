/*
 * Writes text logs under a fixed folder on the system drive and exports a DataTable to an Excel
 * 2003 XML spreadsheet. Each log method builds a directory, creates it if missing, then appends to
 * a file named from the current time. LogOut keeps one file per day; the other log methods keep
 * one file per minute, so calls within the same minute share a file. OutputToExcel fills an
 * embedded workbook template and reports failure by returning false instead of throwing.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;

namespace UtilityUI
{
    public class LogManager
    {
        /// <summary>
        /// With systemdrive set to "C:", this gives C:\ProgramData\Public Game\GamingUtility\Log.
        /// If the variable is unset, null concatenates as empty and the path starts at
        /// "\ProgramData".
        /// </summary>
        public static string LogString = Environment.GetEnvironmentVariable("systemdrive") + @"\ProgramData\Public Game\GamingUtility\Log";
        /// <summary>
        /// 产生错误日志记录
        /// </summary>
        /// <param name="Messager">错误日志内容</param>
        public static void LogOut(string Messager)
        {
            string FilePath = LogManager.LogString;//错误的日志记录到对应的目录中去
            // The name is an underscore plus yyyyMMdd, so all messages from one day append to one
            // file.
            string FileName = @"\" + "_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            // AppendText creates the file when missing and appends otherwise; IO errors propagate
            // to the caller.
            StreamWriter sw = File.AppendText(FilePath + FileName);
            sw.WriteLine(Messager);
            // The timestamp separator comes after the message here, whereas the other log methods
            // write it first.
            sw.WriteLine("--------------------------时间：" + DateTime.Now.ToString());
            sw.Flush();
            sw.Close();

        }
        public static void LogTest(string strTestDir, string strTest)
        {
            // strTestDir is a subfolder of LogString, and the file name uses yyyyMMdd_HHmm, giving
            // one file per minute.
            string FilePath = LogManager.LogString + @"\" + strTestDir;//错误的日志记录到对应的目录中去
            string FileName = @"\" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".txt";
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            StreamWriter sw = File.AppendText(FilePath + FileName);
            sw.WriteLine("--------------------------时间：" + DateTime.Now.ToString());
            sw.WriteLine(strTest);
            sw.Flush();
            sw.Close();
        }
        /// <summary>
        /// Same layout as LogTest: the timestamp line comes first, then the content, in a
        /// per-minute file under the given subfolder.
        /// </summary>
        public static void LogCrux(string strCruxDir, string strLogContent)
        {
            string FilePath = LogManager.LogString + @"\" + strCruxDir;//报错的日志记录到对应的目录中去
            string FileName = @"\" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".txt";
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            StreamWriter sw = File.AppendText(FilePath + FileName);
            sw.WriteLine("--------------------------时间：" + DateTime.Now.ToString());
            sw.WriteLine(strLogContent);
            sw.Flush();
            sw.Close();
        }
        public static void Log_Test_FullPath(string strTestFullDir, string strTest)
        {
            // The directory is used as given. The file name starts with a backslash, so the
            // directory should not end with one.
            string FilePath = strTestFullDir;//报错的日志记录到对应的目录中去
            string FileName = @"\" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".txt";
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            StreamWriter sw = File.AppendText(FilePath + FileName);
            sw.WriteLine("--------------------------时间：" + DateTime.Now.ToString());
            sw.WriteLine(strTest);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Excel 2003 XML 工作簿模板：文档属性、样式和一个带空表格的工作表
        /// </summary>
        private const string c_strExcelTemplate =
            "<?xml version=\"1.0\"?>" +
            "<?mso-application progid=\"Excel.Sheet\"?>" +
            "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:o=\"urn:schemas-microsoft-com:office:office\"" +
            " xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">" +
            "<DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\"><Author/><LastAuthor/><Created/><LastSaved/></DocumentProperties>" +
            "<Styles><Style ss:ID=\"Default\" ss:Name=\"Normal\"/></Styles>" +
            "<Worksheet ss:Name=\"Sheet1\"><Table/></Worksheet>" +
            "</Workbook>";

        /// <summary>
        /// 根据指定路径保存数据表数据到excel表格
        /// </summary>
        /// <param name="dt">DataTable数据，内存中的表</param>
        /// <param name="path">保存路径，例如D:\\匹配结果1.xls</param>
        /// <returns>true: 成功保存， false: 保存失败</returns>
        public static bool OutputToExcel(DataTable dt, String path)
        {
            // The yyyyMMdd string is the namespace URI passed to every CreateElement and most
            // SetAttribute calls below.
            string nameSpace;   //命名空间
            string wsName;      //工作簿名 
            DateTime curTime = DateTime.Now;
            nameSpace = curTime.ToString("yyyyMMdd");
            wsName = "hello";
            bool result = false;
            // A null table returns false without touching the path.
            if (dt == null)
            {
                return result;
            }
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(c_strExcelTemplate);

                // Finds the three template sections among the root's children by name. If any one
                // is missing, the method returns false.
                XmlNodeList nodes = xmldoc.DocumentElement.ChildNodes;
                XmlElement docPropsEle = null;
                XmlElement workSheetEle = null;
                XmlElement stylesEle = null;
                foreach (XmlNode node in nodes)
                {
                    // The cast assumes every child is an element, which holds for the template
                    // above since it has no whitespace or comments.
                    XmlElement element = (XmlElement)node;
                    if (element.Name == "DocumentProperties")
                    {
                        docPropsEle = element;
                        continue;
                    }
                    if (element.Name == "Worksheet")
                    {
                        workSheetEle = element;
                        continue;
                    }
                    if (element.Name == "Styles")
                    {
                        stylesEle = element;
                        continue;
                    }
                }
                if (docPropsEle == null || workSheetEle == null || stylesEle == null)
                {
                    return false;
                }
                // The worksheet takes the DataTable's TableName as its name.
                workSheetEle.SetAttribute("Name", nameSpace, dt.TableName);
                //写样式
                //style s16
                XmlElement style16 = xmldoc.CreateElement("Style", nameSpace);
                // Style s16, with bold Arial, is used for header cells; s17, with regular Arial,
                // is used for data cells.
                style16.SetAttribute("ID", nameSpace, "s16");
                XmlElement font16 = xmldoc.CreateElement("Font", nameSpace);
                font16.SetAttribute("FontName", nameSpace, "Arial");
                font16.SetAttribute("Family", wsName, "Swiss");
                font16.SetAttribute("Color", nameSpace, "#000000");
                font16.SetAttribute("Bold", nameSpace, "1");
                style16.AppendChild(font16);
                stylesEle.AppendChild(style16);
                //style s17
                XmlElement style17 = xmldoc.CreateElement("Style", nameSpace);
                style17.SetAttribute("ID", nameSpace, "s17");
                XmlElement font17 = xmldoc.CreateElement("Font", nameSpace);
                font17.SetAttribute("FontName", nameSpace, "Arial");
                font17.SetAttribute("Family", wsName, "Swiss");
                font17.SetAttribute("Color", nameSpace, "#000000");
                style17.AppendChild(font17);
                stylesEle.AppendChild(style17);
                //写表头行
                XmlNode tableEle = workSheetEle.FirstChild;
                ((XmlElement)tableEle).SetAttribute("ExpandedColumnCount", nameSpace, dt.Columns.Count.ToString());
                ((XmlElement)tableEle).SetAttribute("ExpandedRowCount", nameSpace, (dt.Rows.Count + 2).ToString());
                // The table dimensions were just set: ExpandedRowCount is the row count plus 2, so
                // 5 data rows give 7. This loop adds one Column per table column, 100 wide with
                // auto-fit.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    XmlElement columnEle = xmldoc.CreateElement("Column", nameSpace);
                    columnEle.SetAttribute("Width", nameSpace, "100");
                    columnEle.SetAttribute("AutoFitWidth", nameSpace, "1");
                    tableEle.AppendChild(columnEle);
                }
                XmlElement headEle = xmldoc.CreateElement("Row", nameSpace);
                // The header row holds one string cell per column, with text from the column's
                // ToString.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    XmlElement cellEle = xmldoc.CreateElement("Cell", nameSpace);
                    cellEle.SetAttribute("StyleID", nameSpace, "s16");
                    XmlElement dataEle = xmldoc.CreateElement("ss:Data", nameSpace);
                    dataEle.SetAttribute("Type", nameSpace, "String");
                    dataEle.InnerText = dt.Columns[i].ToString();
                    cellEle.AppendChild(dataEle);
                    headEle.AppendChild(cellEle);
                }
                tableEle.AppendChild(headEle);
                //逐行写单元格
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each DataRow becomes a Row, and every value is written as type String via
                    // ToString. Numbers lose their type in the sheet, and DBNull becomes an empty
                    // cell.
                    XmlElement rowEle = xmldoc.CreateElement("Row", nameSpace);
                    //添加每行的所有数据单元格
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        XmlElement cellEle = xmldoc.CreateElement("Cell", nameSpace);
                        cellEle.SetAttribute("StyleID", nameSpace, "s17");
                        XmlElement dataEle = xmldoc.CreateElement("Data", nameSpace);
                        dataEle.SetAttribute("Type", nameSpace, "String");
                        dataEle.InnerText = dt.Rows[i][j].ToString();
                        cellEle.AppendChild(dataEle);
                        rowEle.AppendChild(cellEle);
                    }
                    tableEle.AppendChild(rowEle);
                }
                DateTime t = DateTime.Now;
                // The timestamp uses the current culture's short date and long time, so its exact
                // form varies by locale.
                String now = String.Format("{0}T{1}Z", t.ToShortDateString(), t.ToLongTimeString());
                // Author and LastAuthor get the current Windows user name; Created and LastSaved
                // get the timestamp above.
                foreach (XmlNode node in docPropsEle.ChildNodes)
                {
                    if (node.Name == "Author" || node.Name == "LastAuthor")
                    {
                        node.InnerText = System.Environment.UserName;

                    }
                    else if (node.Name == "Created" || node.Name == "LastSaved")
                    {
                        node.InnerText = now;
                    }
                }
                // Save overwrites an existing file. Any exception while building or saving turns
                // into a false return.
                xmldoc.Save(path);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
