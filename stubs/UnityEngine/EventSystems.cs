// Stand-in for the Unity engine: pointer event data and handler interfaces (pointers are driven by Engine.click).
namespace UnityEngine.EventSystems {
  public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

  public class PointerEventData {
  }
}
