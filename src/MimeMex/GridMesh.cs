/*
 * Builds one mesh of row-by-column quads, giving each cell four vertices of its own so it can take
 * its own color and its own third of the texture. CreateGridMesh must run after Awake has read the
 * cell size and before any other call, because it allocates the vertex, UV and color arrays that
 * every other method indexes. ChangeGridColor sets a cell's UV third at once, then either fades
 * its vertex colors through coroutines or writes them directly. The coroutines only edit the
 * colors array, and LateUpdate copies that array to the mesh each frame. Helper methods convert
 * between positions and row/column indexes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MimeMex{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class GridMesh : MonoBehaviour 
	{
		private int RowCount;
		private int ColumnCount;
		private float GridSize;
		public Color32 DefaultColor;

		private MeshFilter meshFilter;
		private Mesh mesh;
		private Vector3[] vertices;
		private int[] triangles;
		private Vector2[] uvs;
		private Color32[] colors;
		/// <summary>
		/// Per vertex, true while a coloring coroutine is running its fade on that vertex.
		/// </summary>
		private bool[] colors_dirty;
		/// <summary>
		/// Per-vertex counter raised by immediate color changes; each fade compares it with the
		/// value it captured at the start.
		/// </summary>
		private int[] colors_version;
		private bool isDirty;

		public float Width { 
			get { 
				return ColumnCount * GridSize;
			}
		}
		
		public float Height { 
			get { 
				return RowCount * GridSize;
			}
		}

		void Awake()
		{
			// Cell edge length in world units; Width, Height and every index conversion scale by
			// it.
			GridSize = Values.instance.GridSize;
			meshFilter = GetComponent<MeshFilter>();
		}

		void LateUpdate()
		{
			// Copying the array every frame is what makes coroutine edits visible without extra
			// mesh calls.
			mesh.colors32 = colors;
			isDirty = false;
		}


		/* Initial Create Function */
		public void CreateGridMesh(Vector3 position, int rowCount, int columnCount,int type)
		{
			RowCount = rowCount;
			ColumnCount = columnCount;
			transform.position = position;
			Vector3 startPosition = Vector3.zero;

			// Each cell has 4 vertices and 2 triangles (6 indices), so a 3×2 grid needs 24
			// vertices and 36 indices.
			int count = RowCount*ColumnCount;
			int arrayVLength = count * 4;
			int arrayTLength = count * 2 * 3;
			Vector3 verticalGridSize = transform.up * GridSize;
			Vector3 horizontalGridSize = transform.right * GridSize;

			mesh = new Mesh();
			vertices = new Vector3[arrayVLength];
			triangles = new int[arrayTLength];
			uvs = new Vector2[arrayVLength];
			colors = new Color32[arrayVLength];
		
			colors_dirty = new bool[arrayVLength];
			colors_version = new int[arrayVLength];

			for (int i = 0; i< colors_dirty.Length; i++) {
				colors_dirty[i] = false;
			}

			//Quad Array (v,t,u,c) Generate.
			for (int i = 0; i < RowCount; i++) {
				for (int j = 0; j < ColumnCount; j++) {
					// Cells are row-major: row 1, column 2 in a 4-column grid is id 6, vertices
					// 24–27 and indices 36–41.
					int id = i * ColumnCount + j;
                    int idv = id * 4;
                    int idt = id * 6;
					// Per quad the vertex order is top-left, top-right, bottom-left, bottom-right,
					// with row 0 at the bottom along transform.up.
					vertices [idv] = startPosition + (i + 1) * verticalGridSize + j * horizontalGridSize;
                    vertices [idv + 1] = startPosition + (i + 1) * verticalGridSize + (j + 1) * horizontalGridSize;
                    vertices [idv + 2] = startPosition + i * verticalGridSize + j * horizontalGridSize;
                    vertices [idv + 3] = startPosition + i * verticalGridSize + (j + 1) * horizontalGridSize;

                    // Triangles (0,1,3) and (0,3,2) split the quad along its top-left to
                    // bottom-right diagonal with the same winding.
                    triangles[idt] = idv;
                    triangles[idt + 1] = idv + 1;
                    triangles[idt + 2] = idv + 3;
                    triangles[idt + 3] = idv;
					triangles[idt + 4] = idv + 3;
					triangles[idt + 5] = idv + 2;

					// type picks the left, middle or right third of the texture; any other value
					// leaves the cell's UVs at zero.
					if(type==0){
						uvs [idv] = new Vector2 (0.0f, 1.0f);
						uvs [idv + 1] = new Vector2 (0.33f, 1.0f);
						uvs [idv + 2] = new Vector2 (0.0f, 0.0f);
						uvs [idv + 3] = new Vector2 (0.33f, 0.0f);
					}else if(type == 1){
						uvs [idv] = new Vector2 (0.33f, 1.0f);
						uvs [idv + 1] = new Vector2 (0.66f, 1.0f);
						uvs [idv + 2] = new Vector2 (0.33f, 0.0f);
						uvs [idv + 3] = new Vector2 (0.66f, 0.0f);
					}else if(type == 2){
						uvs [idv] = new Vector2 (0.66f, 1.0f);
						uvs [idv + 1] = new Vector2 (1.0f, 1.0f);
						uvs [idv + 2] = new Vector2 (0.66f, 0.0f);
						uvs [idv + 3] = new Vector2 (1.0f, 0.0f);
					}

                    colors [idv] = DefaultColor;
                    colors [idv + 1] = DefaultColor;
                    colors [idv + 2] = DefaultColor;
                    colors [idv + 3] = DefaultColor;
                }
            }

			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uvs;
			mesh.colors32 = colors;
			// Marked dynamic because the colors are rewritten every frame.
			mesh.MarkDynamic();
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
            meshFilter.mesh = mesh;
        }

		/* Change Color Function*/
		public void ChangeGridColor(int rowIndex, int columnIndex, Color color,  int type, float timestamp)
		{
			ChangeGridColor(rowIndex, columnIndex, (Color32)color, type, timestamp);
		}
		
		public void ChangeGridColor(int rowIndex, int columnIndex, Color32 color, int type, float timestamp){
			int id = rowIndex * ColumnCount + columnIndex;
			int idv = id * 4;
			
			// type 3 uses the same left third as type 0 but takes the direct-write branch below.
			if (type == 0) {
				uvs[idv] = new Vector2 (0.0f, 1.0f);
				uvs[idv+1] = new Vector2 (0.33f, 1.0f);
				uvs[idv + 2] = new Vector2 (0.0f, 0.0f);
				uvs[idv + 3] = new Vector2 (0.33f, 0.0f);
			}else if (type == 1) {
				uvs[idv] = new Vector2 (0.33f, 1.0f);
				uvs[idv + 1] = new Vector2 (0.66f, 1.0f);
				uvs[idv + 2] = new Vector2 (0.33f, 0.0f);
				uvs[idv + 3] = new Vector2 (0.66f, 0.0f);
			}else if (type == 2) {
				uvs[idv] = new Vector2 (0.66f, 1.0f);
				uvs[idv + 1] = new Vector2 (1.0f, 1.0f);
				uvs[idv + 2] = new Vector2 (0.66f, 0.0f);
				uvs[idv + 3] = new Vector2 (1.0f, 0.0f);
			}else if(type == 3){
				uvs[idv] = new Vector2 (0.0f, 1.0f);
				uvs[idv+1] = new Vector2 (0.33f, 1.0f);
				uvs[idv + 2] = new Vector2 (0.0f, 0.0f);
				uvs[idv + 3] = new Vector2 (0.33f, 0.0f);
			}
			mesh.uv = uvs;

			// If more than 0.4 s have passed since timestamp, both durations become -1, so the
			// fade loop exits at once and the coroutine writes only the final color.
			float elapsedTime = Time.realtimeSinceStartup - timestamp;
			// type 0 fades over 0.2–0.4 s and type 1 over 0.1–0.2 s.
			float time = Random.Range(0.2f,0.4f);
			float immediateTime = Random.Range(0.1f,0.2f);
			if(elapsedTime > 0.4f){
				time = -1f;
				immediateTime = -1f;
			}

			if(type == 0){
				StartCoroutine(coloring(idv, color,time));
				StartCoroutine(coloring(idv+1, color,time));
				StartCoroutine(coloring(idv+2, color, time));
				StartCoroutine(coloring(idv+3, color, time));
			}else if(type == 1){
				StartCoroutine(coloring(idv, color,immediateTime));
				StartCoroutine(coloring(idv+1, color,immediateTime));
				StartCoroutine(coloring(idv+2, color, immediateTime));
				StartCoroutine(coloring(idv+3, color, immediateTime));
			}else{
				// An immediate change outdates the fades already started on this cell.
				for (int v = idv; v < idv + 4; v++)
					colors_version[v]++;
				colors[idv] = color;
				colors[idv+1] = color;
				colors[idv + 2] = color;
				colors[idv + 3] = color;
			}
		}


		IEnumerator coloring(int i, Color32 color, float time)
		{
			// colors_dirty serialises fades per vertex: a later change waits until the current
			// fade on that vertex has finished. A fade outdated by an immediate change writes
			// nothing.
			int version = colors_version[i];
			while (colors_dirty[i])
			{
				yield return new WaitForEndOfFrame();
			}
			colors_dirty[i] = true;
			// A negative start adds a random delay of up to 0.5 s, because Lerp clamps t to 0 and
			// the vertex keeps its start color; with -0.3 and time 0.3, it holds for 0.3 s, then
			// fades for 0.3 s.
			float elapsedTime = Random.Range(-0.5f,0.0f);
			// The start color is read after the wait, so a queued fade begins from the color the
			// previous fade left.
			Color32 startingcolor = colors[i];
			while ( elapsedTime < time && colors_version[i] == version )
			{
				colors[i] = Color32.Lerp(startingcolor, color, ( elapsedTime / time ));
				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}

			// The loop stops before t reaches 1, so this write sets the exact target.
			yield return new WaitForFixedUpdate ();
			if (colors_version[i] == version)
				colors[i] = color;
			// Releasing the flag lets the next queued fade on this vertex start.
			colors_dirty[i] = false;
			yield return 0;
		}
		
		/* Helper Functions */
		public Color GetGridColor(int rowIndex, int columnIndex)
		{
			int id = rowIndex * ColumnCount + columnIndex;
			int idv = id * 4;
			// This reads only the cell's top-left vertex, which may be mid-fade.
			return colors [idv];
		}

		/// <summary>
		/// Offsets from the grid origin along world x and y are divided by GridSize; with size 0.5
		/// an x offset of 1.3 gives column 2, and points outside are clamped to the edge cell and
		/// make the method return false.
		/// </summary>
		public bool GetGridIndexes(Vector3 position, out int rowIndex, out int columnIndex)
		{
			float xDiff = position.x - transform.position.x;
            float yDiff = position.y - transform.position.y;

            bool retValue = true;
            

            if(xDiff < 0)
            {
                columnIndex = 0;
                retValue = false;
            }else if(xDiff >= Width)
            {
                columnIndex = ColumnCount - 1;
                retValue = false;
            }else
            {
                columnIndex = Mathf.FloorToInt(xDiff / GridSize);
            }

            if (yDiff < 0)
            {
                rowIndex = 0;
                retValue = false;
            }else if(yDiff >= Height)
            {
                rowIndex = RowCount - 1;
                retValue = false;
            }else
            {
                rowIndex = Mathf.FloorToInt(yDiff / GridSize);
            }

            return retValue;
		}

		public Vector3 GetGridPosition(int rowIndex, int columnIndex)
		{
			// Gives the cell centre as an offset that does not include transform.position; row 2,
			// column 1 with size 1 gives (1.5, 2.5, 0).
			return rowIndex * Vector3.up * GridSize + columnIndex * Vector3.right * GridSize + new Vector3(1,1,0) * GridSize / 2f;
		}
		
		void OnDrawGizmos()
		{
			Gizmos.color = Color.cyan;
			// The box outlines the grid area, and the line runs one unit from the origin opposite
			// transform.forward.
			Gizmos.DrawWireCube(transform.position + new Vector3(Width / 2f, Height / 2f, 0 ), new Vector3 ( ColumnCount * GridSize, RowCount * GridSize, .0001f ));
			Gizmos.DrawLine (transform.position, transform.position - transform.forward);
		}
	}
}
