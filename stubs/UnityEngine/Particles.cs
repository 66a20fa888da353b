// Stand-in for the Unity engine: ParticleSystem with its main and emission modules (counts particles, draws nothing).
using System;

namespace UnityEngine {
  public sealed class ParticleSystem : Component {
    [Serializable]
    public struct MinMaxCurve {
      public float constant;
      public MinMaxCurve(float constant) { this.constant = constant; }
      public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    /// The main module: a view on the system, so setting its properties changes the system.
    public struct MainModule {
      readonly ParticleSystem ps;
      internal MainModule(ParticleSystem ps) { this.ps = ps; }
      public MinMaxCurve gravityModifier { get => ps.gravityModifier; set => ps.gravityModifier = value; }
      public float gravityModifierMultiplier { get => ps.gravityModifier.constant; set => ps.gravityModifier = value; }
      public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
      public Color startColor { get => ps.startColor; set => ps.startColor = value; }
      public float duration { get => ps.duration; set => ps.duration = value; }
      public bool loop { get => ps.loop; set => ps.loop = value; }
      public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
      public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
    }

    /// The emission module: a view on the system, so setting its properties changes the system.
    public struct EmissionModule {
      readonly ParticleSystem ps;
      internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
      public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
      public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
    }

    [SerializeField] MinMaxCurve gravityModifier, startSpeed = 5, rateOverTime = 10;
    [SerializeField] Color startColor = Color.white;
    [SerializeField] float duration = 5, simulationSpeed = 1;
    [SerializeField] bool loop = true, playOnAwake = true, emissionEnabled = true;
    bool playing;

    public MainModule main => new MainModule(this);
    public EmissionModule emission => new EmissionModule(this);
    public bool isPlaying => playing;
    /// Particles emitted (by Emit) since the last Clear.
    public int particleCount { get; private set; }

    public void Play(bool withChildren = true) => each(withChildren, p => p.playing = true);
    public void Stop(bool withChildren = true) => each(withChildren, p => p.playing = false);
    public void Pause(bool withChildren = true) => each(withChildren, p => p.playing = false);
    public void Clear(bool withChildren = true) => each(withChildren, p => p.particleCount = 0);
    public void Emit(int count) => particleCount += count;
    void each(bool withChildren, Action<ParticleSystem> f) {
      if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) f(p);
      else f(this);
    }
    void Awake() { if (playOnAwake) playing = true; }
  }
}
