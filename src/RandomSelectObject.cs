/*
 * On enable, activates one random entry of objects and deactivates the rest.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

public class RandomSelectObject : MonoBehaviour, IMB_OnEnable {
	public GameObject[] objects;

    public void OnEnable() {
        // The integer Range excludes its maximum, giving an index from 0 to Length - 1.
        if (objects != null) EnableOnlyOne(UnityEngine.Random.Range(0, objects.Length));
	}

	public void EnableOnlyOne(int index) {
        for (int i = 0; i < objects.Length; i++) objects[i].SetActive(i == index);
	}
}
