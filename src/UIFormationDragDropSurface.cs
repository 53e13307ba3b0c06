/*
 * A drop slot on the formation layout. It holds its slot number and the card object now in it, or
 * null when empty, which the card renderer swaps and reports.
 */
using UnityEngine;

public class UIFormationDragDropSurface : MonoBehaviour
{
    public GameObject itemRenderer;
    public int position;
}
