// Stand-in for the Unity engine: pointer event data and handler interfaces (pointers are driven by Engine.click).
namespace UnityEngine.EventSystems {
  public interface IEventSystemHandler { }
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

  public class EventSystem : UIBehaviour {
    public static EventSystem current { get; set; }
  }
  public class BaseEventData {
    public BaseEventData(EventSystem eventSystem) { }
  }
  public class PointerEventData : BaseEventData {
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 position { get; set; }
    public GameObject pointerPress { get; set; }
  }
}
