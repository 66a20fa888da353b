/*
 * On enable, deactivates its own object when Random.value exceeds randomProbability; for example,
 * 0.5 keeps it active about half the time.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

[AdvancedInspector]
public class RandomToggle : MonoBehaviour, IMB_OnEnable {
	[Help(HelpType.Info, "Probability to keep object enabled, 0 - always disabled, 1 always enabled")]
	public float randomProbability = 0.5f;

    public void OnEnable() {
		if (UnityEngine.Random.value > randomProbability) gameObject.SetActive(false);
	}
}
