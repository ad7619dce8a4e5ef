// Stand-in for Unity's event system (UnityEngine.EventSystems). There is no UI raycaster here: nothing is ever hit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        // The last one enabled (destroyed ones drop out).
        public static EventSystem current
        {
            get
            {
                enabledSystems.RemoveAll(e => e == null);
                return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
            }
        }

        void OnEnable() { enabledSystems.Remove(this); enabledSystems.Add(this); }
        void OnDisable() { enabledSystems.Remove(this); }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
