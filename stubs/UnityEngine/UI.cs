// Stand-in for the Unity engine's UI: texts, images and the pointer-click interface. Nothing is
// drawn; the host reads their state.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Font font;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        /// <summary>Nothing is drawn here, so there is nothing to redraw.</summary>
        public void SetAllDirty()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
