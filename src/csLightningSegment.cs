using UnityEngine;

/// <summary>
/// Builds a flat ribbon mesh for one bolt segment.
/// </summary>
public class csLightningSegment : MonoBehaviour
{

	//Start and end of the bold
	public Vector3 _start = Vector3.zero;
	public Vector3 _end = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		DrawLine(gameObject, _start, _end);
	}

	// Update is called once per frame
	void Update()
	{
	}

	// The mesh made in DrawLine is the segment's own, so it goes with it
	void OnDestroy()
	{
		MeshFilter _filter = GetComponent<MeshFilter>();
		if (_filter)
		{
			Destroy(_filter.mesh);
		}
	}

	//Helper method used to create a simple bold between 2 points
	public void DrawLine(GameObject _go, Vector3 _start, Vector3 _end)
	{
		// Two quads, each four vertices and two triangles.
		Vector3[] _vertices = new Vector3[8];
		Vector3[] _normals = new Vector3[8];
		Vector2[] _uv = new Vector2[8];
		int[] _triangles = new int[12];

		//Calculate the normals of the vertices
		Vector3 sideVector = Vector3.Cross(-Vector3.up, _end - _start);
		Vector3 normal = sideVector.normalized;

		//Generate the points on planes
		_vertices[0] = _start + normal * 0.025f;
		_vertices[1] = _start + normal * -0.025f;
		_vertices[2] = _end + normal * 0.025f;
		_vertices[3] = _end + normal * -0.025f;

		//Calculate the normals of the vertices
		sideVector = Vector3.Cross(Vector3.up, _end - _start);
		normal = sideVector.normalized;

		//Generate the points on planes
		_vertices[4] = _start + normal * 0.025f;
		_vertices[5] = _start + normal * -0.025f;
		_vertices[6] = _end + normal * 0.025f;
		_vertices[7] = _end + normal * -0.025f;

		MeshFilter _filter = _go.GetComponent<MeshFilter>();

		// Fills both halves of the normal array with up in one pass.
		for (int i = 0; i < _normals.Length / 2; i++)
		{
			_normals[i] = Vector3.up;
			_normals[i + _normals.Length / 2] = Vector3.up;
		}

		//UV mapping of the boulds
		_uv[0] = _uv[4] = new Vector2(0, 0);
		_uv[1] = _uv[5] = new Vector2(1, 0);
		_uv[2] = _uv[6] = new Vector2(0, 1);
		_uv[3] = _uv[7] = new Vector2(1, 1);

		//Triangles of the square 1
		_triangles[0] = 0;
		_triangles[1] = 2;
		_triangles[2] = 3;

		_triangles[3] = 0;
		_triangles[4] = 3;
		_triangles[5] = 1;

		//Triangles of the square 2
		_triangles[6] = 4;
		_triangles[7] = 6;
		_triangles[8] = 7;

		_triangles[9] = 4;
		_triangles[10] = 7;
		_triangles[11] = 5;

		Mesh mesh = new Mesh();
		mesh.vertices = _vertices;
		mesh.triangles = _triangles;
		mesh.uv = _uv;
		mesh.normals = _normals;

		// A new mesh is created on each call and assigned; it needs a MeshFilter on the object.
		_filter.mesh = mesh;
	}
}
