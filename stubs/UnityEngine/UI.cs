// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// images and buttons, selection with its select/deselect calls, and the keys that the event system
// turns into clicks (Return) and navigation (Up/Down among sibling buttons). A selection prints the
// object's name, so that a person can play from the console.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
        internal UnityEvent Copy() => new UnityEvent { listeners = new List<UnityAction>(listeners) };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public void Select() => EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class EventSystem
    {
        public static EventSystem current { get; internal set; } = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var previous = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (previous)
                foreach (var handler in previous.GetComponents<IDeselectHandler>()) handler.OnDeselect(new BaseEventData());
            if (!selected) return;
            Debug.Log($"[{selected.name}]");
            foreach (var handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(new BaseEventData());
        }

        // Return で選択中のボタンを押し、上下で兄弟のボタンに移る
        internal void Process()
        {
            var selected = currentSelectedGameObject;
            if (!selected) return;
            var button = selected.GetComponent<Button>();
            if (Input.GetKey(KeyCode.Return) && button && button.interactable) button.onClick.Invoke();
            else if (Input.GetKey(KeyCode.UpArrow)) Navigate(selected.transform, -1);
            else if (Input.GetKey(KeyCode.DownArrow)) Navigate(selected.transform, 1);
        }

        /// <summary>
        /// Moves only among interactable Button siblings in child order, stopping at either end;
        /// Unity's automatic navigation picks the nearest Selectable by on-screen position.
        /// </summary>
        void Navigate(Transform from, int step)
        {
            var parent = from.parent;
            if (parent is null) return;
            for (int i = parent.children.IndexOf(from) + step; i >= 0 && i < parent.childCount; i += step)
            {
                var button = parent.GetChild(i).GetComponent<Button>();
                if (button && button.interactable)
                {
                    SetSelectedGameObject(button.gameObject);
                    return;
                }
            }
        }
    }
}
