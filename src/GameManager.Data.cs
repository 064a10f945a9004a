/// <summary>
/// 游戏总类：数据显示类型
/// </summary>
public partial class GameManager
{
    /// <summary>
    /// ShowGameData 显示的数据类型
    /// </summary>
    public enum DataType
    {
    }
}
