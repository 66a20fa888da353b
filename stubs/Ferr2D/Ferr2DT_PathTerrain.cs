// Stand-in for Ferr2D: the path terrain component.
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour
{
}
