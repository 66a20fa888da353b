/*
 * An asset, created from Unity's create menu, that holds a list of car sprite sets.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Cars {
    [CreateAssetMenu(menuName = "Cars Group")]
    [AdvancedInspector(true)]
    public class CarsGroup : ScriptableObject {
        public List<CarSprites> carList;
    }
}
