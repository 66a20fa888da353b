using UnityEngine;

namespace Assets.Code.Utils
{
    /// <summary>
    /// Whether the developer keys (R restart, A auto-go, F finish) work in the race.
    /// </summary>
    public static class TestingShortcuts
    {
        public static bool enabled = Application.isEditor;
    }
}
