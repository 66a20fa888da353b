/*
 * Three mesh generator contracts. The first turns a whole skeleton into one Mesh at a settable
 * scale. The second builds a submesh range from instructions. The third derives an instruction
 * from a skeleton, then builds a Mesh with materials.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	public interface ISimpleMeshGenerator {
		float Scale { set; }
		Mesh GenerateMesh (Skeleton skeleton);
		Mesh LastGeneratedMesh { get; }
	}

	public interface ISubmeshSetMeshGenerator {
		MeshAndMaterials GenerateMesh (ExposedList<SubmeshInstruction> instructions, int startSubmesh, int endSubmesh);
		bool GenerateNormals { get; set; }
	}

	public interface ISubmeshedMeshGenerator {
		SubmeshedMeshInstruction GenerateInstruction (Skeleton skeleton);
		MeshAndMaterials GenerateMesh (SubmeshedMeshInstruction wholeMeshInstruction);
		List<Slot> Separators { get; }
	}
}
