using UnityEngine;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;

public class HighlightNearestFace : MonoBehaviour
{
	public float travel = 50f;
	public float speed = 0.2f;
	pb_Object target;
	pb_Face nearest;

	void Start()
	{
        target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);

        target.SetFaceMaterial(target.faces, ProBuilder2.Common.pb_Constant.DefaultMaterial);

        // Shifting by half the size puts the plane over 0..travel on X and Z, which is the range
        // the position below covers.
        target.transform.position = new Vector3(travel * .5f, 0f, travel * .5f);
		
		target.ToMesh();
		target.Refresh(RefreshMask.All);

		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25f, 40f, 0f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}

	void Update() 
	{
		float t = Time.time * speed;

		// Perlin noise is roughly 0..1, so the object wanders above the plane at height 2.
		Vector3 p = new Vector3(
			Mathf.PerlinNoise(t,t) * travel,
			2f,
			Mathf.PerlinNoise(t+1f,t+1f) * travel
		);
		
		transform.position = p;
		
		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// convert transform position to object space
		Vector3 cachedPosition = target.transform.InverseTransformPoint(transform.position);

		// reset the old nearest quad
		if(nearest != null)
			target.SetFaceColor(nearest, Color.white );

		int faceCount = target.faces.Length;

        float minDist = Mathf.Infinity;

		// There must be at least one face. The loop then replaces this with the closest one.
		nearest = target.faces[0];

		// find nearest quad - 'brute' method.  could be accelerated by partitioning faces
		// by geometry on startup.
		for(int i = 0; i < faceCount; i++)
		{
			// Face centers are in object space, which is why the position was converted first.
			float dist = Vector3.Distance(cachedPosition, FaceCenter(target, target.faces[i]));
			
			if(dist < minDist)
			{
				minDist = dist;
				nearest = target.faces[i];			
			}			
		}

		// highlight the nearest
		target.SetFaceColor(nearest, Color.blue );
		target.RefreshColors();
	}

	/**
	 * Get the center of a face as the average of its distinct vertex positions.
	 */
	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] verts = pb.vertices;
		Vector3 center = Vector3.zero;

		foreach( int i in face.distinctIndices)
		{
			center.x += verts[i].x;
			center.y += verts[i].y;
			center.z += verts[i].z;
		}

		float vertexCount = face.distinctIndices.Length;

		center.x /= vertexCount;
		center.y /= vertexCount;
		center.z /= vertexCount;

		return center;
	}
}
