// Stand-in for the Spine Unity runtime: the mesh generation results and instructions.
using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	public struct MeshAndMaterials {
		public readonly Mesh mesh;
		public readonly Material[] materials;

		public MeshAndMaterials(Mesh mesh, Material[] materials) {
			this.mesh = mesh;
			this.materials = materials;
		}
	}

	/// <summary>One submesh: the slots from startSlot up to (not including) endSlot drawn with material.</summary>
	public struct SubmeshInstruction {
		public Skeleton skeleton;
		public int startSlot, endSlot;
		public Material material;
	}

	/// <summary>The submeshes a whole skeleton mesh is built from, with the attachments they draw.</summary>
	public class SubmeshedMeshInstruction {
	}
}
