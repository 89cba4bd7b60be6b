/*
 * Merges several mesh filters into one SkinnedMeshRenderer added to this object. Each source
 * transform becomes a bone, so the parts keep following their own objects while drawing as one
 * mesh with one material.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour {
	public MeshFilter[] meshFilters;

	public Material material = null;

	public void Regist(Component[] comps) {
		//登録していない場合、ここでやってしまう
		if(meshFilters.Length == 0) {
			// Filled from comps only when the inspector list is empty. The foreach casts each
			// element to MeshFilter, so comps must hold only MeshFilters.
			meshFilters = new MeshFilter[comps.Length];
			int filterIndex = 0;
			foreach(MeshFilter comp in comps) {
				meshFilters[filterIndex++] = comp;
			}
		}

		int vertexesCount	= 0;
		int normalsCount	= 0;
		int triangleCount	= 0;
		int uvCount	= 0;

		foreach(MeshFilter meshFilter in meshFilters) {
			vertexesCount	+= meshFilter.mesh.vertices.Length;
			normalsCount	+= meshFilter.mesh.normals.Length;
			triangleCount	+= meshFilter.mesh.triangles.Length;
			uvCount	+= meshFilter.mesh.uv.Length;

			// If no material is assigned, the first filter's renderer material is used for the
			// whole mesh.
			if(material == null) {
				material = meshFilter.gameObject.renderer.material;
			}
		}
		
		Vector3[] vertexes	= new Vector3[vertexesCount];
		Vector3[] normals	= new Vector3[normalsCount];
		Transform[] bones		= new Transform[meshFilters.Length];
		Matrix4x4[] bindPoses	= new Matrix4x4[meshFilters.Length];
		
		BoneWeight[] boneWeights	= new BoneWeight[vertexesCount];
		int[] triangles = new int[triangleCount];
		Vector2[] uvs = new Vector2[uvCount];

		int vertexOffset = 0;
		int normalOffset = 0;
		int triangleOffset = 0;
		int uvOffset = 0;

		int boneOffset = 0;
		
		foreach(MeshFilter meshFilter in meshFilters) {
			foreach(int vertexIndex in meshFilter.mesh.triangles) {
				// Indices are shifted by the number of vertices already copied: if the first mesh
				// has 4 vertices, the second mesh's index 0 becomes 4.
				triangles[triangleOffset++] = vertexIndex + vertexOffset;
			}

			bones[boneOffset] = meshFilter.transform;
			
			// An identity bind pose leaves the vertices in their source mesh's local space, so
			// skinning places them with the bone's current world matrix.
			bindPoses[boneOffset] = Matrix4x4.identity;
			
			foreach(Vector3 v in meshFilter.mesh.vertices) {
				// Every vertex is bound fully to the single bone of its own filter.
				boneWeights[vertexOffset].weight0		= 1.0f;
				boneWeights[vertexOffset].boneIndex0	= boneOffset;
				vertexes[vertexOffset++]				= v;
			}

			foreach(Vector3 v in meshFilter.mesh.normals) {
				normals[normalOffset++] = v;
			}

			foreach(Vector2 v in meshFilter.mesh.uv) {
				uvs[uvOffset++] = v;
			}
			boneOffset++;
		}
		
		//------------------------------------------------------------ 
		// Create merge mesh 
		//------------------------------------------------------------ 
		Mesh mesh = new Mesh();
		mesh.name			= gameObject.name;
		mesh.vertices		= vertexes;
		mesh.normals		= normals;
		mesh.boneWeights	= boneWeights;
		mesh.uv				= uvs;
		mesh.triangles		= triangles;
		mesh.bindposes		= bindPoses;
		
		//------------------------------------------------------------ 
		// Create SkinnedMeshRenderer 
		//------------------------------------------------------------ 
		SkinnedMeshRenderer skinnedMeshRenderer = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		skinnedMeshRenderer.sharedMesh	= mesh;
		skinnedMeshRenderer.bones		= bones;
		renderer.material = material;
	}
}
