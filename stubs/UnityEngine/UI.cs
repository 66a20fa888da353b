// Stand-in for the Unity engine: UI components (Canvas, Graphic, Image, Text, InputField, ScrollRect...) as plain data.
using UnityEngine.EventSystems;

namespace UnityEngine {
  [RequireComponent(typeof(RectTransform))]
  public sealed class Canvas : Behaviour {
  }
  public sealed class CanvasGroup : Behaviour {
    public bool interactable = true, ignoreParentGroups;
  }
}

namespace UnityEngine.EventSystems {
  /// Base of UI components: the engine sends the UI messages to its virtual methods.
  public abstract class UIBehaviour : MonoBehaviour {
    protected virtual void OnRectTransformDimensionsChange() { }
    public virtual bool IsActive() => isActiveAndEnabled;
  }
}

namespace UnityEngine.UI {
  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour {
    [SerializeField] protected Color m_Color = Color.white;
    public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
    /// Counts the times the geometry was marked for rebuilding.
    public int verticesDirtied { get; private set; }
    public virtual void SetVerticesDirty() => verticesDirtied++;
  }
  public abstract class MaskableGraphic : Graphic {
  }
  public class Image : MaskableGraphic {
    public Sprite sprite;
  }
  public class Text : MaskableGraphic {
    [SerializeField] protected string m_Text = "";
    public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
  }

  public class Selectable : UIBehaviour {
    public bool interactable = true;
    public bool IsInteractable() {
      if (!interactable) return false;
      for (var t = transform; t != null; t = t.parent) {
        var g = t.GetComponent<CanvasGroup>();
        if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
      }
      return true;
    }
  }
  public class InputField : Selectable, IPointerClickHandler {
    public Text textComponent;
    public Graphic placeholder;
    public int characterLimit;
    [SerializeField] string m_Text = "";
    public bool isFocused { get; private set; }
    /// Setting the text shows it in textComponent and hides the placeholder while there is text.
    public string text {
      get => m_Text;
      set {
        var v = value ?? "";
        if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
        if (v == m_Text) return;
        m_Text = v;
        if (textComponent) textComponent.text = v;
        if (placeholder) placeholder.enabled = v.Length == 0;
      }
    }
    public void ActivateInputField() => isFocused = true;
    public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) ActivateInputField(); }
  }
  public class ScrollRect : UIBehaviour {
    public float horizontalNormalizedPosition { get; set; }
  }
}
