// Stand-in for Unity's event system (namespace UnityEngine.EventSystems), not Unity itself: the drag
// handler interfaces and the pointer data that the game's scripts read.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>How far the pointer moved since the last drag event.</summary>
        public Vector2 delta;
    }
}
