/*
 * Declares an empty component that can be attached to a scene object.
 */
using UnityEngine;

public class AdsDianruWallBridge : MonoBehaviour {

}
