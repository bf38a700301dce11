/*
 * Splits a square grid of AreaSize by AreaSize cells into four equal quadrant meshes and routes
 * whole-grid cell indices to the quadrant mesh that owns them. Start sizes and places the four
 * meshes from the shared Values singleton; until it runs, singleMeshSize and meshEdgeLenght are
 * zero, so the routing in the other methods is only meaningful afterwards. Row indices run along
 * world y and column indices along world x. The row picks bottom or top and the column picks left
 * or right, and the indices are then shifted into that mesh's local range.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class GridMeshManager : MonoBehaviour {

    /// <summary>
    /// Needs at least four meshes, in the same order as quadrantOffsets: 0 bottom-left, 1
    /// bottom-right, 2 top-left, 3 top-right.
    /// </summary>
    public MimeMex.GridMesh[] meshes;

    public static GridMeshManager instance = null;

    private float meshEdgeLenght;
    private int singleMeshSize;

    private Vector2[] quadrantOffsets = {
        new Vector2(0,0),
        new Vector2(1,0),
        new Vector2(0,1),
        new Vector2(1,1)
    };

    void Awake () 
    {
        if (instance != null) {
            // A second instance destroys the existing one and takes its place.
            Destroy (instance);
            instance = this;
        } else {
            instance = this;
        }
    }

    void Start()
    {
        // Integer halving: an AreaSize of 100 gives 50-cell quadrants, and with a GridSize of 0.5
        // each quadrant spans 25 world units.
        singleMeshSize = MimeMex.Values.instance.AreaSize / 2;
        meshEdgeLenght = singleMeshSize * MimeMex.Values.instance.GridSize;

        for (int i = 0; i < quadrantOffsets.Length; i++) 
        {
            // Each quadrant's origin is its offset times the edge length, so with the numbers
            // above meshes[3] starts at (25, 25, 0).
            meshes[i].CreateGridMesh(new Vector3(meshEdgeLenght * quadrantOffsets[i].x, meshEdgeLenght * quadrantOffsets[i].y, 0), singleMeshSize, singleMeshSize, 0);
        }
    }

    public void ChangeGridColor(int rowIndex, int columnIndex, Color color, int type, float timestamp)
    {
        ChangeGridColor(rowIndex, columnIndex, (Color32)color, type, timestamp);
    }

    /// <summary>
    /// With 50-cell quadrants, cell (row 60, column 10) goes to meshes[2] as (10, 10) and cell (60,
    /// 70) to meshes[3] as (10, 20). Negative indices fall into the empty branches and nothing
    /// changes.
    /// </summary>
    public void ChangeGridColor(int rowIndex, int columnIndex, Color32 color, int type, float timestamp)
    {
        if(rowIndex >= singleMeshSize) 
        {
            if(columnIndex >= singleMeshSize)
            {
                meshes[3].ChangeGridColor(rowIndex-singleMeshSize, columnIndex-singleMeshSize, color, type, timestamp);
            } else if (columnIndex < singleMeshSize && columnIndex >= 0) {
                meshes[2].ChangeGridColor(rowIndex-singleMeshSize, columnIndex, color, type, timestamp);
            } else
            {
                //Out of bounds
            }
        } else if (rowIndex < singleMeshSize && rowIndex >= 0) 
        {
            if(columnIndex >= singleMeshSize)
            {
                meshes[1].ChangeGridColor(rowIndex, columnIndex-singleMeshSize, color, type, timestamp);
            } else if (columnIndex < singleMeshSize && columnIndex >= 0) {
                meshes[0].ChangeGridColor(rowIndex, columnIndex, color, type, timestamp);
            } else
            {
                //Out of bounds
            }
        } else
        {
            //Out of bounds
        }
    }

    /// <summary>
    /// Same quadrant routing as ChangeGridColor, but a negative index yields black instead of doing
    /// nothing.
    /// </summary>
    public UnityEngine.Color GetGridColor(int rowIndex, int columnIndex)
    {
        if(rowIndex >= singleMeshSize) 
        {
            if(columnIndex >= singleMeshSize)
            {
                return meshes[3].GetGridColor(rowIndex-singleMeshSize, columnIndex-singleMeshSize);
            } else if (columnIndex < singleMeshSize && columnIndex >= 0) {
                return meshes[2].GetGridColor(rowIndex-singleMeshSize, columnIndex);
            } else
            {
                //Out of bounds
                return UnityEngine.Color.black;
            }
        } else if (rowIndex < singleMeshSize && rowIndex >= 0) 
        {
            if(columnIndex >= singleMeshSize)
            {
                return meshes[1].GetGridColor(rowIndex, columnIndex-singleMeshSize);
            } else if (columnIndex < singleMeshSize && columnIndex >= 0) {
                return meshes[0].GetGridColor(rowIndex, columnIndex);
            } else
            {
                //Out of bounds
                return UnityEngine.Color.black;
            }
        } else
        {
            //Out of bounds
            return UnityEngine.Color.black;
        }
    }

    /// <summary>
    /// Computed from the indices alone, without the quadrant meshes, and gives the cell's centre:
    /// GridSize 0.5, row 2, column 3 gives (1.75, 1.25, 0).
    /// </summary>
    public UnityEngine.Vector3 GetGridPosition(int rowIndex, int columnIndex)
    {
        float gridSize = MimeMex.Values.instance.GridSize;
        return rowIndex*Vector3.up*gridSize + columnIndex*Vector3.right*gridSize + new Vector3(1,1,0)*gridSize/2f;
    }

    /// <summary>
    /// Picks the quadrant by comparing world x and y with meshEdgeLenght and passes the unchanged
    /// world position to that mesh. It then adds singleMeshSize to the row for the top quadrants
    /// and to the column for the right ones, and every path returns true.
    /// </summary>
    public bool GetGridIndexes(Vector3 position, out int rowIndex, out int columnIndex)
    {
        rowIndex = 0;
        columnIndex = 0;
        if(position.y >= meshEdgeLenght) 
        {
            if(position.x >= meshEdgeLenght)
            {
                //right-top
                meshes[3].GetGridIndexes(position, out rowIndex, out columnIndex);
                rowIndex += singleMeshSize;
                columnIndex += singleMeshSize;
            } else if (position.x < meshEdgeLenght) {
                //left-top
                meshes[2].GetGridIndexes(position, out rowIndex, out columnIndex);
                rowIndex += singleMeshSize;
            }
        } else if (position.y < meshEdgeLenght) 
        {
            if(position.x >= meshEdgeLenght)
            {
                //right-bottom
                meshes[1].GetGridIndexes(position, out rowIndex, out columnIndex);
                columnIndex += singleMeshSize;
            } else if (position.x < meshEdgeLenght) {
                //left-bottom
                meshes[0].GetGridIndexes(position, out rowIndex, out columnIndex);
            }
        }

        return true;
    }
}
