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
}
