// Stand-in for Unity UI Extensions (DropDownList, DropDownListItem, HorizontalScrollSnap).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions {
    public class DropDownListItem {
        public string Caption;
        public string ID;
        public DropDownListItem(string caption = "", string inId = "") {
            Caption = caption;
            ID = inId;
        }
    }

    public class DropDownList : MonoBehaviour {
        public delegate void SelectionChangedEventHandler(int index);
        public List<DropDownListItem> Items = new List<DropDownListItem>();
        public event SelectionChangedEventHandler OnSelectionChanged;

        public void OnItemClicked(int index) => OnSelectionChanged?.Invoke(index);
    }

    public class HorizontalScrollSnap : MonoBehaviour {
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();
        public int CurrentPage { get; private set; }

        // The pages are the active children of this object.
        public void GoToScreen(int screenIndex) {
            if (screenIndex < 0 || screenIndex >= transform.children.Count(c => c.gameObject.activeSelf)) return;
            CurrentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }
        public void NextScreen() => GoToScreen(CurrentPage + 1);
        public void PreviousScreen() => GoToScreen(CurrentPage - 1);
    }
}
