using UnityEngine;

public class GOAnimateMaterialOffset : MonoBehaviour
{
	/// Whether the tiling should be set or not
	public bool setTiling;

	/// Whether it is based on UVs
	public bool uvOffSet;

	/// The speed on the Y axis
	public float ySpeed = 1.0f;

	/// The speed on the X axis
	public float xSpeed = 2.0f;

	/// The Y value of tiling
	public float yTiling = 1f;

	/// The X value of tiling
	public float xTiling = 1f;

	private Vector2 offset = Vector2.zero;
	private Vector2 tiling = Vector2.zero;

	void Update ()
	{
		if (setTiling) {
			tiling.x = xTiling;
			tiling.y = yTiling;
			// Tiling is pushed every frame, so external writers like
			// ControlTexTillingBasedOnDistance take effect next frame.
			GetComponent<Renderer> ().material.mainTextureScale = tiling;
		}


		// The offset keeps accumulating even while uvOffSet blocks writing it, so clearing
		// uvOffSet jumps to the accumulated value.
		offset.x += xSpeed * Time.deltaTime;
		offset.y += ySpeed * Time.deltaTime;

		if (!uvOffSet) {
			GetComponent<Renderer> ().material.mainTextureOffset = offset;
		}
	}
}
