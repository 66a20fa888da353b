/*
 * Procedural mesh that exposes its Mesh and MeshFilter and is rebuilt through Build(aFullBuild).
 */
using UnityEngine;

namespace Ferr
{
	public interface IProceduralMesh
	{
		Mesh MeshData { get; }
		MeshFilter MeshFilter { get; }
		
		void Build(bool aFullBuild);
	}
}
