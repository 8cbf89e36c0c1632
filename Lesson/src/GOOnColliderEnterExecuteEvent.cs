using UnityEngine;
/// <summary>
/// Invokes Unity Events on different collision states on both 3D collisions and 3D triggers.
/// </summary>
public class GOOnColliderEnterExecuteEvent : MonoBehaviour
{
	/// Event to invoke when the collision occurs with the specified colliding GO
	public UnityEngine.Events.UnityEvent enterEvent;                

	/// Event to invoke when the object is colliding with the specified colliding GO
	public UnityEngine.Events.UnityEvent stayEvent;			

	/// Event to invoke when an object stops colliding with the specified colliding GO
	public UnityEngine.Events.UnityEvent leaveEvent;   

	/// The name of the game object who needs to collide with this one to set off the event
	public string collisionGORequiredName = string.Empty;

	/// If the setup should check for collisions
	public bool useCollision = true;

	/// If the setup should check for trigger events
	public bool useTrigger = true;				

	/// <summary>
	/// Unity sends collision callbacks only when at least one side has a Rigidbody. Collisions and
	/// triggers share the same three events, so with both flags on, either kind fires them.
	/// </summary>
	void OnCollisionEnter(Collision collisionInfo)
	{

		if (!useCollision)
			return;

		// An empty name accepts any object; otherwise the object name must match exactly, case
		// included.
		if (collisionGORequiredName == string.Empty || collisionGORequiredName == collisionInfo.gameObject.name)
		{
			enterEvent.Invoke();
		}
	}

	void OnCollisionStay(Collision collisionInfo)
	{

		if (!useCollision)
			return;

		if (collisionGORequiredName == string.Empty || collisionGORequiredName == collisionInfo.gameObject.name)
		{
			// Fires every physics step while contact lasts, not once.
			stayEvent.Invoke();
		}
	}

	void OnCollisionExit(Collision collisionInfo)
	{

		if (!useCollision)
			return;

		if (collisionGORequiredName == string.Empty || collisionGORequiredName == collisionInfo.gameObject.name)
		{
			leaveEvent.Invoke();
		}
	}

	/// <summary>
	/// Needs one collider marked as trigger; useCollision has no effect here.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{

		if (!useTrigger)
			return;

		if (collisionGORequiredName == string.Empty || collisionGORequiredName == other.gameObject.name)
		{
			enterEvent.Invoke();
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (!useTrigger)
			return;

		if (collisionGORequiredName == string.Empty || collisionGORequiredName == other.gameObject.name)
		{
			stayEvent.Invoke();
		}
	}

	void OnTriggerExit(Collider other)
	{

		if (!useTrigger)
			return;

		if (collisionGORequiredName == string.Empty || collisionGORequiredName == other.gameObject.name)
		{
			leaveEvent.Invoke();
		}
	}

}
