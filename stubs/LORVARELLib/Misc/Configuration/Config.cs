// Stand-in for the outside library's Config: typed lookups with parsers over a JSON document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  public class ConfigLookupError {
    public enum Kind : byte { KEY_NOT_FOUND, WRONG_TYPE, EXCEPTION }
    public readonly Kind kind;
    public readonly string message;
    public ConfigLookupError(Kind kind, string message) { this.kind = kind; this.message = message; }
    public override string ToString() => $"{kind}: {message}";
  }

  public class ConfigFetchException : Exception {
    public readonly ConfigLookupError error;
    public ConfigFetchException(ConfigLookupError error) : base(error.ToString()) { this.error = error; }
  }

  /// A JSON object at a path. Nodes are plain values: Dictionary&lt;string, object&gt;, List&lt;object&gt;,
  /// string, double, bool or null. Keys with dots go down nested objects.
  public class Config {
    public delegate Either<ConfigLookupError, A> Parser<A>(string path, object node);

    public readonly string scope;
    readonly Dictionary<string, object> root;

    public Config(Dictionary<string, object> root, string scope = "") { this.root = root; this.scope = scope; }

    public static Config parseJson(string json) {
      using (var doc = JsonDocument.Parse(json)) {
        var node = toNode(doc.RootElement);
        if (node is Dictionary<string, object> d) return new Config(d);
        throw new ConfigFetchException(new ConfigLookupError(ConfigLookupError.Kind.WRONG_TYPE, "document is not an object"));
      }
    }

    /// Parses a whole document with a parser, errors (bad JSON included) on the left.
    public static Either<ConfigLookupError, A> parse<A>(string json, Parser<A> parser) {
      Config cfg;
      try { cfg = parseJson(json); }
      catch (Exception e) { return Either<ConfigLookupError, A>.Left(error(ConfigLookupError.Kind.EXCEPTION, "", e.Message)); }
      return parser("", cfg.root);
    }

    static object toNode(JsonElement e) {
      switch (e.ValueKind) {
        case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => toNode(p.Value));
        case JsonValueKind.Array: return e.EnumerateArray().Select(toNode).ToList();
        case JsonValueKind.String: return e.GetString();
        case JsonValueKind.Number: return e.GetDouble();
        case JsonValueKind.True: return true;
        case JsonValueKind.False: return false;
        default: return null;
      }
    }

    static ConfigLookupError error(ConfigLookupError.Kind kind, string path, string what) =>
      new ConfigLookupError(kind, $"{what} at '{path}'");

    static Parser<A> typed<A>(string typeName, Fn<object, Option<A>> f) => (path, node) => {
      var o = f(node);
      return o.isSome
        ? Either<ConfigLookupError, A>.Right(o.get)
        : Either<ConfigLookupError, A>.Left(error(ConfigLookupError.Kind.WRONG_TYPE, path, $"expected {typeName}, got '{node}'"));
    };

    static Option<double> number(object node) => node is double d ? F.some(d) : Option<double>.None;

    public static readonly Parser<string> stringParser = typed("string", n => n is string s ? F.some(s) : Option<string>.None);
    public static readonly Parser<bool> boolParser = typed("bool", n => n is bool b ? F.some(b) : Option<bool>.None);
    public static readonly Parser<float> floatParser = typed("float", n => number(n).map(d => (float) d));
    public static readonly Parser<int> intParser = typed("int", n =>
      number(n).filter(d => d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue).map(d => (int) d));
    public static readonly Parser<uint> uintParser = typed("uint", n =>
      number(n).filter(d => d == Math.Floor(d) && d >= 0 && d <= uint.MaxValue).map(d => (uint) d));
    public static readonly Parser<Config> configParser = (path, node) => node is Dictionary<string, object> d
      ? Either<ConfigLookupError, Config>.Right(new Config(d, path))
      : Either<ConfigLookupError, Config>.Left(error(ConfigLookupError.Kind.WRONG_TYPE, path, $"expected object, got '{node}'"));

    public static Parser<List<A>> listParser<A>(Parser<A> parser) => (path, node) => {
      if (!(node is List<object> l))
        return Either<ConfigLookupError, List<A>>.Left(error(ConfigLookupError.Kind.WRONG_TYPE, path, $"expected list, got '{node}'"));
      var result = new List<A>();
      for (var i = 0; i < l.Count; i++) {
        var e = parser($"{path}[{i}]", l[i]);
        if (e.isLeft) return Either<ConfigLookupError, List<A>>.Left(e.leftValue.get);
        result.Add(e.rightValue.get);
      }
      return Either<ConfigLookupError, List<A>>.Right(result);
    };

    public static Parser<Dictionary<K, V>> dictParser<K, V>(Parser<K> keyParser, Parser<V> valueParser) => (path, node) => {
      if (!(node is Dictionary<string, object> d))
        return Either<ConfigLookupError, Dictionary<K, V>>.Left(error(ConfigLookupError.Kind.WRONG_TYPE, path, $"expected object, got '{node}'"));
      var result = new Dictionary<K, V>();
      foreach (var kv in d) {
        var k = keyParser($"{path}.{kv.Key}", kv.Key);
        if (k.isLeft) return Either<ConfigLookupError, Dictionary<K, V>>.Left(k.leftValue.get);
        var v = valueParser($"{path}.{kv.Key}", kv.Value);
        if (v.isLeft) return Either<ConfigLookupError, Dictionary<K, V>>.Left(v.leftValue.get);
        result[k.rightValue.get] = v.rightValue.get;
      }
      return Either<ConfigLookupError, Dictionary<K, V>>.Right(result);
    };

    public Either<ConfigLookupError, A> eitherGet<A>(string key, Parser<A> parser) {
      var path = scope == "" ? key : $"{scope}.{key}";
      object node = root;
      foreach (var part in key.Split('.')) {
        if (!(node is Dictionary<string, object> d) || !d.TryGetValue(part, out node))
          return Either<ConfigLookupError, A>.Left(error(ConfigLookupError.Kind.KEY_NOT_FOUND, path, "missing key"));
      }
      return parser(path, node);
    }

    /// Throws ConfigFetchException when the key is missing or holds a wrong value.
    public A get<A>(string key, Parser<A> parser) =>
      eitherGet(key, parser).fold(e => throw new ConfigFetchException(e), a => a);

    public string getString(string key) => get(key, stringParser);
    public int getInt(string key) => get(key, intParser);
    public uint getUInt(string key) => get(key, uintParser);
    public float getFloat(string key) => get(key, floatParser);
    public bool getBool(string key) => get(key, boolParser);
    public List<A> getList<A>(string key, Parser<A> parser) => get(key, listParser(parser));
    public Dictionary<K, V> getDict<K, V>(string key, Parser<K> keyParser, Parser<V> valueParser) =>
      get(key, dictParser(keyParser, valueParser));
  }

  public static class ConfigParserExts {
    public static Config.Parser<B> map<A, B>(this Config.Parser<A> p, Fn<A, B> f) =>
      (path, node) => p(path, node).fold(Either<ConfigLookupError, B>.Left, a => Either<ConfigLookupError, B>.Right(f(a)));

    /// None from the function makes a wrong-type error.
    public static Config.Parser<B> flatMap<A, B>(this Config.Parser<A> p, Fn<string, A, Option<B>> f) =>
      (path, node) => p(path, node).fold(Either<ConfigLookupError, B>.Left, a => f(path, a).fold(
        () => Either<ConfigLookupError, B>.Left(new ConfigLookupError(ConfigLookupError.Kind.WRONG_TYPE, $"can't convert '{a}' at '{path}'")),
        Either<ConfigLookupError, B>.Right
      ));

    /// An exception thrown by the function (a failed lookup included) makes an error.
    public static Config.Parser<B> flatMapTry<A, B>(this Config.Parser<A> p, Fn<string, A, B> f) =>
      (path, node) => p(path, node).fold(Either<ConfigLookupError, B>.Left, a => {
        try { return Either<ConfigLookupError, B>.Right(f(path, a)); }
        catch (ConfigFetchException e) { return Either<ConfigLookupError, B>.Left(e.error); }
        catch (Exception e) { return Either<ConfigLookupError, B>.Left(new ConfigLookupError(ConfigLookupError.Kind.EXCEPTION, $"{e.Message} at '{path}'")); }
      });
  }
}
