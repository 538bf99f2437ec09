/*
 * A serializable pair of integer x and y values that the constructor sets together.
 */
using UnityEngine;

namespace CenterControl {
[System.Serializable]
public struct SquareSize
{
    public int x;
    public int y;

    public SquareSize(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
}
