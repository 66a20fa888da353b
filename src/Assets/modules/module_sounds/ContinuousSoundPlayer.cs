using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// Loops a ContinuousSoundInfo from its own audio source at a volume the caller sets.
  /// </summary>
  public class ContinuousSoundPlayer : MonoBehaviour {
    public ContinuousSoundInfo sound;
    AudioSource source;

    public void init(ContinuousSoundInfo sound, bool playNow) {
      this.sound = sound;
      source = gameObject.AddComponent<AudioSource>();
      source.clip = sound.clip;
      source.loop = true;
      if (playNow) playWithVolume(1f);
    }

    public void playWithVolume(float volume) {
      setVolume(volume);
      if (!source.isPlaying) source.Play();
    }

    public void setVolume(float volume) => source.volume = volume * sound.volume;

    public void stop() => source.Stop();
  }
}
