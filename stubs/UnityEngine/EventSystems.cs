// Stand-in for the Unity engine: pointer event data and the click handler interface (pointers are driven by Engine.click).
namespace UnityEngine.EventSystems {
  public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

  public class PointerEventData {
  }
}
