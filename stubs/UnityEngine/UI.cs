// Stand-in for the Unity engine: UI components (Canvas, Graphic, Image, Text, InputField, ScrollRect) as plain data.
using UnityEngine.EventSystems;

namespace UnityEngine {
  [RequireComponent(typeof(RectTransform))]
  public sealed class Canvas : Behaviour {
  }
}

namespace UnityEngine.EventSystems {
  /// Base of UI components: the engine sends the UI messages to its virtual methods.
  public abstract class UIBehaviour : MonoBehaviour {
    protected virtual void OnRectTransformDimensionsChange() { }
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
  public class Image : Graphic {
    public Sprite sprite;
  }
  public class Text : Graphic {
    [SerializeField] protected string m_Text = "";
    public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
  }

  public class InputField : UIBehaviour {
    public Graphic placeholder;
    [SerializeField] string m_Text = "";
    /// Setting the text hides the placeholder while there is text.
    public string text {
      get => m_Text;
      set {
        var v = value ?? "";
        if (v == m_Text) return;
        m_Text = v;
        if (placeholder) placeholder.enabled = v.Length == 0;
      }
    }
  }
  public class ScrollRect : UIBehaviour {
    public float horizontalNormalizedPosition { get; set; }
  }
}
