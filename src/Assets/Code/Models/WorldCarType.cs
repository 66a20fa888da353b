namespace Assets.Code.Models {
  /** !DONT CHANGE THESE VALUES! Used in configs and serialized **/
  public enum WorldCarType {
    /// <summary>
    /// Values come from position, so only append; reordering would make stored numbers name other
    /// types.
    /// </summary>
    Car, Motorcycle, WinterMotorcycle, Boat, MonsterTruck, Sled, Pony
    /** !DONT CHANGE THESE VALUES! Used in configs and serialized **/
  }
}
