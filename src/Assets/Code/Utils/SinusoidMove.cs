using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils
{
    /// <summary>
    /// Swings its object along amplitude around its base position plus offset, in unscaled time.
    /// The base is customPos when set, else the starting local position less offset.
    /// </summary>
    public class SinusoidMove : MonoBehaviour
    {
        public Vector3 offset;
        public Vector3 amplitude = new Vector3(0, 20, 0);
        public float frequency = 2f;
        public Option<Vector3> customPos = F.none<Vector3>();

        private Vector3 startPos;

        public void Awake() => startPos = transform.localPosition - offset;

        public void Update()
        {
            transform.localPosition = customPos.getOrElse(startPos) + offset +
                amplitude * Mathf.Sin(Time.unscaledTime * frequency * 2 * Mathf.PI);
        }
    }
}
