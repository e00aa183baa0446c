/*
 * Builds a line mesh that outlines each true cell of a 2D bool grid laid out on the XZ plane,
 * shown through the assigned MeshFilter. Init is the entry point. It returns early when its
 * arguments match the previous call. Otherwise it walks the grid row by row, works out each cell's
 * rectangle with optional edge padding, and has GenerateCell append border strips to shared vertex
 * and index lists. Those lists replace the contents of a single Mesh kept across calls, the
 * material is tinted, and OnDestroy releases both.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCGridDisplay : MonoBehaviour {
	/// <summary>
	/// Snapshot of Init's arguments, used to skip rebuilding when nothing changed; it holds the
	/// caller's array reference rather than a copy.
	/// </summary>
	struct CacheInfo {
		public bool[, ] grid;
		public Vector3 startPosition;
		public float width;
		public float height;

		public CacheInfo (bool[, ] grid, Vector3 startPosition, float width, float height) {
			this.grid = grid;
			this.startPosition = startPosition;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Floats are compared exactly and grids cell by cell. A null grid on either side never
		/// matches, so the default mCurCacheInfo forces the first Init to build. Passing the same
		/// array instance again always compares equal to itself.
		/// </summary>
		public bool Compare (CacheInfo other) {
			if (startPosition != other.startPosition)
				return false;

			if (width != other.width || height != other.height)
				return false;

			if (grid == null || other.grid == null)
				return false;

			if (grid.GetLength (0) != other.grid.GetLength (0) || grid.GetLength (1) != other.grid.GetLength (1))
				return false;

			for (int z = 0; z < grid.GetLength (1); z++) {
				for (int x = 0; x < grid.GetLength (0); x++) {
					if (grid[x, z] != other.grid[x, z])
						return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Added to the total width and height before they are divided among the cells.
	/// </summary>
	public Vector2 sizePadding;

	public Vector2 StartCellPadding = Vector2.zero;
	public Vector2 EndCellPadding = Vector2.zero;

	public Color color = Color.black;

	/// <summary>
	/// Init hands GenerateCell half of this. Each cell draws its border inside its own rectangle,
	/// so where two set cells touch, their strips meet to give the full thickness.
	/// </summary>
	public float lineThickness = 0.1f;

	/// <summary>
	/// Whether set cells in the first or last row get a border on their outer z edge.
	/// </summary>
	public bool topCapped = true;
	public bool bottomCapped;

	public MeshFilter meshFilter;

	private Mesh mMesh;

	/// <summary>
	/// Renderer.material gives this renderer its own material instance, which is why OnDestroy
	/// destroys it. This needs meshFilter to have a Renderer.
	/// </summary>
	public Material material {
		get {
			if (mMaterial == null) {
				Renderer flag = meshFilter.GetComponent<Renderer> ();
				mMaterial = flag.material;
			}

			return mMaterial;
		}
	}

	private Material mMaterial;

	private CacheInfo mCurCacheInfo;

	/// <summary>
	/// Up is the cell's low-z edge at startPos.z; Down is its high-z edge at startPos.z plus the
	/// cell height.
	/// </summary>
	[System.Flags]
	enum CellFlag {
		None = 0,
		Up = 1 << 0,
		Right = 1 << 1,
		Down = 1 << 2,
		Left = 1 << 3,
	}

	public void Init (bool[, ] grid, Vector3 startPosition, float width, float height) {
		var newCache = new CacheInfo (grid, startPosition, width, height);
		if (newCache.Compare (mCurCacheInfo))
			return;
		mCurCacheInfo = newCache;


		var verticies = new List<Vector3> ();
		var indicies = new List<int> ();

		// Dimension 1 is the row count along z and dimension 0 the column count along x, despite
		// the names.
		int width_cells = grid.GetLength (1);
		int height_cells = grid.GetLength (0);

		float halfLinethickness = lineThickness * 0.5f;

		// Example: width 10, height 6, zero padding, grid [5,3] gives cells 10/5 by 6/3, that is 2
		// by 2.
		Vector2 sizePerCell = new Vector2 (width, height) + sizePadding;
		sizePerCell = new Vector3 (sizePerCell.x / height_cells, sizePerCell.y / width_cells);

		Vector3 cellPos = startPosition;
		for (int z = 0; z < width_cells; z++) {
			var localCellSize = sizePerCell;
			if (z == 0) {
				cellPos.z -= StartCellPadding.y;
				localCellSize.y += StartCellPadding.y;
			}
			if (z == width_cells - 1) {
				localCellSize.y += EndCellPadding.y;
			}

			cellPos.x = startPosition.x;
			for (int x = 0; x < height_cells; x++) {
				// The x padding widens only the row's first and last cells, set or not; the first
				// cell also moves back by the start padding.
				var cellSize = localCellSize;
				if (x == 0) {
					cellPos.x -= StartCellPadding.x;
					cellSize.x += StartCellPadding.x;
				}
				if (x == height_cells - 1) {
					cellSize.x += EndCellPadding.x;
				}

				if (grid[x, z]) {
					var flags = CellFlag.None;

					// Left and Right are always set, so only the first and last rows can drop an
					// edge, depending on the cap flags.
					if (topCapped || z > 0) flags |= CellFlag.Up;
					if (bottomCapped || z < width_cells - 1) flags |= CellFlag.Down;

					flags |= CellFlag.Left;
					flags |= CellFlag.Right;

					GenerateCell (flags, cellPos, cellSize, halfLinethickness, verticies, indicies);
				}

				cellPos.x += cellSize.x;
			}

			cellPos.z += localCellSize.y;
		}

		// Clear empties the reused mesh first, so the old triangles never refer to vertices beyond
		// the new vertex array.
		if (mMesh == null) {
			mMesh = new Mesh ();
			meshFilter.mesh = mMesh;
		} else {
			mMesh.Clear ();
		}

		mMesh.vertices = verticies.ToArray ();
		mMesh.triangles = indicies.ToArray ();

		mMesh.RecalculateNormals ();

		material.color = color;
	}

	/// <summary>
	/// Appends one quad per flagged edge, each split into two triangles, and lets neighbouring
	/// strips share corner vertices. With all four flags it adds 8 vertices and 24 indices.
	/// </summary>
	void GenerateCell (CellFlag flags, Vector3 startPos, Vector2 cellSize, float thickness, List<Vector3> verticesOut, List<int> indicesOut) {
		Vector3 p1 = startPos;
		Vector3 p2 = startPos;
		Vector3 p3 = startPos;
		Vector3 p4 = startPos;

		// These predict the indices the Up strip will get: k1 and k2 are its outer corners, k3 is
		// its inner far corner (p4 is added before p3), and k4 is its inner near corner.
		int k1 = verticesOut.Count;
		int k2 = verticesOut.Count + 1;
		int k3 = verticesOut.Count + 2;
		int k4 = verticesOut.Count + 3;

		int lk1 = k1;
		int lk2 = k2;
		int lk3 = k3;
		int lk4 = k4;

		if ((flags & CellFlag.Up) != 0) {
			p1 = startPos;
			p2 = new Vector3 (startPos.x + cellSize.x, startPos.y, startPos.z);

			verticesOut.Add (p1);
			verticesOut.Add (p2);

			p3 = p1;
			p3.z += thickness;
			if ((flags & CellFlag.Left) != 0) p3.x += thickness;

			p4 = p2;
			p4.z += thickness;
			if ((flags & CellFlag.Right) != 0) p4.x -= thickness;

			verticesOut.Add (p4);
			verticesOut.Add (p3);

			indicesOut.Add (k3);
			indicesOut.Add (k2);
			indicesOut.Add (k1);
			indicesOut.Add (k1);
			indicesOut.Add (k4);
			indicesOut.Add (k3);
		}

		// With Up present, this strip starts from the Up strip's inner and outer far corners. Its
		// far end sits thickness short of the cell end when Down is set.
		if ((flags & CellFlag.Right) != 0) {
			if ((flags & CellFlag.Up) != 0) {
				lk1 = k3;
			} else {
				p1 = new Vector3 (startPos.x + cellSize.x - thickness, startPos.y, startPos.z);
				p2 = new Vector3 (startPos.x + cellSize.x, startPos.y, startPos.z);

				verticesOut.Add (p1);
				lk1 = verticesOut.Count - 1;
				verticesOut.Add (p2);
				lk2 = verticesOut.Count - 1;
			}

			p3 = new Vector3 (startPos.x + cellSize.x - thickness, startPos.y, startPos.z + cellSize.y);
			if ((flags & CellFlag.Down) != 0) p3.z -= thickness;

			p4 = p2;
			p4.z += cellSize.y;

			verticesOut.Add (p3);
			lk4 = verticesOut.Count - 1;
			verticesOut.Add (p4);
			lk3 = verticesOut.Count - 1;

			indicesOut.Add (lk3);
			indicesOut.Add (lk2);
			indicesOut.Add (lk1);
			indicesOut.Add (lk1);
			indicesOut.Add (lk4);
			indicesOut.Add (lk3);
		}

		// With Right present, this strip reuses the Right strip's inner and outer end vertices.
		if ((flags & CellFlag.Down) != 0) {
			if ((flags & CellFlag.Right) != 0) {
				lk2 = lk4;
			} else {
				p2 = new Vector3 (startPos.x + cellSize.x, startPos.y, startPos.z + cellSize.y - thickness);
				p4 = new Vector3 (startPos.x + cellSize.x, startPos.y, startPos.z + cellSize.y);

				verticesOut.Add (p2);
				lk2 = verticesOut.Count - 1;
				verticesOut.Add (p4);
				lk3 = verticesOut.Count - 1;
			}

			p1 = startPos;
			p1.z += cellSize.y - thickness;

			if ((flags & CellFlag.Left) != 0) p1.x += thickness;

			p3 = startPos;
			p3.z += cellSize.y;

			verticesOut.Add (p1);
			lk1 = verticesOut.Count - 1;
			verticesOut.Add (p3);
			lk4 = verticesOut.Count - 1;

			indicesOut.Add (lk3);
			indicesOut.Add (lk2);
			indicesOut.Add (lk1);
			indicesOut.Add (lk1);
			indicesOut.Add (lk4);
			indicesOut.Add (lk3);
		}

		// The Left strip reuses the Down strip's near-side vertices and the Up strip's k1 and k4
		// when those strips exist. With all flags set it adds no vertices.
		if ((flags & CellFlag.Left) != 0) {
			if ((flags & CellFlag.Down) != 0) {
				lk3 = lk1;
			} else {
				p3 = startPos;
				p3.z += cellSize.y;

				p4 = p3;
				p4.x += thickness;

				verticesOut.Add (p3);
				lk4 = verticesOut.Count - 1;
				verticesOut.Add (p4);
				lk3 = verticesOut.Count - 1;
			}


			if ((flags & CellFlag.Up) != 0) {
				lk1 = k1;
				lk2 = k4;
			} else {
				p1 = startPos;
				p2 = startPos;
				p2.x += thickness;

				verticesOut.Add (p1);
				lk1 = verticesOut.Count - 1;
				verticesOut.Add (p2);
				lk2 = verticesOut.Count - 1;
			}

			indicesOut.Add (lk3);
			indicesOut.Add (lk2);
			indicesOut.Add (lk1);
			indicesOut.Add (lk1);
			indicesOut.Add (lk4);
			indicesOut.Add (lk3);
		}
	}

	/// <summary>
	/// Only the mesh and material instance created by this component are destroyed here.
	/// </summary>
	void OnDestroy () {
		if (mMesh != null)
			Destroy (mMesh);
		if (mMaterial != null)
			Destroy (mMaterial);
	}
}
