using System.Web.SessionState;

/// <summary>
/// 公共方法
/// </summary>
public class Common
{
    /// <summary>
    /// 放入SQL单引号中的值：单引号写两次
    /// </summary>
    public static string Qty(string value)
    {
        return value.Replace("'", "''");
    }

    /// <summary>
    /// 当前用户已登录且是管理员
    /// </summary>
    public static bool IsManager(HttpSessionState session)
    {
        return session["UserID"] != null && session["Admin_flag"].ToString() == "1";
    }
}
