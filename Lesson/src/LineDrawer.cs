using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to usually draw lines between two points, but can possibly do more.
/// </summary>
[ExecuteInEditMode]
public class LineDrawer : MonoBehaviour
{

	/// A reference to the line renderer
	protected LineRenderer lineDraw;                                
	/// List of references used to draw the linear path
	public List<GameObject> references = new List<GameObject>();    

	/// Size of the linear path
	public float lineSize = 0.05f;                                  
	/// The material to be used in the path
	[Header("Line Properties")]
	public Material lineMaterial;                                   
	/// The factor to be used to phisicaly enlarge the path
	public float growthFactor;                                        
	/// The speed of the panner on the material
	public float pannerSpeed = 0.02f;                                
	/// The tiling factor to be applied to the material
	public float tilingFactor = 1f;                                 

	/// The color of the line in the start
	[Space(20)]
	public Color initialColor = Color.white;                        

	/// The color of the line in the end
	public Color endColor = Color.white;                            
	/// If the material should stretch to fit the whole line
	public bool stretch = true;

	/// If the texture should be animated
	[Space(22)]
	public bool animate;

	/// If should the origin of the line be local
	protected bool isLocal;

	/// Type of text anchors
	public enum TextAnchor
	{
		Middle, Start, End, Free
	}

	/// Anchor points to place the text
	[Header("Text Anchor")]
    public TextAnchor textPosition = TextAnchor.Free;               

	/// GameObject holding the text
	public GameObject textAnchor;

	/// The current texture offset used when animating
	protected float counter;

	/// The material the LineDrawer is using
	protected Material appliedMaterial;

	/// If should make an arrow head on the end of the line
	[Space(22)]
	public bool makeArrowHead = false;

	///The material of the arrow head
	public Material arrowHeadMaterial;

	/// The objcect for the arrow head
	private GameObject arrowHead;

	/// The arrow head line renderer
	private LineRenderer arrowLR;

	/// The lenght of the arrow head
	public float arrowHeadLength = 0.05f;

	/// The width multiplier on the head is applied on the width of the whole LineDrawer
	public float arrowHeadWidthMultiplier = 2f;


	[ContextMenu("Reload")]
	void Reload ()
	{
		GetLR ();
		CheckOrigin ();
		PrepareMaterial ();
		TreatSize ();
		TreatColor ();
		TreatMaterial ();
		TreatPoints ();
		if (textAnchor != null) {
			treatText ();
		}
		
	}

	// Use this for initialization
	void Start ()
	{
		if (lineMaterial != null) {
			// Re-resolves the shader by name, binding the material to the shader available in the
			// running build or editor.
			lineMaterial.shader = Shader.Find (lineMaterial.shader.name);
		}

		GetLR ();
		CheckOrigin ();
		PrepareMaterial ();
		TreatSize ();
		TreatColor ();
		TreatMaterial ();
		TreatPoints ();
		if (textAnchor != null) {
			treatText ();
		}

	}

	/// Positions the text anchor
	protected void treatText ()
	{
		switch (textPosition) {
		case TextAnchor.Middle:
			// Middle, Start and End use only the first two active references, not the last point
			// of the line.
			Vector3 finalPosition = CreateMiddlePoint (Reference (0).transform.position, Reference (1).transform.position);
			textAnchor.transform.position = finalPosition;
			break;
		case TextAnchor.End:
			textAnchor.transform.position = Reference (1).transform.position;
			break;
		case TextAnchor.Start:
			textAnchor.transform.position = Reference (0).transform.position;
			break;
		case TextAnchor.Free:
			break;

		}
	}

	/// On every Update, calls UpdatePoints() if the line is currently enabled or has two active references again
	void Update ()
	{
		// This counts every list entry, inactive ones included; TreatPoints then counts only
		// active ones.
		if (references.Count > 1) {

			// An arrow head asked for after Start is built as a reload builds it.
			if (makeArrowHead && arrowLR == null) {
				Reload ();
			}

			if (lineDraw.enabled || ReferenceCount () > 1) {
				UpdatePoints ();
			}

			if (lineMaterial != null) {
				// A fresh copy is made when no copy exists or the shader changed. Other edits to
				// lineMaterial are not picked up, since appliedMaterial is a copy.
				if (appliedMaterial == null || lineMaterial.shader != appliedMaterial.shader) {
					PrepareMaterial ();
					TreatMaterial ();
				}
			}
		}
	}

