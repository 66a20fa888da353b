// Scene build indices.
public enum SRScenes {
    Empty = 0
}
