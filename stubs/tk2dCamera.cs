// Stand-in for the 2D Toolkit camera component (tk2dCamera): it only keeps its zoom factor.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1;
}
