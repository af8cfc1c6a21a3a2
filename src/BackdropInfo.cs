using UnityEngine;

/// <summary>
/// A backdrop piece; pieces are laid end to end, each size long.
/// </summary>
public class BackdropInfo : MonoBehaviour
{
	public float size = 20;
}
