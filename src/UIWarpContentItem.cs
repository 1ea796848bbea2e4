/*
 * One item in a recycled scroll list. The owning UIWrapContent first assigns itself through
 * WarpContent, then sets Index whenever it reuses the item. Setting Index moves the item to that
 * slot, renames it, and calls the list's initialize callback so the item's content can be
 * refilled.
 */
using UnityEngine;
using UnityEngine.Serialization;



    [DisallowMultipleComponent]
    public class UIWarpContentItem : MonoBehaviour
    {
        private int index;
        private UIWrapContent wrapContent;

        /// <summary>
        /// This can only be called when the instance is created, and it will be set by wrapContent.
        /// </summary>
        public UIWrapContent WarpContent {
            set {
                wrapContent = value;
            }
        }

        /// <summary>
        /// This will be set index by wrapContent when it is updated.
        /// </summary>
        public int Index {
            get {
                return index;
            }
            // Index 7 is named "07" and 12 is named "12". A negative index is still positioned and
            // named, but the callback is skipped. WarpContent must be set before Index is
            // assigned.
            set {
                index = value;
                transform.localPosition = wrapContent.getLocalPositionByIndex( index );
                gameObject.name = ((index<10)? "0": string.Empty) + index;

                if (wrapContent.onInitializeItem != null && index >= 0)
                    wrapContent.onInitializeItem.Invoke(gameObject, index);
            }
        }

        private void OnDestroy() {
            wrapContent = null;
        }
    }
