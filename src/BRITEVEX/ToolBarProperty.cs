/*
 * Groups two toolbar-wide image paths, one for the mouse moving over a button and one for a button
 * being pressed, with the list of per-button settings. The list starts out empty rather than null,
 * so buttons can be added right after construction.
 */
using System.Collections.Generic;

namespace BRITEVEX
{
    /// <summary>
    /// 自定义工具条属性
    /// </summary>
    public class ToolBarProperty
    {
         #region 属性设置
        /// <summary>
        /// Both image paths start as null and are not checked against any file.
        /// </summary>
        private string _mousemoveimagepath;
        private string _mousedownimagepath;
        /// <summary>
        /// The field is set here so ToolBarItemList is not null after construction, though the
        /// setter can later replace it with null.
        /// </summary>
        private List<ToolBarItemProperty> _toolbaritemlist = new List<ToolBarItemProperty>();

        
        #endregion

        #region 构造函数
        public ToolBarProperty()
        {
            
        }
        #endregion

        
        /// <summary>
        /// 鼠标在按钮上移动时按钮相关图片的路径
        /// </summary>
        public string MouseMoveImagePath
        {
            get { return _mousemoveimagepath; }
            set { _mousemoveimagepath = value; }
        }
        /// <summary>
        /// 鼠标在按钮上按下时按钮相关图片的路径
        /// </summary>
        public string MouseDownImagePath
        {
            get { return _mousedownimagepath; }
            set { _mousedownimagepath = value; }
        }

      
        /// <summary>
        /// ToolBar按钮相关属性
        /// </summary>
        public List<ToolBarItemProperty> ToolBarItemList
        {
            get { return _toolbaritemlist; }
            // The setter keeps the caller's list object rather than copying its items, so later
            // changes made through that list also show up here.
            set { _toolbaritemlist = value; }
        }
    }
}
