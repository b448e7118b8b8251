using UnityEngine;

/// <summary>
/// Helpers for objects that animators move.
/// </summary>
public static class AnimMethods
{
	/// <summary>
	/// Takes the object out of the animator's hierarchy, keeping its place in the world, and
	/// rebinds the animator, so its clips no longer move the object.
	/// </summary>
	public static void RemoveObjectFromAnimator(GameObject obj, Animator animator)
	{
		obj.transform.SetParent(null, true);
		animator.Rebind();
	}
}
