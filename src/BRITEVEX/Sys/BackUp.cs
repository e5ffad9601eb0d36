using System.Windows.Forms;

namespace BRITEVEX.Sys
{
    /// <summary>
    /// 数据备份界面（本版本只用到其类型：Func.UploadFile 的参数）
    /// </summary>
    public class BackUp : UserControl
    {
    }
}
