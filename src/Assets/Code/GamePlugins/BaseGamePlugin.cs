using Assets.Code.Cars;
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.GamePlugins
{
    /// <summary>
    /// Put on a world's binding to add to every race of that world; the play screen inits it with
    /// the race's car.
    /// </summary>
    public abstract class BaseGamePlugin : MonoBehaviour
    {
        public abstract void init(WorldBinding world, PlayScreen playScreen, BaseCar car);
    }
}
