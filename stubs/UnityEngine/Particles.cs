// Stand-in for the Unity engine: ParticleSystem with its main and emission modules (draws nothing).
using System;

namespace UnityEngine {
  public sealed class ParticleSystem : Component {
    /// The main module: a view on the system, so setting its properties changes the system.
    public struct MainModule {
      readonly ParticleSystem ps;
      internal MainModule(ParticleSystem ps) { this.ps = ps; }
      public float gravityModifierMultiplier { get => ps.gravityModifier; set => ps.gravityModifier = value; }
    }

    /// The emission module: a view on the system, so setting its properties changes the system.
    public struct EmissionModule {
      readonly ParticleSystem ps;
      internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
      public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
    }

    [SerializeField] float gravityModifier;
    [SerializeField] bool emissionEnabled = true;
    bool playing;

    public MainModule main => new MainModule(this);
    public EmissionModule emission => new EmissionModule(this);
    public bool isPlaying => playing;

    public void Play(bool withChildren = true) => each(withChildren, p => p.playing = true);
    public void Stop(bool withChildren = true) => each(withChildren, p => p.playing = false);
    public void Emit(int count) { }
    void each(bool withChildren, Action<ParticleSystem> f) {
      if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) f(p);
      else f(this);
    }
    /// Plays on awake, as the engine's default.
    void Awake() => playing = true;
  }
}