	/// Calls functions to update the size, position, color and text anchor of the line
	protected void UpdatePoints ()
	{
		TreatSize ();
		TreatPoints ();
		TreatMaterial ();
		TreatColor ();

		if (textAnchor != null) {
			treatText ();
		}
	}

	/// Creates the component if it doesn't exists
	protected void GetLR ()
	{
		if (!GetComponent<LineRenderer> ()) {
			lineDraw = gameObject.AddComponent<LineRenderer> ();
		} else {
			lineDraw = gameObject.GetComponent<LineRenderer> ();
		}

		if (makeArrowHead) {

			if (arrowLR == null) {

				foreach (LineRenderer lr in gameObject.GetComponentsInChildren<LineRenderer> ()) {

					// Reuses an existing "ArrowHead" child so repeated reloads do not stack
					// duplicates; the last match wins.
					if (lr.name == "ArrowHead") {
						arrowHead = lr.gameObject;
						arrowLR = lr;
					}

				}

				if (arrowHead == null) {
					arrowHead = new GameObject ("ArrowHead");
					arrowHead.transform.parent = transform;
					arrowLR = arrowHead.AddComponent<LineRenderer> ();
				}


			}

		}
	}

	/// Checks whether the geometry is on local space or not
	protected void CheckOrigin ()
	{
		if (isLocal) {
			lineDraw.useWorldSpace = false;
		} else {
			lineDraw.useWorldSpace = true;
		}
	}

	/// Applies the material to the geometry
	protected void PrepareMaterial ()
	{
		// The copy made by an earlier call is no longer used.
		if (appliedMaterial != null) {
			DestroyImmediate (appliedMaterial);
		}

		if (lineMaterial != null) {
			// A copy keeps per-line tiling and offset changes off the shared lineMaterial asset.
			appliedMaterial = CopyMaterial (lineMaterial);
		} else {
			// Without lineMaterial, a built-in additive particle shader is used, and TreatMaterial
			// leaves it untouched afterwards.
			appliedMaterial = new Material (Shader.Find ("Particles/Additive"));
			lineDraw.material = appliedMaterial;
            
			lineDraw.startColor = initialColor;
			lineDraw.endColor = endColor;
		}

		if (makeArrowHead) {
			// Requires GetLR to have run with makeArrowHead set, since it creates arrowLR.
			arrowLR.material = arrowHeadMaterial;
		}
	}

	/// Sets up the tiling, offset and mesh material
	protected void TreatMaterial ()
	{
		if (lineMaterial != null) {
			if (appliedMaterial == null) {
				appliedMaterial = CopyMaterial (lineMaterial);
			}

			if (appliedMaterial.mainTexture != null && !stretch) {
				// Tiles by the length of the first active segment only: 2 units with tilingFactor
				// 1 repeat the texture twice.
				appliedMaterial.mainTextureScale = new Vector2(Vector3.Distance(Reference(0).transform.position, Reference(1).transform.position) * tilingFactor, 1);
			}

			if (animate) {
				appliedMaterial.mainTextureOffset = new Vector2 (counter, 0f);
				// Steps per call, not per second, so pan speed follows frame rate. At 0.02 one
				// full cycle takes 50 calls, and the value stays within (-1, 1).
				counter -= pannerSpeed;
				if (counter >= 1f || counter <= -1f) {
					counter = counter % 1f;
				}
			}
			lineDraw.material = appliedMaterial;
		}
	}

	/// Enlarges or shrinks the geometry
	protected void TreatSize ()
	{
		lineDraw.startWidth = lineSize;
		// The end width grows with growthFactor: lineSize 0.05 and growthFactor 1 give 0.1.
		lineDraw.endWidth = lineSize * (1f + growthFactor);

		if (makeArrowHead) {
			// The head is sized from the line's end width: 0.05 × (1 + 0) × 2 = 0.1.
			arrowLR.startWidth = lineSize*(1f + growthFactor) * arrowHeadWidthMultiplier;
			arrowLR.endWidth = lineSize*(1f + growthFactor) * arrowHeadWidthMultiplier;
		}
	}

