
namespace Spine.Unity {
	/// <summary>
	/// Gets the animation component whose bones are being updated.
	/// </summary>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);

	/// <summary>
	/// Shared surface of the Spine animation components; the events expose bone updates at separate
	/// points in each update.
	/// </summary>
	public interface ISkeletonAnimation {
		/// <summary>Occurs after the animations are applied and before world space values are resolved.
		/// Use this callback when you want to set bone local values.</summary>
		event UpdateBonesDelegate UpdateLocal;
		/// <summary>Occurs after the Skeleton's bone world space values are resolved (including all constraints).
		/// Using this callback will cause the world space values to be solved an extra time.
		/// Use this callback if want to use bone world space values, and also set bone local values.</summary>
		event UpdateBonesDelegate UpdateWorld;
		/// <summary>Occurs after the Skeleton's bone world space values are resolved (including all constraints).
		/// Using this callback will cause the world space values to be solved an extra time.
		/// Use this callback if want to use bone world space values but don't intend to modify bone local values.</summary>
		event UpdateBonesDelegate UpdateComplete;
		/// <summary>Occurs every time the skeletonRenderer.LateUpdate() method is called. 
		/// Use this for making changes to the Mesh after meshes are generated.</summary>
		void LateUpdate ();
		/// <summary>
		/// The skeleton whose bones the events work on.
		/// </summary>
		Skeleton Skeleton { get; }
	}
}
