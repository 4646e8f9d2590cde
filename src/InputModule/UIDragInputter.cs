using UnityEngine;
using UnityEngine.EventSystems;

namespace InputModule {
    // Turns pointer down/drag/up on its UI object (e.g. a full-screen transparent Image) into
    // listener calls: down and up give the pointer position, drag gives its delta. One pointer at a
    // time.
    public class UIDragInputter : InputBase, IPointerDownHandler, IDragHandler, IPointerUpHandler {
        bool isDown;
        int pointerId;
        Vector2 lastPos;

        public void OnPointerDown(PointerEventData eventData) {
            if(isDown) return;
            isDown = true;
            pointerId = eventData.pointerId;
            lastPos = eventData.position;
            Down(eventData.position);
        }

        public void OnDrag(PointerEventData eventData) {
            if(!isDown || eventData.pointerId != pointerId) return;
            lastPos = eventData.position;
            Move(eventData.delta);
        }

        public void OnPointerUp(PointerEventData eventData) {
            if(!isDown || eventData.pointerId != pointerId) return;
            isDown = false;
            Up(eventData.position);
        }

        // 被关闭时松开，避免监听者停在按下状态
        void OnDisable() {
            if(!isDown) return;
            isDown = false;
            Up(lastPos);
        }
    }
}
