/*
 * Plain data holders for a guide frame: three image paths for its background (normal, mouse-move
 * and mouse-down) and an ordered list of items, each with a caption, a method name and a button
 * image path. Neither class has logic, and every property directly reads or writes its backing
 * field.
 */
using System.Collections.Generic;

namespace BRITEVEX
{
    public class GuideFrameProperty
    {
        private string _bgnormorimagepath;
        private string _mousemoveimagepath;
        private string _mousedownimagepath;
        /// <summary>
        /// Starts as an empty list, so items can be added without assigning one first; the setter
        /// can still replace it with null.
        /// </summary>
        private List<GuideFrameItemProperty> _guideframeitemlist = new List<GuideFrameItemProperty>();

        public GuideFrameProperty()
        {
            
        }
        public string BGNormorImagePath
        {
            get
            {
                return _bgnormorimagepath;
            }
            set
            {
                _bgnormorimagepath = value;
            }
        }
        public string MouseMoveImagePath
        {
            get
            {
                return _mousemoveimagepath;
            }
            set
            {
                _mousemoveimagepath = value;
            }

        }
        public string MouseDownImagePath
        {
            get
            {
                return _mousedownimagepath;
            }
            set
            {
                _mousedownimagepath = value;
            }
        }
        /// <summary>
        /// The getter returns the stored list itself, so adding to it changes this object; the
        /// setter keeps the caller's reference, not a copy.
        /// </summary>
        public List<GuideFrameItemProperty> GuideFrameItemList
        {
            get
            {
                return _guideframeitemlist;
            }
            set
            {
                _guideframeitemlist = value;
            }
        }
    }
    public class GuideFrameItemProperty
    {
        /// <summary>
        /// All three strings stay null until assigned.
        /// </summary>
        private string _caption;
        private string _methodname;
        private string _buttonimagepath;
        public GuideFrameItemProperty()
        {
           
        }
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }
        public string MethodName
        {
            get
            {
                return _methodname;
            }
            set
            {
                _methodname = value;
            }
        }
        public string ButtonImagePath
        {
            get
            {
                return _buttonimagepath;
            }
            set
            {
                _buttonimagepath = value;
            }
        }

    }
}
