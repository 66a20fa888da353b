// Stand-in for the outside library's PathStr: a file system path held as a string.
namespace com.beltelor.LORVARELLib.Filesystem {
  public struct PathStr {
    public readonly string path;

    public PathStr(string path) { this.path = path.Replace('\\', '/'); }
  }
}
