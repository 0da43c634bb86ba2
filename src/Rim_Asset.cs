/*
 * Exposes a set of mesh renderers assigned in the inspector.
 */
using UnityEngine;

public class Rim_Asset : MonoBehaviour 
{
	public MeshRenderer[] meshes;
}
