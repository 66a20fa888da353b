/*
 * On Awake, scales this object uniformly by one random factor between StartSize and EndSize,
 * applied to all three axes.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

[AdvancedInspector]
public class RandomSize : MonoBehaviour, IMB_Awake {
	public float StartSize = 1;
	public float EndSize = 3;

	public void Awake () {
		float rand = UnityEngine.Random.Range(StartSize, EndSize);
	    transform.localScale = new Vector3(rand, rand, rand);
	}
}
