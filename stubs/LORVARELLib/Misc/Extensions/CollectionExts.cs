// Stand-in for the outside library's extension methods on collections, strings and other system types.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class CollectionExts {
    public static IDictionary<K, V> addAnd<K, V>(this IDictionary<K, V> dict, K key, V value) {
      dict.Add(key, value);
      return dict;
    }

    /// Adds the value only when it is set.
    public static IDictionary<K, V> addOptAnd<K, V>(this IDictionary<K, V> dict, K key, Option<V> value) {
      foreach (var v in value) dict.Add(key, v);
      return dict;
    }

    public static string mkString<A>(this IEnumerable<A> e, string separator, string start = "", string end = "") =>
      start + string.Join(separator, e) + end;

    public static string mkStringEnum<A>(this IEnumerable<A> e, string separator = ", ", string start = "[", string end = "]") =>
      e.mkString(separator, start, end);

    public static string asDebugString<K, V>(this IDictionary<K, V> dict) =>
      dict.Select(kv => $"{kv.Key}: {kv.Value}").mkString(", ", "{", "}");

    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? F.some(v) : Option<V>.None;

    /// The element at the index, None when out of bounds.
    public static Option<A> get<A>(this IList<A> list, int index) =>
      index >= 0 && index < list.Count ? F.some(list[index]) : Option<A>.None;

    public static B[] map<A, B>(this A[] arr, Fn<A, B> f) => Array.ConvertAll(arr, a => f(a));

    public static bool isEmpty<A>(this ICollection<A> c) => c.Count == 0;
    public static bool nonEmpty<A>(this ICollection<A> c) => c.Count != 0;

    /// A random element picked with UnityEngine.Random, None when empty.
    public static Option<A> random<A>(this IList<A> list) =>
      list.Count == 0 ? Option<A>.None : F.some(list[UnityEngine.Random.Range(0, list.Count)]);

    public static Option<A> find<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      foreach (var a in e) if (predicate(a)) return F.some(a);
      return Option<A>.None;
    }

    public static ImmutableArray<B> toImmutable<A, B>(this IEnumerable<A> e, Fn<A, B> mapper) =>
      e.Select(a => mapper(a)).ToImmutableArray();

    public static A[] concat<A>(this A[] a, A[] b) => Enumerable.Concat(a, b).ToArray();
  }

  public static class AnyExts {
    public static B mapVal<A, B>(this A a, Fn<A, B> f) => f(a);
  }

  public static class StringExts {
    public static Option<string> nonEmptyOpt(this string s, bool trim = false) {
      if (s == null) return Option<string>.None;
      if (trim) s = s.Trim();
      return s.Length == 0 ? Option<string>.None : F.some(s);
    }

    public static Either<string, int> parseInt(this string s) =>
      int.TryParse(s, out var i) ? Either<string, int>.Right(i) : Either<string, int>.Left($"Can't parse '{s}' as int");
  }

  public static class TypeExts {
    /// Instance fields of the type and all its base types.
    public static IEnumerable<FieldInfo> getAllFields(this Type type) {
      for (var t = type; t != null; t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          yield return f;
    }

    /// Whether the engine serializes the field: public or [SerializeField], not [NonSerialized], not readonly.
    public static bool isSerializable(this FieldInfo f) =>
      !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
      && (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField)));

    public static bool canBeUnityComponent(this Type t) =>
      t.IsInterface || typeof(UnityEngine.Component).IsAssignableFrom(t);
  }
}
