/*
 * Parses a space-separated web server log into two static tables and loads a word list from a file
 * into a shared static list. One table holds every parsed request; the other leaves out image,
 * script and stylesheet requests and crawler traffic. Both tables are built once in the static
 * constructor with the same columns. ReadWebLog empties both tables before refilling them, so each
 * call replaces the previous results. ReadDangerousWords appends without clearing, so loading a
 * file twice stores its words twice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace ClassLib
{
    public class Analyse
    {
        /// <summary>
        /// Web日志
        /// </summary>
        public static DataTable dtWebLog = null;
        /// <summary>
        /// 排除常规访问(图片、脚本等)，爬虫后的访问记录
        /// </summary>
        public static DataTable dtWebLogClear = null;
        /// <summary>
        /// 危险词
        /// </summary>
        public static List<string> lstDangers = new List<string>();

        static Analyse()
        {
            dtWebLog = new DataTable();
            dtWebLog.Columns.Add("日期");
            dtWebLog.Columns.Add("时间");
            dtWebLog.Columns.Add("服务器IP");
            dtWebLog.Columns.Add("访问方式");
            dtWebLog.Columns.Add("访问页面");
            dtWebLog.Columns.Add("访问参数");
            dtWebLog.Columns.Add("端口");
            dtWebLog.Columns.Add("客户IP");
            dtWebLog.Columns.Add("UserAgent");
            dtWebLog.Columns.Add("状态");
            // Clone copies only the schema, not rows, so both tables share these ten columns; a
            // column added to dtWebLog after this point would not appear in dtWebLogClear.
            dtWebLogClear = dtWebLog.Clone();
        }

        /// <summary>
        /// 读取Web日志
        /// </summary>
        /// <param name="FileName">日志文件</param>
        public static void ReadWebLog(string FileName)
        {
            dtWebLog.Clear();
            dtWebLogClear.Clear();
            StreamReader objReader = new StreamReader(FileName);
            string sLine = string.Empty;
            string[] arrText;
            bool isUseless;
            // The crawler names are in this list too, so a request whose page path contains one of
            // them is also dropped; arrReptiles checks the same names against the user agent field
            // instead.
            string[] arrUselessPages = new string[] { ".jpg", ".gif", ".png", ".bmp", ".js", ".css", "spider", "googlebot", "msnbot" };
            string[] arrReptiles = new string[] { "spider", "googlebot", "msnbot" };
            while (objReader.Peek() != -1)
            {
                isUseless = false;
                sLine = objReader.ReadLine();
                arrText = sLine.Split(' ');
                // Any other field count skips the line silently. That includes a line where two
                // spaces sit side by side, since Split(' ') then yields an empty field. Fields 2,
                // 8, 12 and 13 are never stored.
                if (arrText.Length != 14)
                    continue;
                DataRow drWeblog = dtWebLog.NewRow();
                drWeblog["日期"] = arrText[0];
                drWeblog["时间"] = arrText[1];
                drWeblog["服务器IP"] = arrText[3];
                drWeblog["访问方式"] = arrText[4];
                drWeblog["访问页面"] = arrText[5];
                drWeblog["访问参数"] = arrText[6];
                drWeblog["端口"] = arrText[7];
                drWeblog["客户IP"] = arrText[9];
                drWeblog["UserAgent"] = arrText[10];
                drWeblog["状态"] = arrText[11];
                dtWebLog.Rows.Add(drWeblog);
                // isUseless marks a line to leave out of the cleaned table. The page field is
                // lowercased, so ".JPG" matches too. Substring matching means "/a.json" also
                // matches ".js".
                for (int i = 0; i < arrUselessPages.Length; i++)
                {
                    if (arrText[5].ToLower().IndexOf(arrUselessPages[i]) != -1)
                        isUseless = true;
                }
                for (int i = 0; i < arrReptiles.Length; i++)
                {
                    if (arrText[10].ToLower().IndexOf(arrReptiles[i]) != -1)
                        isUseless = true;
                }
                // Every 14-field line lands in dtWebLog, but only lines neither loop flagged are
                // copied into dtWebLogClear.
                if (!isUseless)
                {
                    DataRow drWeblogClear = dtWebLogClear.NewRow();
                    drWeblogClear["日期"] = arrText[0];
                    drWeblogClear["时间"] = arrText[1];
                    drWeblogClear["服务器IP"] = arrText[3];
                    drWeblogClear["访问方式"] = arrText[4];
                    drWeblogClear["访问页面"] = arrText[5];
                    drWeblogClear["访问参数"] = arrText[6];
                    drWeblogClear["端口"] = arrText[7];
                    drWeblogClear["客户IP"] = arrText[9];
                    drWeblogClear["UserAgent"] = arrText[10];
                    drWeblogClear["状态"] = arrText[11];
                    dtWebLogClear.Rows.Add(drWeblogClear);
                }
            }
            objReader.Close();
        }

        /// <summary>
        /// 读取SQL注入特征库文件(线程方式)
        /// </summary>
        /// <param name="FileName">特征库文件</param>
        public static void ReadDangerousWordsByThread(object FileName)
        {
            // Takes object so it fits a parameterized thread start; a null argument throws at
            // ToString.
            ReadDangerousWords(FileName.ToString());
        }

        /// <summary>
        /// 读取SQL注入特征库文件
        /// </summary>
        /// <param name="FileName">特征库文件</param>
        public static void ReadDangerousWords(string FileName)
        {
            string sLine;
            StreamReader objReader = new StreamReader(FileName);
            while (objReader.Peek() != -1)
            {
                sLine = objReader.ReadLine();
                // Blank and whitespace-only lines are skipped, but kept lines are stored
                // untrimmed, so leading or trailing spaces stay part of the word.
                if (sLine.Trim() != string.Empty)
                    lstDangers.Add(sLine);
            }
            objReader.Close();
        }
    }
}
