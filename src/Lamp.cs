using UnityEngine;
	
/// <summary>
/// Makes the lamp mesh two-sided by duplicating it with reversed triangles and flipped normals.
/// </summary>
public class Lamp : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		
		// Given the top of a pyramid, we need to add a base to it so the
		// pyramid lamp will cast shadows and glow.
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] v = mesh.vertices;
		Vector2[] uv = mesh.uv;
		Vector3[] n = mesh.normals;
		int numV = v.Length;
		// Doubled arrays: indices 0..numV-1 are the front copy, numV..2*numV-1 the back copy.
		Vector3[] nv = new Vector3[numV * 2];
		Vector2[] nuv = new Vector2[numV * 2];
		Vector3[] nn = new Vector3[numV * 2];
		
		int i;
		
		// Create the vertex, uv and normal arrays.
		// Copy to both halves of the array; the back half gets flipped normals.
		for (i = 0; i < numV; i++)
		{
			nv[i] = nv[i + numV] = v[i];
			nuv[i] = nuv[i + numV] = uv[i];
			nn[i] = n[i];
			nn[i + numV] = -n[i];
		}
		
		int[] tri = mesh.triangles;
		int numT = tri.Length;
		int[] nt = new int[numT * 2];
		
		// Create the triangle arrays
		for (int j = 0; j < numT; j += 3)
		{
			// Do the front
			nt[j] = tri[j];
			nt[j+1] = tri[j+1];
			nt[j+2] = tri[j+2];
			
			// Now the back
			
			i = j + numT;
			// Offsetting by numV points back triangles at the flipped-normal vertices; a mesh with
			// 10 vertices uses index 3 on the front and 13 on the back.
			nt[i] = tri[j] + numV;
			// Swapping the second and third index reverses winding so back faces point outward.
			nt[i+2] = tri[j+1] + numV;
			nt[i+1] = tri[j+2] + numV;
		}
		
		// Vertices are assigned before triangles so the new indices up to 2*numV-1 are valid when
		// triangles are set.
		mesh.vertices = nv;
		mesh.uv = nuv;
		mesh.normals = nn;
		mesh.triangles = nt;
	}
	
	void Update () {
	
	}
}
