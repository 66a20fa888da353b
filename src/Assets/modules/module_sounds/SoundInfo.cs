using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// A one-shot sound: one of its clips, picked at random, at its volume.
  /// </summary>
  [CreateAssetMenu(menuName = "Sound Info")]
  public class SoundInfo : ScriptableObject {
    /// <summary>
    /// allScenes sounds keep playing when the scene changes.
    /// </summary>
    public enum PlayIn : byte {
      currentScene, allScenes
    }

    public AudioClip[] clips = new AudioClip[0];
    public float volume = 1f;

    public void play(float volume = 1f, PlayIn playIn = PlayIn.currentScene) {
      foreach (var clip in clips.random()) AudioPlayer.play(clip, volume * this.volume, playIn == PlayIn.allScenes);
    }
  }

  public static class SoundInfoExts {
    /// <summary>
    /// Plays it when there is one; optional sounds are left empty.
    /// </summary>
    public static void playIfSet(this SoundInfo sound, SoundInfo.PlayIn playIn = SoundInfo.PlayIn.currentScene) {
      if (sound) sound.play(1f, playIn);
    }
  }
}
