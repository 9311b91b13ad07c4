using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Easing functions, and tweens that move a transform to a target over a time along an easing, frame
/// by frame.
/// </summary>
public static class TorvaBexEasing
{
	public enum EaseType
	{
		Linear,
		EaseOutCubic,
	}

	public static float EaseInOutCubic(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return end * 0.5f * value * value * value + start;
		}
		value -= 2f;
		return end * 0.5f * (value * value * value + 2f) + start;
	}

	public static float EaseOutCubic(float start, float end, float value)
	{
		value -= 1f;
		end -= start;
		return end * (value * value * value + 1f) + start;
	}

	public static float EaseOutBack(float start, float end, float value)
	{
		// Overshoots the end by about 10% before settling on it.
		const float s = 1.70158f;
		end -= start;
		value -= 1f;
		return end * (value * value * ((s + 1f) * value + s) + 1f) + start;
	}

	public static void EasePositionTo(Transform transform, Vector3 target, float seconds, EaseType type, Action onDone)
	{
		Vector3 start = transform.position;
		Tween(transform, seconds, type, t => transform.position = Vector3.LerpUnclamped(start, target, t), onDone);
	}

	public static void EaseLocalRotationTo(Transform transform, Quaternion target, float seconds, EaseType type, Action onDone)
	{
		Quaternion start = transform.localRotation;
		Tween(transform, seconds, type, t => transform.localRotation = Quaternion.SlerpUnclamped(start, target, t), onDone);
	}

	static void Tween(Transform transform, float seconds, EaseType type, Action<float> apply, Action onDone)
	{
		// The tween runs on the moved object, so it stops with that object.
		Tweener tweener = transform.gameObject.AddComponent<Tweener>();
		tweener.StartCoroutine(tweener.Co_Tween(seconds, type, apply, onDone));
	}

	class Tweener : MonoBehaviour
	{
		public IEnumerator Co_Tween(float seconds, EaseType type, Action<float> apply, Action onDone)
		{
			for (float time = 0f; time < seconds; time += Time.deltaTime)
			{
				float t = time / seconds;
				apply(type == EaseType.EaseOutCubic ? EaseOutCubic(0f, 1f, t) : t);
				yield return null;
			}
			apply(1f);
			Destroy(this);
			if (onDone != null)
			{
				onDone();
			}
		}
	}
}
