using UnityEngine;

public class GOCopyReferencePositionByAxis : MonoBehaviour
{
	/// The object from where the position will be set
	public Transform reference;                                     

	private Vector3 origPosition;

	/// Amount of percentage of the X value of the reference which should be copied, lower means lesser proximity to the real value
	[Range(0f, 1f)]
	public float percToCopyOnX = 0f;

	/// Amount of percentage of the Y value of the reference which should be copied, lower means lesser proximity to the real value
	[Range(0f, 1f)]
	public float percToCopyOnY = 0f;

	/// Amount of percentage of the Z value of the reference which should be copied, lower means lesser proximity to the real value
	[Range(0f, 1f)]
	public float percToCopyOnZ = 0f;

	/// If should work with the world space coordinates (false) or local space (true)
	public bool useLocalSpace = true;

	/// If should apply on every Update
	public bool autoUpdate = true;

	void Start ()
	{

		// Disabling stops Update only; Start still goes on to capture origPosition below.
		if (reference == null) {
			Debug.LogError ("Improperly setup GOCopyReferencePositionByAxis, disabling self");
			this.enabled = false;
		}

		if (!useLocalSpace) {
			// origPosition stays in the space chosen here, so useLocalSpace must not change after
			// Start.
			origPosition = transform.position;
		} else {
			origPosition = transform.localPosition;
		}
	}
	/// On every Update, calls Reposition()
	void Update ()
	{
		if (autoUpdate) {
			Reposition ();
		}
	}

	/// Applies the changes
	public void Reposition ()
	{
		if (!useLocalSpace) {
			// Interpolates per axis between the start and the reference: start x 0, reference x 10
			// and perc 0.3 give x 3. A perc of 0 keeps the start, and 1 matches the reference.
			float newX = origPosition.x + ((reference.position.x - origPosition.x) * percToCopyOnX);
			float newY = origPosition.y + ((reference.position.y - origPosition.y) * percToCopyOnY);
			float newZ = origPosition.z + ((reference.position.z - origPosition.z) * percToCopyOnZ);
			transform.position = new Vector3 (newX, newY, newZ);

		} else {
			// Converts the reference into parent space to compare with localPosition, so local
			// mode requires a parent.
			float newX = origPosition.x + ((transform.parent.InverseTransformPoint (reference.position).x - origPosition.x) * percToCopyOnX);
			float newY = origPosition.y + ((transform.parent.InverseTransformPoint (reference.position).y - origPosition.y) * percToCopyOnY);
			float newZ = origPosition.z + ((transform.parent.InverseTransformPoint (reference.position).z - origPosition.z) * percToCopyOnZ);
			transform.localPosition = new Vector3 (newX, newY, newZ);
		}
	}
}
