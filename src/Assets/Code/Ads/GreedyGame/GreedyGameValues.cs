/*
 * Inspector-filled ad configuration. The serialized private strings are turned into typed values
 * on each property read, and nothing is cached. A single native unit id becomes an Option. Each id
 * array becomes an ImmutableArray, with every element passed through GreedyGameNativeUnitId.a.
 * Float unit ids stay plain strings.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Extensions;
using System;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  // keep this non-immutable - unity will not deserialize it correctly
  [Serializable]
  public class GreedyGameValues {
    [SerializeField] string _gameId;
    [SerializeField] string _mainLogoNativeUnitId;
    [SerializeField] string _uiTopBarNativeUnitId;
    /// <summary>
    /// These start as empty arrays, so an instance built in code before any deserialization hands a
    /// non-null array to toImmutable.
    /// </summary>
    [SerializeField] string[] _billboardNativeUnitIds = new string[0];
    [SerializeField] string[] _coinNativeUnitIds = new string[0];
    [SerializeField] string[] _finishFlagNativeUnitIds = new string[0];
      
    /// <summary>Empty, not null, when unset, as a scene leaves them.</summary>
    public string floatUnitIdStart = "";
    public string floatUnitIdLevelSelect = "";
    public string floatUnitIdCarSelect = "";
    public string floatUnitIdFinish = "";

    /// <summary>
    /// nonEmptyOpt wraps the id as an Option, and f runs only when that Option holds a value.
    /// </summary>
    static Option<Id> toOption<Id>(string id, Fn<string, Id> f) =>
      id.nonEmptyOpt().map(f);

    public string gameId { get { return _gameId; } }
    /// <summary>
    /// A fresh four-element array is built on each call, in the fixed order start, level select,
    /// car select, finish. Unset slots stay as empty strings rather than being dropped.
    /// </summary>
    public string[] floatUnitIDs { get {
      return new[] { floatUnitIdStart, floatUnitIdLevelSelect,
                     floatUnitIdCarSelect, floatUnitIdFinish };
    } }
    /// <summary>
    /// The conversion runs again on every read, so repeated reads give new Option values.
    /// </summary>
    public Option<GreedyGameNativeUnitId> mainLogoUnitId =>
      toOption(_mainLogoNativeUnitId, GreedyGameNativeUnitId.a);
    public Option<GreedyGameNativeUnitId> uiTopBarNativeUnitId =>
      toOption(_uiTopBarNativeUnitId, GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> billboardNativeUnitIds =>
      _billboardNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> coinNativeUnitIds => 
      _coinNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> finishFlagNativeUnitIds =>
      _finishFlagNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);

    /// <summary>
    /// The unit ids are printed through the converted properties, so every call reruns those
    /// conversions.
    /// </summary>
    public override string ToString() {
      return $"{GetType().Name}[" +
             $"{nameof(_gameId)}: {_gameId}, " +
             $"{nameof(floatUnitIdStart)}: {floatUnitIdStart}, " +
             $"{nameof(floatUnitIdLevelSelect)}: {floatUnitIdLevelSelect}, " +
             $"{nameof(floatUnitIdCarSelect)}: {floatUnitIdCarSelect}, " +
             $"{nameof(floatUnitIdFinish)}: {floatUnitIdFinish}, " +
             $"{nameof(mainLogoUnitId)}: {mainLogoUnitId}, " +
             $"{nameof(finishFlagNativeUnitIds)}: {finishFlagNativeUnitIds.mkStringEnum()}, " +
             $"{nameof(uiTopBarNativeUnitId)}: {uiTopBarNativeUnitId}, " +
             $"{nameof(billboardNativeUnitIds)}: {billboardNativeUnitIds.mkStringEnum()}, " +
             $"{nameof(coinNativeUnitIds)}: {coinNativeUnitIds.mkStringEnum()}" +
             $"]";
    }
  }
}
