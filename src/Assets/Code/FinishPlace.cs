namespace Assets.Code
{
    /// <summary>
    /// The place the player finished a race against others in, 1 for first.
    /// </summary>
    public struct FinishPlace
    {
        public readonly uint place;

        public FinishPlace(uint place)
        {
            this.place = place;
        }

        public override string ToString() => $"{nameof(FinishPlace)}({place})";
    }

    /// <summary>
    /// What an advanced car did in one race.
    /// </summary>
    public class LevelCompletedAdvancedData
    {
        public readonly int backflips, frontflips;
        public readonly bool perfectRun;

        public LevelCompletedAdvancedData(int backflips, int frontflips, bool perfectRun)
        {
            this.backflips = backflips;
            this.frontflips = frontflips;
            this.perfectRun = perfectRun;
        }
    }
}
