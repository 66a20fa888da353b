namespace Assets.Code.Configuration {
  /// <summary>
  /// Set in the car select config when the new car unlocking model (an A/B test) is on.
  /// </summary>
  public struct NewCarUnlockingModelCfg {}
}
