using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// A right click picks a grid cell; the object then walks from cell centre to cell centre along the
/// path from Dijkstra.
/// </summary>
public class PathFinding : MonoBehaviour {
	private int frame;
	private float thr;
	private float speed = 10f;
	private bool hasDst;
	
	private float gridlen; // grid length
	private float x_corner;
	private float z_corner;
	
	private Vector3 src;
	private int src_i;
	private int src_j;
	
	private Vector3 dst;
	private int dst_i;
	private int dst_j;
	
	private Vector3 pos_curr;

	
	// grid contains info about the terrain
	private int[,] grid;
	/// <summary>
	/// height counts rows indexed by i along world x; width counts columns indexed by j along world
	/// z.
	/// </summary>
	private int height;
	private int width;
	
	private List<int> steps;
	
	int frameCount;
	
	// Use this for initialization
	void Start () {
		thr = 1;
		frame = 0;
		hasDst = false;
		frameCount = 0;
		steps = new List<int> ();
	}
	
	// Dijkstra algorithm
	// return steps
	private List<int> Dijkstra(int src_i, int src_j, int dst_i, int dst_j){
		
		// the distance of each step to target
		float[,] distancesMap = new float[height, width];
		
		// parents for constructing the path
		int[] parents = new int[height * width];
		
		// -1 means no parent; path rebuilding stops there, and the source never gets one.
		for (int i = 0; i < parents.Length; i++)
			parents[i] = -1;
		
		// sort the list when a key is added or removed
		SortedList<float,int> sPQ = new SortedList<float, int>();
		
		List<int> path = new List<int> ();
		
		// Holds every key ever used, including removed ones.
		HashSet<float> dupKeys = new HashSet<float> ();

		// s_t heuristic function
		// By invoking Pitagora you calculate the distance between point A and point B.
		// f(n) = g(n) + h(n)
		// where 
		// f(n) is the total path cost. 
		// g(n) is the path cost from the start position to n.
		// h(n) is the heuristic function. 
		// The heuristic function represents how close that n is to the goal state.

		// initialize total weights as highest 
		for (int i = 0; i < height; i++) {
			for (int j = 0; j < width; j++) {

				// Unreached cells get 10000 plus their distances to source and destination, e.g.
				// cell (3,0) with source (0,0) and destination (3,4) gets 3 + 4 + 10000 = 10007.
				float distance = Mathf.Sqrt((i - src_i) * (i - src_i) + (j - src_j) * (j - src_j)) + Mathf.Sqrt((i - dst_i) * (i - dst_i) + (j - dst_j) * (j - dst_j));

				distance += 10000;

				while(dupKeys.Contains(distance)){
					distance += 0.1f;
				}
				
				distancesMap[i, j] = distance;
				dupKeys.Add (distance);
			}
		}


		// initial source weight set to 0
		distancesMap [src_i, src_j] = 0;
		
		// add the source and the passable cells to the queue with their heuristic weights
		// step is the same as index
		for (int i = 0; i < height; i++) {
			for (int j = 0; j < width; j++) {
				// The source is queued even when its cell is obstructed; other cells only when
				// their grid value is 0 or more, so obstructions are never entered.
				if(i == src_i && j == src_j){
					sPQ.Add(distancesMap[i, j], ij2step(i, j));
				}else if (grid[i, j] >= 0){
					sPQ.Add(distancesMap[i, j], ij2step(i, j));
				}
			}
		}

		// get top weight
		while (sPQ.Count > 0) {
			
			// Keys[0] is the smallest weight; once removed, the cell is final and ContainsValue
			// below skips it.
			float w = sPQ.Keys[0];
			int step = sPQ.Values[0];
			sPQ.RemoveAt(0);
			
			
			// base case
			if (step2i(step) == dst_i && step2j(step) == dst_j) {
				break;
			}
			
			// if only unreached cells are left in the Queue, break
			if (w >= 10000) {
				// A popped weight of 10000 or more means nothing left is reachable; an unreachable
				// destination keeps parent -1 and yields an empty path.
				break;
			}

			float alt;
			int index;
			
			// check up
			if (step2i(step) <= height - 2 && sPQ.ContainsValue(step + width)) {

				// Every move, diagonals included, costs 1.
				alt = w + 1;
				index = sPQ.IndexOfValue(step + width);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);

					// Nudged by 0.01 until unique among all keys used.
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}

					sPQ.Add(alt, step + width);
					dupKeys.Add(alt);
					parents[step + width] = step;
				}
			}

			// check down
			if (step2i(step) >= 1 && sPQ.ContainsValue(step - width)) {
				alt = w + 1;
				index = sPQ.IndexOfValue(step - width);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);

					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}

					sPQ.Add(alt, step - width);
					dupKeys.Add(alt);
					parents[step - width] = step;
				}
			}
			
			// check right
			if (step2j(step) <= width - 2 && sPQ.ContainsValue(step + 1)) {
				alt = w + 1;
				index = sPQ.IndexOfValue(step + 1);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);
					
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}
					
					sPQ.Add(alt, step + 1);
					dupKeys.Add(alt);
					parents[step + 1] = step;
				}
			}
			
			// check left
			if (step2j(step) >= 1 && sPQ.ContainsValue(step - 1)) {
				alt = w + 1;
				index = sPQ.IndexOfValue(step - 1);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);
					
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}
					
					sPQ.Add(alt, step - 1);
					dupKeys.Add(alt);
					parents[step - 1] = step;
				}
			}
			
			// check right-up
			if (step2i(step) <= height - 2 && step2j(step) <= width - 2 && sPQ.ContainsValue(step + width  + 1)) {
				
				alt = w + 1;
				index = sPQ.IndexOfValue(step + width + 1);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);
					
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}
					
					sPQ.Add(alt, step + width + 1);
					dupKeys.Add(alt);
					parents[step + width + 1] = step;
				}
			}
			
			// check right-down
			if (step2i(step) >= 1 && step2j(step) <= width - 2 && sPQ.ContainsValue(step - width + 1)) {
				
				alt = w + 1;
				index = sPQ.IndexOfValue(step - width + 1);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);
					
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}
					
					sPQ.Add(alt, step - width + 1);
					dupKeys.Add(alt);
					parents[step - width + 1] = step;
				}
			}
			
			// check left-down
			if (step2i(step) >= 1 && step2j(step) >= 1 && sPQ.ContainsValue(step - width - 1)) {
				
				alt = w + 1;
				index = sPQ.IndexOfValue(step - width - 1);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);
					
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}
					
					sPQ.Add(alt, step - width - 1);
					dupKeys.Add(alt);
					parents[step - width - 1] = step;
				}
			}
			
			// check left-up
			if (step2i(step) <= height - 2 && step2j(step) >= 1 && sPQ.ContainsValue(step + width - 1)) {
				
				alt = w + 1;
				index = sPQ.IndexOfValue(step + width - 1);
				
				// if alt is less than the current distance
				if (alt < sPQ.Keys[index]) {
					sPQ.RemoveAt(index);
					
					while(dupKeys.Contains(alt)){
						alt += 0.01f;
					}
					
					sPQ.Add(alt, step + width - 1);
					dupKeys.Add(alt);
					parents[step + width - 1] = step;
				}
			}
		}

		
		// Walks parents back from the destination, inserting at the front; the source is left out,
		// and the list is empty when the destination is the source or unreached.
		for (int p = ij2step(dst_i, dst_j); parents[p] != -1; p = parents[p]){
			
			path.Insert (0, p);
		}
		return path;
	}
	
	// Update is called once per frame
	void Update () {
		
		frameCount ++;

		// frameCount is at least 1 after the increment, so setup runs exactly once, on the first
		// Update.
		if (frameCount < 1) {
			return;
		}else if (frameCount == 1) {
			GameObject obj = GameObject.FindWithTag("Terrain");
			TerrainGenerator TG = obj.GetComponent ("TerrainGenerator") as TerrainGenerator;
			grid = TG.GetObstructionMap();
			height = grid.GetLength(0);
			width = grid.GetLength(1);
			// Treats the grid as centred on the origin; height / 2 is integer division. Corner z
			// of -100 and 200 rows give gridlen 1.
			gridlen = (-TG.GetStartCorner().y) / (height / 2); // gridlen = -StartPos.y / (resolution/ 2)
			x_corner = TG.GetStartCorner().x;
			z_corner = TG.GetStartCorner().y;
			src = this.transform.position;
			src_i = pos2i(src); 
			src_j = pos2j(src); // src_i, src_j, dst_i, dst_j map within the grids
			dst = src;
			dst_i = pos2i(dst); 
			dst_j = pos2j(dst);
			pos_curr = ij2pos(src_i, src_j); // position of src
		}
		
		if (Input.GetMouseButtonDown (1)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast (ray, out hit, 400)) {
				
				dst = hit.point;
				dst_i = pos2i(dst);
				dst_j = pos2j(dst);
				src = this.transform.position;
				src_i = pos2i(src);
				src_j = pos2j(src);


				Vector3 towardPoint = hit.point - transform.GetChild(0).transform.position;
				towardPoint.y = 0;
				towardPoint.Normalize();
				transform.GetChild(0).transform.forward = towardPoint;
				
				print ("src_i=" + src_i + "src_j=" + src_j);
				print ("dst_i=" + dst_i + "dst_j=" + dst_j);
				// Only the destination is checked for bounds and passability.
				if (dst_i >= 0 && dst_i < height && dst_j >= 0 && dst_j < width && grid[dst_i, dst_j] >= 0) {
					
					steps.Clear();
					// The walk reaches the source cell's centre first, then steps[0] on.
					frame = -1;
					pos_curr = ij2pos(src_i, src_j);
					
					steps = Dijkstra(src_i, src_j, dst_i, dst_j);
					
					hasDst = true;
				}else {
					print ("Can not reach!");
				}
			}
			
		}
		
		if (hasDst == false) {
			return;
		}
		
		Vector3 v = pos_curr - this.transform.position;
		// v is a world offset, so the step is taken in world space, however the root is turned.
		this.transform.Translate(v.normalized * speed * Time.deltaTime, Space.World);
		// Only horizontal distance counts, since waypoints sit at y = 2; within thr of 1 unit, the
		// next waypoint is taken.
		if (v.x * v.x + v.z * v.z < thr * thr) {
			
			frame ++;
			
			// if reach the end
			if (frame >= steps.Count) {
				hasDst = false;
				
				return;
			}
			
			int step = steps[frame];

			pos_curr = ij2pos(step2i(step), step2j(step));
		}
		
	}
	
	
	// convert i, j to world position
	private Vector3 ij2pos(int i, int j){
		// Centre of cell (i, j) at y = 2; with corner x of -100 and gridlen 1, i = 0 gives x =
		// -99.5.
		Vector3 V = new Vector3 (x_corner + i * gridlen + gridlen / 2, 2, z_corner + j * gridlen + gridlen / 2);
		return V;
	}
	
	// convert position to i, used for grid index
	private int pos2i(Vector3 v){
		// The int cast truncates toward zero, so x = -100.5 with corner -100 and gridlen 1 gives
		// -0.5, cast to row 0.
		return (int)((v.x - x_corner) / gridlen);
	}
	
	// convert position to j, used for grid index
	private int pos2j(Vector3 v){
		return (int)((v.z - z_corner) / gridlen);
	}
	
	// convert i, j to index in sPQ
	private int ij2step(int i, int j){
		// Row-major: with width 200, (3, 5) is 605, and 605 / 200 = 3, 605 % 200 = 5.
		return i * width + j;
	}
	
	// convert index in sPQ to i
	private int step2i(int step){
		return step / width;
	}
	
	// convert index in sPQ to j
	private int step2j(int step){
		return step % width;
	}
}
