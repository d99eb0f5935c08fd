/*
 * Coroutines that slide a transform to a target over timeToMove seconds, one in local and one in
 * world space.
 */
using System.Collections;
using UnityEngine;

public static class WindowMover {

	public static IEnumerator MoveToPosition(Transform transform, Vector3 position, float timeToMove)
	{
		Vector3 currentPos = transform.localPosition;
		float t = 0f;
		while(t < 1)
		{
			// Lerp clamps t, so the last frame, where t passes 1, lands exactly on the target.
			t += Time.deltaTime / timeToMove;
			transform.localPosition = Vector3.Lerp(currentPos, position, t);
			yield return null;
		}
	}

	public static IEnumerator MoveToNonLocalPosition(Transform transform, Vector3 position, float timeToMove)
	{
		Vector3 currentPos = transform.position;
		float t = 0f;
		while(t < 1)
		{
			t += Time.deltaTime / timeToMove;
			transform.position = Vector3.Lerp(currentPos, position, t);
			yield return null;
		}
	}
}
