/*
 * Relays Unity's lifecycle and application messages to static Action events, so other code can
 * react to them without being a MonoBehaviour. Awake records the instance in inst before raising
 * AwakeEvt. Start, Update, pause, focus, quit and destroy each raise their matching event, and
 * OnPostRender raises the drawing events in a fixed order. Each event is checked for null first,
 * because an Action with no subscribers is null.
 */
using UnityEngine;
using System;
namespace Alchemy
{
    /// <summary>
    /// 框架
    /// create at:2017年6月15日
    /// 框架中心
    /// 由于选择移动旋转shift操作都需要作用到物体参数，统一用update处理下
    /// </summary>
    public class UFrame : MonoBehaviour
    {
        /// <summary>
        /// Static, so subscriptions are shared by every instance and are not tied to this
        /// component's lifetime.
        /// </summary>
        public static System.Action UpdateEvt;
        public static System.Action StartEvt;
        public static System.Action AwakeEvt;
        public static System.Action DestroyEvt;
        public static System.Action OnPostREvt;

        public static System.Action OnLineHighLightEvt;
        public static System.Action DrawHouseLineEvt;
        public static System.Action DrawGridEvt;
        public static System.Action DrawSizeLineEvt;
        public static System.Action AttachHltEvt;
        public static System.Action EdgeQuadsEvt;

        //app status
        public static System.Action<bool> AppPauseEvt;
        public static System.Action<bool> AppFocusEvt;
        public static System.Action AppExitEvt;

        //vr
        public static System.Action<EnumList.CabinetsShow, bool> YiGuiCabinetsShowEvt;
        public static System.Action<bool> SelectModelEvt;
        public static System.Action IsShowContentEvt;
        public static System.Action<EnumList.YiGuiView> IsPatternEvt;
        public static System.Action<float, float> IsWaitForProgressEvt;

        /// <summary>
        /// Set in Awake; if several instances exist, the last one to awaken is kept.
        /// </summary>
        public static UFrame inst;

        protected void Awake()
        {
            inst = this;
            if (AwakeEvt != null)
                AwakeEvt();
        }

        protected void Start()
        {
            if (StartEvt != null) StartEvt();
        }

        protected void Update()
        {
            if (UpdateEvt != null) UpdateEvt();
        }

        //APP pause.quit etc
        protected void OnApplicationPause(bool status)
        {
            if (AppPauseEvt != null) AppPauseEvt(status);
        }

        protected void OnApplicationFocus(bool status)
        {
            if (AppFocusEvt != null) AppFocusEvt(status);
        }

        /// <summary>
        /// Not a Unity message itself; it runs through OnApplicationQuit below.
        /// </summary>
        protected void OnApplicationExit()
        {
            if (AppExitEvt != null) AppExitEvt();
        }

        private void OnApplicationQuit()
        {
            OnApplicationExit();
        }

        protected void OnDestroy()
        {
            if (DestroyEvt != null) DestroyEvt();
        }

        /// <summary>
        /// Unity sends OnPostRender only to scripts on a camera, after that camera renders; the
        /// order of the calls here fixes the order in which the drawing handlers run.
        /// </summary>
        protected void OnPostRender()
        {
            if (OnPostREvt != null) OnPostREvt();
            if (DrawGridEvt != null) DrawGridEvt();
            if (OnLineHighLightEvt != null) OnLineHighLightEvt();
            if (AttachHltEvt != null) AttachHltEvt();
            if (DrawSizeLineEvt != null) DrawSizeLineEvt();
            if (DrawHouseLineEvt != null) DrawHouseLineEvt();
            if (EdgeQuadsEvt != null) EdgeQuadsEvt();
        }

        //vr
        protected void YiGuiCabinetsShow(EnumList.CabinetsShow m_show, bool m_ison)
        {
            // These protected helpers pass their arguments unchanged to the vr events and do
            // nothing when there are no subscribers.
            if (null != YiGuiCabinetsShowEvt)
                YiGuiCabinetsShowEvt(m_show, m_ison);
        }

        protected void GetSelectModel(bool m_ison = false)
        {
            if (null != SelectModelEvt)
                SelectModelEvt(m_ison);
        }

        protected void IsShowContent()
        {
            if (null != IsShowContentEvt)
                IsShowContentEvt();
        }

        protected void IsPattern(EnumList.YiGuiView m_pattern)
        {
            if (null != IsPatternEvt)
                IsPatternEvt(m_pattern);
        }

        protected void IsWaitForProgress(float m_currNum, float m_count)
        {
            if (null != IsWaitForProgressEvt)
                IsWaitForProgressEvt(m_currNum, m_count);
        }

        //壳兼容
        public static void ZDebug(params object[] objs)
        {
            // Builds one colour-tagged placeholder per argument, such as {0} then {1}, cycling
            // through three colours by position; index and i advance together.
            string str = string.Empty;
            int index = 0;
            int i = 0;
            foreach (object o in objs) {
                string color = string.Empty;
                switch (i % 3) {
                    case 0:
                        color = "blue";
                        break;
                    case 1:
                        color = "green";
                        break;
                    case 2:
                        color = "#a00000";
                        break;
                    default:
                        break;
                }
                str += "<color=" + color + ">{" + index.ToString() + "} </color>";
                index++;
                i++;
            }
        }
    }
}
