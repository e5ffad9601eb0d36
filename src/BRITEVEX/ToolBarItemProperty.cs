/*
 * Holds three string settings for one toolbar button: the text it displays, a method name and an
 * image path. Each value is stored and returned as given, with no checks, so each stays null until
 * it is assigned.
 */
namespace BRITEVEX
{
    /// <summary>
    /// 自定义ToolBar按钮相关属性
    /// </summary>
    public class ToolBarItemProperty
    {
        #region 属性设置
        private string _caption;
        private string _methodname;
        private string _buttonimagepath;
        #endregion
      
        #region 构造函数
        /// <summary>
        /// The empty constructor leaves all three strings null, so callers fill them in through the
        /// properties.
        /// </summary>
        public ToolBarItemProperty()          
        {
        }

        #endregion

        /// <summary>
        /// 按钮显示的文本
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string MethodName
        {
            // Only the name is kept here as text; nothing in this class looks it up or calls it.
            get { return _methodname; }
            set { _methodname = value; }
        }

        /// <summary>
        /// 按钮相关图片的路径
        /// </summary>
        public string ButtonImagePath
        {
            get { return _buttonimagepath; }
            set { _buttonimagepath = value; }
        }
    }
}
