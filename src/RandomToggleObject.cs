/*
 * Each time this object is enabled, passes a random delay between 0 and duringTime and the toggle
 * callback to ASync.WithDelayFixedUpdate on this object.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

[AdvancedInspector]
public class RandomToggleObject : MonoBehaviour, IMB_OnEnable {
	public GameObject gameObj;

	[Help(HelpType.Info, "Random time between 0 and this value")]
	public float duringTime = 1;

    public void OnEnable() {
		ASync.WithDelayFixedUpdate(gameObject, UnityEngine.Random.Range(0, duringTime), toggle);
	}

	/// <summary>
	/// Inverts gameObj's own active flag, whatever its current state.
	/// </summary>
	private void toggle () {
		gameObj.SetActive(!gameObj.activeSelf);
	}
}
