/*
 * Draws an orbit trail with a LineRenderer by sampling Solar_Orbitor.Posicao over one orbital
 * period, starting at diaInicial, and redraws it each LateUpdate while autoUpdate is set. A trail
 * can be open or closed, can follow a moving parent over the parent's period, or can be a single
 * segment from the origin to one day's position.
 */
using UnityEngine;

public class Solar_OrbitorDesenho : MonoBehaviour
{
	public Solar_Orbitor orbitor;
	public LineRenderer lineRenderer;
	public Material targetMaterial;

	public float width = 0.01f;
	private float lastWidth = -1f;

	public int resolution = 100;
	public float dias = 100f;

	public bool autoUpdate = true;
	public float diaInicial = 0.0f;

	public bool apenasUmDia = false;

	public bool staticOrbit = true;

	public bool aberto = false;

	// Use this for initialization
	void Start()
	{
		targetMaterial.shader = Shader.Find(targetMaterial.shader.name);
		if (orbitor == null)
		{
			orbitor = gameObject.GetComponent<Solar_Orbitor>();
		}

		if (lineRenderer == null)
		{
			lineRenderer = gameObject.AddComponent<LineRenderer>();
		}
		lineRenderer.material = targetMaterial;

		lineRenderer.startWidth = width;
		lineRenderer.endWidth = width;
		Draw();
	}

	private void LateUpdate()
	{
		if (autoUpdate)
		{
			Draw();
		}
	}


	public void Draw()
	{
		// lastWidth starts at -1, so the first Draw always applies the width.
		if (lastWidth != width)
		{
			lineRenderer.startWidth = width;
			lineRenderer.endWidth = width;
			lastWidth = width;
		}

		lineRenderer.positionCount = resolution;

		// The one-day mode draws just two points.
		if (apenasUmDia)
		{
			lineRenderer.positionCount = 2;
			lineRenderer.SetPosition(0, Vector3.zero);
			lineRenderer.SetPosition(1, orbitor.Posicao(dias));
		}
		else
		{
			int resolution = this.resolution;
			float totalOrbitTime = orbitor.TempoOrbital();
			bool followParentOrbit = false;
			Vector3 currentOrbitPoint = orbitor.centro;

			if (orbitor.corpoPai != null)
			{
				if (!staticOrbit)
				{
					totalOrbitTime = orbitor.corpoPai.TempoOrbital();
					// The trail covers the parent's whole period with proportionally more samples:
					// resolution 100, an own period of 30 days and a parent period of 360 give
					// 1200 points.
					resolution = (int)(resolution * (totalOrbitTime / orbitor.TempoOrbital()));
					lineRenderer.positionCount = resolution;
					followParentOrbit = true;
				}
				else
				{
					currentOrbitPoint = orbitor.corpoPai.transform.position;
				}
			}


			// Open trails skip sample 0 and so hold one point fewer; closed trails end where they
			// began.
			int addToZero = 0;
			if (aberto)
			{
				addToZero = 1;
				lineRenderer.positionCount = resolution - 1;
			}
			for (int i = addToZero; i < resolution; i++)
			{
				// For example, resolution 4 over 100 days samples days 0, 25, 50 and 75 after
				// diaInicial.
				float dia = (((float)i / (float)resolution) * totalOrbitTime) + diaInicial;
				if (followParentOrbit)
				{
					currentOrbitPoint = orbitor.corpoPai.Posicao(dia);
				}
				lineRenderer.SetPosition(i - addToZero, orbitor.Posicao(dia) + currentOrbitPoint);
			}

			if (!aberto)
			{
				// A closed trail overwrites its last sample with the start position, so the line
				// ends where it began.
				lineRenderer.SetPosition(resolution - 1, orbitor.Posicao(diaInicial) + currentOrbitPoint);
			}
		}
	}
}
