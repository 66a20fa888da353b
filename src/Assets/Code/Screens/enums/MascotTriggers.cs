using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using GameObject = UnityEngine.GameObject;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.enums {
  public enum MascotTriggers {
    /// <summary>
    /// Renaming a member also changes its ToString text.
    /// </summary>
    talk, jump, scale, eyes, sad
  }
}
