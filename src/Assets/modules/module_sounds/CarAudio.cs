using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// A car's engine: louder while driving, quieter idling, times the active volume multipliers.
  /// </summary>
  public class CarAudio : MonoBehaviour {
    public AudioSource engine;
    public float idleVolume = 0.3f, driveVolume = 1f;
    /// <summary>
    /// Volume change per second.
    /// </summary>
    public float volumeChangeSpeed = 2f;

    public readonly ToggleableMultipliers carVolumeMultiplier = new ToggleableMultipliers();

    float level;
    bool paused;

    public void setOutput(AudioMixerGroup group) => engine.outputAudioMixerGroup = group;

    public void fixedUpdate(bool driving) {
      level = Mathf.MoveTowards(level, driving ? driveVolume : idleVolume, volumeChangeSpeed * Time.fixedDeltaTime);
      engine.volume = level * carVolumeMultiplier.value;
      if (!paused && !engine.isPlaying) engine.Play();
    }

    public void pause() {
      paused = true;
      engine.Pause();
    }

    public void resume() {
      paused = false;
      engine.Play();
    }
  }
}
