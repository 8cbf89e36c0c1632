/*
 * Drives a dial that rotates, scales and raises the object under objectHolder. Each frame, Update
 * turns the dial by the angle the rotation key sweeps around the dial centre. It maps the scale
 * key's distance onto a ring scale of 3 to 5, and from that onto minScale..maxScale. It then maps
 * the drag key's local x onto a height between minObjectY and maxObjectY. Hovered enables only the
 * key collider whose ring the pointer is over, and SetupDialPositions eases all three values
 * toward targets. Optional controller and d-pad listeners change the same transforms directly.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using System;



public class DialInputHandler : MonoBehaviour {



	public Transform rotationKey;

	public Transform dial;

	public Transform scaleKey;

	public Transform scaleIndicationRing;

	public Transform objectHolder;

	public GameObject decreaseScaleHint;

	public GameObject increaseScaleHint;

	public Transform dragKey;

	public float minObjectY;

	public float rotationSpeedMultiply = 2.5f;

	public float minScale = 0.5f;

	public float maxScale = 2f;

	public float maxObjectY = 1f;

	/// <summary>
	/// A key closer than this to the dial centre is ignored; the check multiplies it by
	/// lossyScale.x so it follows the dial's world size.
	/// </summary>
	private float minDist = 0.25f;

	/// <summary>
	/// The first PositionHolderAccordingToDrag call places the drag key from the object's height;
	/// every later call reads the key and moves the object.
	/// </summary>
	private bool initiatedDragKeyPos;

	private float tweenTime = 2f;



	private bool startedRotation;

	private Transform startRotation;

	private Transform currRotation;

	public bool allowControllerControl = true;



	/// <summary>
	/// SetupDialPositions stores the targets here because the coroutine is started by name and
	/// takes no arguments.
	/// </summary>
	private float tweenAngle;

	private float tweenSizePerc;

	private float tweenHeightPerc;



	// Use this for initialization

	void Start () {



		InputManager.RegisterHoverInputListener (gameObject.GetComponent<Collider>(), null, Hovered, null);



		// Both keepers are parented to the dial's parent, so they share its space but do not spin
		// with the dial.
		GameObject newRotation = new GameObject ("StartRotationKeeper");

		startRotation = newRotation.transform;

		startRotation.parent = dial.parent;

		startRotation.position = dial.position;

		startRotation.localRotation = dial.localRotation;



		newRotation = new GameObject ("CurrentRotationKeeper");

		currRotation = newRotation.transform;

		currRotation.parent = dial.parent;

		currRotation.position = dial.position;

		currRotation.localRotation = dial.localRotation;



		if (minScale.Equals(maxScale)) {

			scaleIndicationRing.gameObject.SetActive (false);

			scaleKey.gameObject.SetActive (false);

		}



		PutScaleRingAccordingToObjectScale ();



		if (allowControllerControl == true) {

			InputManager.RegisterGlobalRotateListener (ControllerRotation);

			InputManager.RegisterGlobalDpadUpListener (DpadUp);

			InputManager.RegisterGlobalDpadDownListener (DpadDown);

			InputManager.RegisterGlobalDpadLeftListener (DpadLeft);

			InputManager.RegisterGlobalDpadRightListener (DpadRight);

		}



	}



	// Update is called once per frame

	void Update () {



		if (Vector3.Distance (dial.position, rotationKey.position) > minDist * transform.lossyScale.x) {

			if (startedRotation == false) {

				startedRotation = true;

				// On the first frame past minDist, both keepers aim at the key, so the first
				// measured angle is zero and the dial does not jump.
				startRotation.LookAt (rotationKey.position, dial.up);

				currRotation.LookAt (rotationKey.position, dial.up);

			} else {

				currRotation.LookAt (rotationKey.position, dial.up);

				float outerAngle = Vector3.Angle (startRotation.forward, currRotation.forward);

				// Vector3.Angle is unsigned, so the sign comes from which side of start's right
				// the key now points; more than 90 degrees away means negative.
				if (Vector3.Angle (startRotation.right, currRotation.forward) > 90f) {

					outerAngle = -outerAngle;

				}

				outerAngle *= rotationSpeedMultiply;

				dial.RotateAround (dial.position, dial.up, outerAngle);

				// Re-aiming the start keeper each frame makes the angle a per-frame delta; for
				// example, a 4 degree sweep times 2.5 turns the dial 10 degrees.
				startRotation.LookAt (rotationKey.position, dial.up);

			}

		} else {

			startedRotation = false;

		}



		if (Vector3.Distance (dial.position, scaleKey.position) > minDist * transform.lossyScale.x) {

			// Example: with localScale.x 1, a distance of 2 gives 4.3, so perc is 0.65 and the
			// scale is 0.5 + 1.5 * 0.65 = 1.475. A distance of 1 gives 2.3, which clamps to 3 and
			// gives minScale.
			float ringScale = Mathf.Clamp ((Vector3.Distance (dial.position, scaleKey.position) * 2f + 0.3f)/transform.localScale.x, 3f, 5f);

			scaleIndicationRing.localScale = Vector3.one * ringScale;

			// Each hint hides within 0.05 of its end of the 3 to 5 range.
			decreaseScaleHint.SetActive (ringScale > 3.05f);

			increaseScaleHint.SetActive (ringScale < 4.95f);

			float perc = (ringScale - 3f) / 2f;

			objectHolder.localScale = Vector3.one * (minScale + (maxScale - minScale) * perc);

		}



		PositionHolderAccordingToDrag ();



	}



	void PositionHolderAccordingToDrag() {

		if (initiatedDragKeyPos == false) {

			initiatedDragKeyPos = true;

			float targetHeightPerc = (objectHolder.localPosition.y - minObjectY) / (maxObjectY - minObjectY);

			// The key's x is the height fraction plus 0.1; an object halfway up puts the key at x
			// 0.6.
			dragKey.localPosition = new Vector3 (Mathf.Clamp01 (targetHeightPerc) + 0.1f, dragKey.localPosition.y, dragKey.localPosition.z);

		} else {

			float heightPerc = dragKey.localPosition.x - 0.1f;

			objectHolder.localPosition = new Vector3 (0f, minObjectY + (maxObjectY - minObjectY) * heightPerc, 0f);

		}

	}



	void PutScaleRingAccordingToObjectScale() {

		if (minScale.Equals (maxScale)) {

			return;

		}

		// This inverts the ring mapping; a scale of 1.25 with the default limits gives 0.5, so the
		// ring scale is 4.
		float ringPerc = (objectHolder.localScale.x - minScale) / (maxScale - minScale);

		scaleIndicationRing.localScale = Vector3.one * (3f + 2f * ringPerc);

	}



	public void Hovered(Ray ray, string axis) {

		if (minScale.Equals (maxScale)) {

			rotationKey.GetComponent<Collider> ().enabled = true;

			return;

		}

		RaycastHit hit = new RaycastHit ();

		if (gameObject.GetComponent<Collider> ().Raycast (ray, out hit, float.MaxValue)) {

			// The hit distance is doubled and divided by localScale.x so it compares in the same
			// units as the ring's localScale.
			float currDist = Vector3.Distance (dial.position, hit.point) * 2f / transform.localScale.x;

			// The rotation band is tested first, so if it overlaps the scale band, the rotation
			// key wins. Example: a ring at 4 makes the scale band 3.4 to 4.2.
			if (currDist > 1.9f && currDist < 2.5f) {

				rotationKey.GetComponent<Collider> ().enabled = true;

				scaleKey.GetComponent<Collider> ().enabled = false;

			} else if (currDist > scaleIndicationRing.localScale.x - 0.6f && currDist < scaleIndicationRing.localScale.x + 0.2f) {

				rotationKey.GetComponent<Collider> ().enabled = false;

				scaleKey.GetComponent<Collider> ().enabled = true;

			} else {

				rotationKey.GetComponent<Collider> ().enabled = false;

				scaleKey.GetComponent<Collider> ().enabled = false;

			}

		} else {

			rotationKey.GetComponent<Collider> ().enabled = false;

			scaleKey.GetComponent<Collider> ().enabled = false;

		}

	}



	public void SetupDialPositions(float angle, float sizePerc, float heightPerc) {

		tweenAngle = angle;

		tweenSizePerc = sizePerc;

		tweenHeightPerc = heightPerc;

		// Stopping by name first means a new call replaces a running tween instead of running
		// beside it.
		StopCoroutine ("TweenDialPositions");

		StartCoroutine ("TweenDialPositions");

	}



	IEnumerator TweenDialPositions() {



		yield return null;



		float startRot = Vector3.Angle (dial.forward, gameObject.transform.forward);

		// This makes the start angle signed, negative when the dial faces toward this object's
		// left.
		if (Vector3.Angle (dial.forward, -gameObject.transform.right) < 90f) {

			startRot = -startRot;

		}

		// Shifting by 360 takes the shorter way round; a start of -170 toward a target of 170
		// becomes 190, a 20 degree turn instead of 340.
		if (Mathf.Abs (tweenAngle - startRot) > Mathf.Abs (tweenAngle - (startRot + 360f))) {

			startRot += 360f;

		} else if (Mathf.Abs (tweenAngle - startRot) > Mathf.Abs (tweenAngle - (startRot - 360f))) {

			startRot -= 360f;

		}



		float startScale = scaleIndicationRing.localScale.x;

		float finalScale = 3f + 2f * Mathf.Clamp01 (tweenSizePerc);



		float startHeight = dragKey.localPosition.x;

		float endHeight = Mathf.Clamp01 (tweenHeightPerc) + 0.1f;



		float totalTime = tweenTime;



		while (totalTime > 0f) {

			yield return null;



			totalTime -= Time.deltaTime;

			float perc = Tweener.EaseTween((tweenTime - totalTime)/tweenTime);

			// Scale and height finish at an eased fraction of about 0.57. Rotation waits until
			// 0.25 and finishes at about 0.82, so the two overlap only partly.
			float scaleTime = Mathf.Clamp01 (perc * 1.75f);

			float rotTime = Mathf.Clamp01 ((perc - 0.25f) * 1.75f);



			SetDialsBasedOnPercentage (scaleTime, rotTime, startRot, tweenAngle, startScale, finalScale, startHeight, endHeight);

		}

		// This final call sets the exact end state, whatever fraction the last frame reached.
		SetDialsBasedOnPercentage (1f, 1f, startRot, tweenAngle, startScale, finalScale, startHeight, endHeight);

	}



	void SetDialsBasedOnPercentage(float scalePerc, float rotPerc, float startRot, float angle, float startScale, float finalScale, float startHeight, float endHeight) {

		float targetRot = startRot + (angle - startRot) * rotPerc;

		// The dial's rotation is rebuilt from this object's forward on every call, so the
		// interpolated angle is absolute rather than added to the last frame.
		dial.LookAt(dial.position + transform.forward, dial.up);

		dial.RotateAround (dial.position, dial.up, targetRot);

		// The keepers are re-aimed along the new dial forward.
		startRotation.LookAt (dial.position + dial.forward, dial.up);

		currRotation.LookAt (dial.position + dial.forward, dial.up);



		float targetScale = startScale + (finalScale - startScale) * scalePerc;

		scaleIndicationRing.localScale = Vector3.one * targetScale;

		decreaseScaleHint.SetActive (targetScale > 3.05f);

		increaseScaleHint.SetActive (targetScale < 4.95f);



		float scalePercUpdated = (targetScale - 3f) / 2f;

		objectHolder.localScale = Vector3.one * (minScale + (maxScale - minScale) * scalePercUpdated);



		// Height is driven by the scale fraction, so it moves in step with the scale.
		dragKey.localPosition = new Vector3 (startHeight + (endHeight - startHeight) * scalePerc, dragKey.localPosition.y, dragKey.localPosition.z);

		float heightPerc = dragKey.localPosition.x - 0.1f;

		objectHolder.localPosition = new Vector3 (0f, minObjectY + (maxObjectY - minObjectY) * heightPerc, 0f);

	}



	void ControllerRotation(float rotation, string axis) {

		dial.RotateAround (dial.position, dial.up, rotation);

	}



	/// <summary>
	/// The height moves at half its range per second while held. The drag key is updated too,
	/// because the next PositionHolderAccordingToDrag call reads the key and would otherwise undo
	/// the change.
	/// </summary>
	void DpadUp(Vector2 pos, string axis) {

		float heightPerc = (objectHolder.localPosition.y - minObjectY) / (maxObjectY - minObjectY);

		heightPerc += Time.deltaTime * 0.5f;

		heightPerc = Mathf.Clamp01 (heightPerc);

		float newHeight = minObjectY + (maxObjectY - minObjectY) * heightPerc;

		objectHolder.localPosition = new Vector3 (0f, newHeight, 0f);

		dragKey.localPosition = new Vector3 (heightPerc + 0.1f, dragKey.localPosition.y, dragKey.localPosition.z);

	}



	void DpadDown(Vector2 pos, string axis) {

		float heightPerc = (objectHolder.localPosition.y - minObjectY) / (maxObjectY - minObjectY);

		heightPerc -= Time.deltaTime * 0.5f;

		heightPerc = Mathf.Clamp01 (heightPerc);

		float newHeight = minObjectY + (maxObjectY - minObjectY) * heightPerc;

		objectHolder.localPosition = new Vector3 (0f, newHeight, 0f);

		dragKey.localPosition = new Vector3 (heightPerc + 0.1f, dragKey.localPosition.y, dragKey.localPosition.z);

	}



	void DpadLeft(Vector2 pos, string axis) {

		if (minScale.Equals (maxScale)) {

			return;

		}



		// Despite its name, heightPerc holds the scale fraction here. The ring is written as well,
		// because Update only overrides the ring while the scale key is past minDist.
		float heightPerc = (objectHolder.localScale.x - minScale) / (maxScale - minScale);

		heightPerc -= Time.deltaTime * 0.5f;

		heightPerc = Mathf.Clamp01 (heightPerc);

		float newScale = minScale + (maxScale - minScale) * heightPerc;



		scaleIndicationRing.localScale = Vector3.one * (3f + 2f * heightPerc);

		objectHolder.localScale = Vector3.one * newScale;



		decreaseScaleHint.SetActive (scaleIndicationRing.localScale.x > 3.05f);

		increaseScaleHint.SetActive (scaleIndicationRing.localScale.x < 4.95f);

	}



	void DpadRight(Vector2 pos, string axis) {

		if (minScale.Equals (maxScale)) {

			return;

		}



		// This mirrors DpadLeft, growing the scale by half its range per second.
		float heightPerc = (objectHolder.localScale.x - minScale) / (maxScale - minScale);

		heightPerc += Time.deltaTime * 0.5f;

		heightPerc = Mathf.Clamp01 (heightPerc);

		float newScale = minScale + (maxScale - minScale) * heightPerc;



		scaleIndicationRing.localScale = Vector3.one * (3f + 2f * heightPerc);

		objectHolder.localScale = Vector3.one * newScale;



		decreaseScaleHint.SetActive (scaleIndicationRing.localScale.x > 3.05f);

		increaseScaleHint.SetActive (scaleIndicationRing.localScale.x < 4.95f);

	}

}
