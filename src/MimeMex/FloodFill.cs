/*
 * Performs a scanline flood fill on a [y][x] grid of booleans. Every false cell reachable from the
 * start cell through its four side neighbours is set to true, and true cells block the fill.
 */
using UnityEngine;

namespace MimeMex{
public class FloodFill : MonoBehaviour {
    public static void Fill(bool[][] array, int x, int y) {
        // Nothing happens if the start cell is already true. The length of row 0 is used as the
        // width for all rows.
        if (!array[y][x]) {
            _Fill(array, x, y, array[0].Length, array.Length);
        }
    }

    static void _Fill(bool[][] array, int x, int y, int width, int height) {
        // Climbs up and left until blocked, so the rows are then filled downward from the region's
        // top-left.
        while (true) {
            int ox = x, oy = y;
            while (y != 0 && !array[y - 1][x]) y--;
            while (x != 0 && !array[y][x - 1]) x--;
            if (x == ox && y == oy) break;
        }
        FillCore(array, x, y, width, height);
    }

    static void FillCore(bool[][] array, int x, int y, int width, int height) {
        int lastRowLength = 0;
        do {
            int rowLength = 0, sx = x;
            if (lastRowLength != 0 && array[y][x]) {
                do {
                    if (--lastRowLength == 0) return;
                } while (array[y][++x]);
                sx = x;
            } else {
                for (; x != 0 && !array[y][x - 1]; rowLength++, lastRowLength++) {
                    array[y][--x] = true;

                    if (y != 0 && !array[y - 1][x]){
                        _Fill(array, x, y - 1, width, height);
                    }
                }
            }

            for (; sx < width && !array[y][sx]; rowLength++, sx++) {
                array[y][sx] = true;
            }

            // A row shorter than the last span starts new fills under the rest of that span. A
            // longer row fills the open cells above its extra part.
            if (rowLength < lastRowLength) {
                for (int end = x + lastRowLength; ++sx < end;) {
                    if (!array[y][sx]) FillCore(array, sx, y, width, height);
                }
            } else if (rowLength > lastRowLength && y != 0) {
                for (int ux = x + lastRowLength; ++ux < sx;) {
                    if (!array[y - 1][ux]) _Fill(array, ux, y - 1, width, height);
                }
            }
            lastRowLength = rowLength;
        } while (lastRowLength != 0 && ++y < height);
    }
}
}
