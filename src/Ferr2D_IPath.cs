/// <summary>
/// Path contract with a single Build method taking a full-rebuild flag.
/// </summary>
public interface Ferr2D_IPath
{
	void Build( bool aFullRebuild );
}
