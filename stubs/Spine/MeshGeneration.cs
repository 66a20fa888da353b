// Stand-in for the Spine Unity runtime: the mesh generation results and instructions.

namespace Spine.Unity.MeshGeneration {
	public struct MeshAndMaterials {
	}

	/// <summary>One submesh of a skeleton mesh.</summary>
	public struct SubmeshInstruction {
	}

	/// <summary>The submeshes a whole skeleton mesh is built from, with the attachments they draw.</summary>
	public class SubmeshedMeshInstruction {
	}
}
