using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Reuses instances of a prefab: borrow takes a free one (or clones a new one) and shows it,
  /// release hides it and keeps it for the next borrow.
  /// </summary>
  public class GameObjectPool<A> where A : Component {
    readonly A prefab;
    readonly Transform parent;
    readonly Stack<A> free = new Stack<A>();

    public GameObjectPool(A prefab, Transform parent) {
      this.prefab = prefab;
      this.parent = parent;
    }

    public A borrow() {
      A instance;
      if (free.Count > 0) instance = free.Pop();
      else {
        instance = Object.Instantiate(prefab);
        instance.transform.SetParent(parent, false);
      }
      instance.gameObject.SetActive(true);
      return instance;
    }

    public void release(A instance) {
      instance.gameObject.SetActive(false);
      free.Push(instance);
    }
  }
}
