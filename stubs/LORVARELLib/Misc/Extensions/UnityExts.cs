// Stand-in for the outside library's extension methods on Unity engine types.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class GameObjectExts {
    public static A EnsureComponent<A>(this GameObject go) where A : Component =>
      go.GetComponent<A>() ?? go.AddComponent<A>();

    /// Clicks on the object, as UI pointer clicks.
    public static IObservable<Unit> uiClick(this GameObject go) => go.EnsureComponent<UIClickForwarder>().onClick;

    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      foreach (Transform child in go.transform) child.gameObject.setLayerRecursively(layer);
    }
  }

  public static class SpriteExts {
    /// Shows the whole texture instead of the current sprite, keeping its pivot and pixels per unit.
    public static void replaceSpriteTexture(this SpriteRenderer sr, Texture2D texture) => sr.sprite = withTexture(sr.sprite, texture);
    public static void replaceSpriteTexture(this UnityEngine.UI.Image img, Texture2D texture) => img.sprite = withTexture(img.sprite, texture);

    static Sprite withTexture(Sprite old, Texture2D t) {
      var pivot = old ? new Vector2(old.pivot.x / old.rect.width, old.pivot.y / old.rect.height) : new Vector2(0.5f, 0.5f);
      return Sprite.Create(t, new Rect(0, 0, t.width, t.height), pivot, old ? old.pixelsPerUnit : 100);
    }
  }

  public static class ObjectExts {
    public static A clone<A>(this A a, Vector3? position = null, Quaternion? rotation = null, Transform parent = null) where A : Object {
      var copy = parent ? Object.Instantiate(a, parent) : Object.Instantiate(a);
      if (position.HasValue || rotation.HasValue) {
        var t = copy is GameObject go ? go.transform : ((Component) (Object) copy).transform;
        if (position.HasValue) t.position = position.Value;
        if (rotation.HasValue) t.rotation = rotation.Value;
      }
      return copy;
    }
  }

  public static class VectorExts {
    public static Vector3 with3(this Vector3 v, Option<float> x = default, Option<float> y = default, Option<float> z = default) =>
      new Vector3(x.getOrElse(v.x), y.getOrElse(v.y), z.getOrElse(v.z));
  }

  public static class SceneExts {
    /// Components of the type on every object of the scene, inactive ones included.
    public static IEnumerable<A> findObjectsOfTypeAll<A>(Scene scene) =>
      scene.GetRootGameObjects().SelectMany(go => go.GetComponentsInChildren<A>(true));
  }
}
