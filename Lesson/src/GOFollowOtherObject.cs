using UnityEngine;

/// <summary>
/// Makes the current object copy the transform of another object.
/// </summary>
public class GOFollowOtherObject : MonoBehaviour
{
	/// A target to follow
	public Transform other;                                         
	/// If should also follow the rotation
	public bool followRotation = false;
	/// If should follow the position
	public bool followPosition = true;
	/// A value that should be added to the origin position
	public Vector3 positionDisplacement = Vector3.zero;

	[Space(20)]

	/// If should search for a tutor
	public bool findAndFollowTutor = false;                         


	void Start ()
	{

		if (findAndFollowTutor)
		{
			if (other != null)
			{
				Debug.Log("Target for GOFollowOtherObject will be overrided by tutor. Is the setup incorrect?");
			}

			// The tutor replaces any assigned target. If it yields null, Update does nothing.
			other = ZalreviaTutorHandler.GetTutorBodyTransform();
		}

	}

	/// Copies the transform of another object.
	void Update ()
	{
		if (other != null)
		{
			if (followPosition)
				transform.position = other.position + positionDisplacement;
			if (followRotation)
				transform.rotation = other.rotation;
		}
	}

	/// Forces the GOFollowOtherObject to be updated imediatly
	public void ForceUpdate ()
	{
		// Lets callers sync within the current frame instead of waiting for the next Update.
		Update ();
	}
}