	/// Updates the geometry position
	protected void TreatPoints ()
	{
		int refCount = ReferenceCount ();

		//Disable itself if there are fewer than two points
		if (refCount < 2) {
			lineDraw.enabled = false;
			return;
		}

		//Enable if not enabled
		if (!lineDraw.enabled) {
			lineDraw.enabled = true;
		}

		// The loop fills every point but the last; the last is placed below, depending on the
		// arrow head.
		lineDraw.positionCount = ReferenceCount ();
		for (int i = 0; i < ReferenceCount () - 1; i++) {
			lineDraw.SetPosition (i, Reference (i).transform.position);
		}

		//Deal with arrowHead if true
		if (makeArrowHead) {

			arrowLR.positionCount = 2;

			Vector3 end = Reference (ReferenceCount () - 1).transform.position;
			Vector3 beforeEnd = Reference (ReferenceCount () - 2).transform.position;

			if (Vector3.Distance (end, beforeEnd) > arrowHeadLength) {

				float toSubtract = Vector3.Distance (end, beforeEnd) - arrowHeadLength;
				// Pulls the line end back by arrowHeadLength so the head covers the rest: a 1.0
				// segment with length 0.05 stops the line at 0.95.
				Vector3 calculatedMiddlePoint = beforeEnd + ((end - beforeEnd).normalized * toSubtract);
				lineDraw.SetPosition (ReferenceCount () - 1, calculatedMiddlePoint);

				arrowLR.SetPosition (0, calculatedMiddlePoint);
				arrowLR.SetPosition (1, end);
			} else {
				// When the last segment is shorter than the head, the line stops just past
				// beforeEnd (lineSize × 0.1) and the head spans the whole segment.
				lineDraw.SetPosition (ReferenceCount () - 1, beforeEnd + ((end - beforeEnd).normalized * lineSize * 0.1f));

				arrowLR.SetPosition (0, beforeEnd);
				arrowLR.SetPosition (1, end);
			}
				
		} else {
			lineDraw.SetPosition (ReferenceCount () - 1, Reference (ReferenceCount () - 1).transform.position);
		}
	}

	/// Returns the number of active references, disabled references are not counted
	private int ReferenceCount ()
	{
		int count = 0;
		foreach (GameObject obj in references) {
			if (obj.activeInHierarchy) {
				count++;
			}
		}
		return count;
	}

	/// Gets the reference which matches the specified index, making sure that disabled references are queued in the correct place
	private GameObject Reference (int index)
	{
		int activeObjCount = 0;

		for (int i = 0; i < references.Count; i++) {
			if (references [i].activeInHierarchy) {
				if (activeObjCount == index) {
					return references [i];
				} else {
					activeObjCount++;
				}
			}
		
		}

		// An index beyond the active count returns the first entry, even if it is inactive.
		return references [0];
	}

	///Sets up the line colors
	protected void TreatColor ()
	{
		lineDraw.startColor = initialColor;
		lineDraw.endColor = endColor;
	}

	/// Calculates the middle point between two points
	protected Vector3 CreateMiddlePoint (Vector3 p1, Vector3 p2)
	{
		Vector3 result = new Vector3 ((p1.x + p2.x) / 2, (p1.y + p2.y) / 2, (p1.z + p2.z) / 2);
		return result;
	}

	/// Copies a material setup
	protected Material CopyMaterial (Material original)
	{
		Material finalMat = new Material (original);
		return finalMat;
	}

	/// Sets the line color
	public void SetColor (Color ic, Color ec)
	{
		initialColor = ic;
		// Only stores the values; they take effect on the next UpdatePoints.
		endColor = ec;
	}

	/// Sets the line size
	public void SetSize (float s)
	{
		lineSize = s;
	}

	/// Forces an update of the points and moves the line. Is used by other scripts.
	private void WasDragged ()
	{
		UpdatePoints ();
	}

	/// Forces an update of the points and moves the line. Is used by other scripts.
	private void WasDragged (Vector2 delta)
	{
		// The drag delta is ignored; this only redraws.
		UpdatePoints ();
	}

	/// Forces an update of the points and moves the line. Is used by other scripts.
	private void DoUpdate ()
	{
		UpdatePoints ();
	}
}
