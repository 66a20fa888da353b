// Layer indices: each is the bit position of the matching SRLayerMask mask (Wheel 256 = 1 << 8).
public enum SRLayers {
    UI = 5,
    Wheel = 8,
    Body = 9,
    Terrain = 18,
    Prop = 21,
    Drasator_event = 23
}
