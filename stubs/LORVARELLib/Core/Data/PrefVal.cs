// Stand-in for the outside library's PrefVal: reactive values stored in UnityEngine.PlayerPrefs, and SerializedRW.
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  public class PrefVal<A> : RxRef<A> {
    public readonly string key;
    readonly Act<A> write;

    public PrefVal(string key, A initial, Act<A> write) : base(initial) {
      this.key = key;
      this.write = write;
    }

    public override A value {
      get => base.value;
      set {
        if (System.Collections.Generic.EqualityComparer<A>.Default.Equals(base.value, value)) return;
        write(value);
        base.value = value;
      }
    }
  }

  public class PrefValStorage {
    public PrefVal<int> integer(string key, int defaultValue) =>
      new PrefVal<int>(key, PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue, v => PlayerPrefs.SetInt(key, v));

    public PrefVal<float> flt(string key, float defaultValue) =>
      new PrefVal<float>(key, PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue, v => PlayerPrefs.SetFloat(key, v));

    public PrefVal<bool> boolean(string key, bool defaultValue) =>
      new PrefVal<bool>(key, PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue, v => PlayerPrefs.SetInt(key, v ? 1 : 0));

    public PrefVal<DateTime> dateTime(string key, DateTime defaultValue) => custom(
      key, defaultValue, d => d.Ticks.ToString(CultureInfo.InvariantCulture),
      s => long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var t) ? F.some(new DateTime(t)) : F.none<DateTime>()
    );

    public PrefVal<A> custom<A>(string key, A defaultValue, Fn<A, string> serialize, Fn<string, Option<A>> deserialize) {
      var initial = PlayerPrefs.HasKey(key) ? deserialize(PlayerPrefs.GetString(key)).getOrElse(defaultValue) : defaultValue;
      return new PrefVal<A>(key, initial, v => PlayerPrefs.SetString(key, serialize(v)));
    }

    public PrefVal<Option<A>> opt<A>(string key, Option<A> defaultValue, ISerializedRW<A> rw) => custom(
      key, defaultValue,
      o => o.fold("", a => Convert.ToBase64String(rw.serialize(a))),
      s => s == "" ? F.some(Option<A>.None) : fromBase64(s).flatMap(rw.deserialize).map(F.some)
    );

    public PrefVal<ImmutableHashSet<A>> hashSet<A>(string key, ISerializedRW<A> rw) => custom(
      key, ImmutableHashSet<A>.Empty,
      set => string.Join(",", set.Select(a => Convert.ToBase64String(rw.serialize(a)))),
      s => F.some(s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
        .Select(part => fromBase64(part).flatMap(rw.deserialize)).Where(o => o.isSome).Select(o => o.get).ToImmutableHashSet())
    );

    static Option<byte[]> fromBase64(string s) {
      try { return F.some(Convert.FromBase64String(s)); }
      catch (FormatException) { return F.none<byte[]>(); }
    }
  }

  public static class PrefVal {
    public static readonly PrefValStorage player = new PrefValStorage();
  }

  public interface ISerializedRW<A> {
    byte[] serialize(A a);
    Option<A> deserialize(byte[] data);
  }

  public class SerializedRW<A> : ISerializedRW<A> {
    readonly Fn<A, byte[]> _serialize;
    readonly Fn<byte[], Option<A>> _deserialize;
    public SerializedRW(Fn<A, byte[]> serialize, Fn<byte[], Option<A>> deserialize) {
      _serialize = serialize; _deserialize = deserialize;
    }
    public byte[] serialize(A a) => _serialize(a);
    public Option<A> deserialize(byte[] data) => _deserialize(data);
  }

  public static class SerializedRW {
    public static readonly ISerializedRW<byte> byte_ = new SerializedRW<byte>(
      b => new[] { b }, d => d.Length == 1 ? F.some(d[0]) : F.none<byte>());

    public static ISerializedRW<B> mapTry<A, B>(this ISerializedRW<A> rw, Fn<A, B> onDeserialize, Fn<B, A> onSerialize) =>
      new SerializedRW<B>(
        b => rw.serialize(onSerialize(b)),
        d => rw.deserialize(d).flatMap(a => F.doTry(() => onDeserialize(a)).value)
      );
  }
}
