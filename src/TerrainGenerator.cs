using UnityEngine;

/**
* 
* 	Generates the terrain's heights from Perlin noise as soon as it wakes, so that every
*		other script's Start can already ask them, and tells the obstruction map and the grid's corner.
*
*/
public class TerrainGenerator : MonoBehaviour {
	private float[,] heights;
	private int[,] obstructionMap;

	/** Number of cells along each side of the square grid */
	public int Resolution = 200;
	/** World units along each side of the grid, which is centred on the origin */
	public float Size = 200;
	/** Height of the highest noise value */
	public float MaxHeight = 10;
	/** Cells higher than this cannot be walked */
	public float ObstructionHeight = 8;

	/**
	* 
	* 	Generates the height of each cell and marks the cells too high to pass with -1.
	*
	*/
	public void Awake () {
		heights = new float[Resolution, Resolution];
		obstructionMap = new int[Resolution, Resolution];
		for (int i = 0; i < Resolution; i++) {
			for (int j = 0; j < Resolution; j++) {
				heights[i, j] = Mathf.PerlinNoise(i * 0.05f, j * 0.05f) * MaxHeight;
				obstructionMap[i, j] = (heights[i, j] > ObstructionHeight) ? -1 : 0;
			}
		}
	}

	/**
	* 
	* 	Height of the ground at world x, z. Each cell's height stands at its centre and a point
	*		between centres is interpolated from the four around it; past the edge, the edge cell's.
	*
	*/
	public float getHeight (float x, float z) {
		float cellLength = Size / Resolution;
		float u = Mathf.Clamp((x + Size / 2) / cellLength - 0.5f, 0, Resolution - 1);
		float v = Mathf.Clamp((z + Size / 2) / cellLength - 0.5f, 0, Resolution - 1);
		int i = Mathf.Min((int) u, Resolution - 2);
		int j = Mathf.Min((int) v, Resolution - 2);
		float du = u - i;
		float dv = v - j;
		float near = heights[i, j] * (1 - du) + heights[i + 1, j] * du;
		float far = heights[i, j + 1] * (1 - du) + heights[i + 1, j + 1] * du;
		return near * (1 - dv) + far * dv;
	}

	/** Row i along world x, column j along world z: 0 passable, -1 obstructed. */
	public int[,] GetObstructionMap () {
		return obstructionMap;
	}

	/** The grid's corner (x, z). */
	public Vector2 GetStartCorner () {
		return new Vector2(-Size / 2, -Size / 2);
	}
}
