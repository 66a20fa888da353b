// Stand-in for the Spine Unity runtime: the SkeletonAnimation component and the Spine field attributes.
using System;
using UnityEngine;

namespace Spine.Unity {
	/// <summary>The asset a skeleton's shared data comes from.</summary>
	public class SkeletonDataAsset : ScriptableObject {
		public readonly SkeletonData skeletonData = new SkeletonData();

		public SkeletonData GetSkeletonData(bool quiet) => skeletonData;
	}

	/// <summary>
	/// Plays animations of its skeletonDataAsset on track 0; the frame loop's Update advances them by
	/// Time.deltaTime * timeScale. Initialize (run by Awake) makes it valid when the asset is set;
	/// until then AnimationName only records the name to start with.
	/// </summary>
	public class SkeletonAnimation : MonoBehaviour {
		public SkeletonDataAsset skeletonDataAsset;
		[NonSerialized] public Skeleton skeleton;
		[NonSerialized] public AnimationState state;
		[NonSerialized] public bool valid;
		public bool loop;
		public float timeScale = 1;
		[SerializeField] string _animationName;

		public void Awake() => Initialize(false);

		public void Initialize(bool overwrite) {
			if (valid && !overwrite) return;
			valid = false;
			if (skeletonDataAsset == null) {
				Debug.LogError($"Missing SkeletonData asset on {name}.");
				return;
			}
			var data = skeletonDataAsset.GetSkeletonData(false);
			skeleton = new Skeleton(data);
			state = new AnimationState(data);
			valid = true;
			if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
		}

		public string AnimationName {
			get => valid ? state.GetCurrent(0)?.animation.Name : _animationName;
			set {
				if (_animationName == value) return;
				_animationName = value;
				if (!valid) return;
				if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
				else state.SetAnimation(0, value, loop);
			}
		}

		public void Update() {
			if (valid) state.Update(Time.deltaTime * timeScale);
		}
	}

	/// <summary>Marks a string field holding an animation name of the skeleton in dataField.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : Attribute {
		public SpineAnimation(string startsWith = "", string dataField = "") { }
	}

	/// <summary>Marks a string field holding a skin name of the skeleton in dataField.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineSkin : Attribute {
		public SpineSkin(string dataField = "") { }
	}
}
