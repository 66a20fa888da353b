// Stand-in for AdvancedInspector: ComponentMonoBehaviour, the base of components edited as sub-items of another.
using UnityEngine;

namespace AdvancedInspector {
	public abstract class ComponentMonoBehaviour : MonoBehaviour {
		/// <summary>Sent when the component is reset (Engine.resetComponent, as the editor does).</summary>
		protected virtual void Reset() { }
	}
}
