/*
 * Borrows a DialogBinding from a pool on construction, sizes and recentres its RectTransform, and
 * returns it to that same pool on Dispose. The factory a also fills the binding with text through
 * setupForFloatingWindow.
 */
using System;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
    public class FloatingWindow : IDisposable {
        public static readonly Vector2 DEFAULT_SIZE = new Vector2(600, 350);

        private readonly GameObjectPool<DialogBinding> pool;
        protected readonly DialogBinding binding;
        public GameObject gameObject => binding.gameObject;

        protected FloatingWindow(
            GameObjectPool<DialogBinding> pool, Vector2 size
        ) {
            // default(Vector2) is (0,0), so passing a zero size or omitting it yields 600x350, and
            // a true 0x0 window cannot be requested.
            if (size == default(Vector2)) size = DEFAULT_SIZE;
            this.pool = pool;
            binding = pool.borrow();
            setSize(size);
        }

        public void setSize(Vector2 size) {
            var trans = gameObject.GetComponent<RectTransform>();
            trans.sizeDelta = size;
            // Every resize also resets anchoredPosition to zero.
            trans.anchoredPosition = Vector3.zero;
        }

        public static FloatingWindow a(
            string text,
            GameObjectPool<DialogBinding> pool, 
            Vector2 size = default(Vector2)
        ) {
            var w = new FloatingWindow(pool, size);
            w.binding.setupForFloatingWindow(text);
            return w;
        }

        public void Dispose() {
            pool.release(binding);
        }
    }
}
