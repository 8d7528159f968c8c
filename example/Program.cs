/*
 * Checks for exactly two arguments, loads the web log, then loads the word file on a second thread
 * and prints the row counts of both log tables, every cleaned row and the word list.
 */
using System;
using System.Data;
using System.Threading;
using ClassLib;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// 读取Web日志与SQL注入特征库，并打印结果
        /// </summary>
        /// <param name="args">日志文件, 特征库文件</param>
        static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Example <log file> <word file>");
                return;
            }
            Analyse.ReadWebLog(args[0]);
            // The word file path reaches the thread as Start's object argument, and Join waits for
            // that read to finish, so lstDangers is complete before it is printed.
            Thread objThread = new Thread(Analyse.ReadDangerousWordsByThread);
            objThread.Start(args[1]);
            objThread.Join();

            Console.WriteLine("dtWebLog: " + Analyse.dtWebLog.Rows.Count + " rows");
            Console.WriteLine("dtWebLogClear: " + Analyse.dtWebLogClear.Rows.Count + " rows");
            foreach (DataRow dr in Analyse.dtWebLogClear.Rows)
                Console.WriteLine(string.Join(" ", dr.ItemArray));
            Console.WriteLine("lstDangers: " + string.Join(", ", Analyse.lstDangers));
        }
    }
}
