/*
 * Exposes a logo Image and a play-button offset for other code to read. The offset defaults to 150
 * units straight down.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI
{
    public class LogoUIBinding : MonoBehaviour
    {
        [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "This image will be replaced by GreedyGame to add brand ad to it.")]
        public Image greedyGameLogo;
        public Vector2 playButtonOffset = new Vector2(0, -150f);
    }
}
