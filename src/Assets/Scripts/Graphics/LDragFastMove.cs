/*
 * A component that holds a single public integer, fastMoveIndex.
 */
using UnityEngine;

public class LDragFastMove : MonoBehaviour {
    public int fastMoveIndex;
}
