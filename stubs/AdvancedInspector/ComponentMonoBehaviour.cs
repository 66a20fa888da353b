// Stand-in for AdvancedInspector: ComponentMonoBehaviour, the base of components edited as sub-items of another.
using UnityEngine;

namespace AdvancedInspector {
	public abstract class ComponentMonoBehaviour : MonoBehaviour {
		/// <summary>Sent by the engine when the component is added or reset.</summary>
		protected virtual void Reset() { }
	}
}
