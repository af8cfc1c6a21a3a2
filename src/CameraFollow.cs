using UnityEngine;

/// <summary>
/// Keeps the camera behind the runner, or between the two runners; a shake jolts it briefly.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public bool followSingle = true;
	public Transform LeftTarget;
	public Transform RightTarget;
	public Vector3 offset = new Vector3(0, 3, -6);
	public float shakeTime = 0.5f;

	float shakeEnd;

	public void ActiveShake()
	{
		shakeEnd = Time.time + shakeTime;
	}

	void LateUpdate()
	{
		if (LeftTarget == null)
		{
			return;
		}
		Vector3 target = followSingle || RightTarget == null ? LeftTarget.position : (LeftTarget.position + RightTarget.position) / 2;
		target.x = followSingle ? target.x : 0;
		float shake = Time.time < shakeEnd ? 0.1f * Mathf.Sin(Time.time * 60) : 0;
		transform.position = target + offset + new Vector3(shake, 0, 0);
	}
}
