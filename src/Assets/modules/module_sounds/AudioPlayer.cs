using Assets.Code.Utils;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// Plays one-shot clips: from an object in the current scene, or from one kept across scenes.
  /// </summary>
  public static class AudioPlayer {
    static AudioSource sceneSource, persistentSource;

    public static void play(Audio audio) => play(audio.clip, audio.volume, false);

    public static void play(AudioClip clip, float volume, bool allScenes) {
      if (allScenes) {
        if (!persistentSource) {
          persistentSource = new GameObject("AudioPlayer (all scenes)").AddComponent<AudioSource>();
          Object.DontDestroyOnLoad(persistentSource.gameObject);
        }
        persistentSource.PlayOneShot(clip, volume);
      }
      else {
        if (!sceneSource) sceneSource = new GameObject("AudioPlayer").AddComponent<AudioSource>();
        sceneSource.PlayOneShot(clip, volume);
      }
    }
  }
}
