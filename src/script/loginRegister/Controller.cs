/*
 * Static navigation state for the main page: a search direction, down by default, and the global
 * next and previous objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace script.loginRegister {
    /// <summary>
    /// 控制主页面
    /// </summary>
    public class Controller
    {
        public enum SearchSort
        {
            up, down, right, left
        }
        public static SearchSort searchSort = SearchSort.down;//搜索方向
        public static Selectable next;//全局的下一个对象
        public static GameObject oldObj;//全局的上一个对象
    }
}
