/*
 * Runs Jet SQL against DB/Meeting.mdb under the site's root and opens a new connection for each
 * call. It also builds the names of the day's 48 half-hour booking slots. Callers pass finished
 * SQL text, so quoting values, as Common.Qty does, is up to them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;

/// <summary>
/// 数据库操作：DB/Meeting.mdb
/// </summary>
public class SqlHelper
{
    private static OleDbConnection CreateConnection()
    {
        // MapPath needs HttpContext.Current, so these methods work only while a request is being
        // served.
        return new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + HttpContext.Current.Server.MapPath("~/DB/Meeting.mdb"));
    }

    /// <summary>
    /// 执行指令，返回受影响的行数
    /// </summary>
    public static int ExecuteNonQuery(string sql)
    {
        using (OleDbConnection conn = CreateConnection())
        {
            conn.Open();
            return new OleDbCommand(sql, conn).ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 查询，返回DataTable
    /// </summary>
    public static DataTable SelectDataTable(string sql)
    {
        DataTable table = new DataTable();
        using (OleDbConnection conn = CreateConnection())
        {
            // Fill opens the closed connection itself and closes it again, so no Open is needed
            // here.
            new OleDbDataAdapter(sql, conn).Fill(table);
        }
        return table;
    }

    /// <summary>
    /// 查询，返回DataReader；关闭DataReader时同时关闭连接
    /// </summary>
    public static OleDbDataReader SelectDataReader(string sql)
    {
        OleDbConnection conn = CreateConnection();
        // The connection is still open on return, and the caller must close the reader to close
        // it.
        conn.Open();
        return new OleDbCommand(sql, conn).ExecuteReader(CommandBehavior.CloseConnection);
    }

    /// <summary>
    /// 一天的48个时间片，第k个从k/2点到(k+1)/2点，如第16个为8:00-8:30
    /// </summary>
    public static string[] GetTimeslice()
    {
        string[] names = new string[48];
        for (int k = 0; k < names.Length; k++)
        {
            // Both k/2 and (k+1)/2 are integer divisions. For k = 47 this gives "23:30-24:00", so
            // the last slot ends at 24:00.
            names[k] = k / 2 + ":" + (k % 2 == 0 ? "00" : "30") + "-" + (k + 1) / 2 + ":" + ((k + 1) % 2 == 0 ? "00" : "30");
        }
        return names;
    }
}
