using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings
{
    /// <summary>
    /// A full-screen panel with a title, such as a power-up tutorial.
    /// </summary>
    public class LoadingScreenBinding : MonoBehaviour
    {
        public Text title;
    }
}
