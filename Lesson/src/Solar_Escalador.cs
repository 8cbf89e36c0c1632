/*
 * Sets a uniform local scale from tamanho, blending a linear size with a logarithmic one by
 * paraLogaritimico, and reapplies it whenever either input changes.
 */
using UnityEngine;

public class Solar_Escalador : MonoBehaviour
{
	[Range(0f, 1f)]
	public float paraLogaritimico = 0f;
	public float tamanho = 10000f;

	// Em (Terra = 1)
	public float escala = 0.0001f;
	public float escalaLog = 0.1f;
	private float ultimoTamanho = 0;
	private float ultimoLog = 0;

	private void Update()
	{
		if (ultimoTamanho != tamanho || ultimoLog != paraLogaritimico)
		{
			UpdatePlanetScale();
		}
	}

	public void UpdatePlanetScale()
	{
		float logaritimico = Mathf.Log(tamanho);
		// Example: a tamanho of 10000 with escala 0.0001 gives 1, and ln 10000 × 0.1 gives about
		// 0.921, so a blend of 0.5 yields about 0.96.
		float finalScale = Mathf.Lerp(tamanho * escala, logaritimico * escalaLog, paraLogaritimico);
		transform.localScale = Vector3.one * finalScale;
		ultimoTamanho = tamanho;
		ultimoLog = paraLogaritimico;
	}

	public void ParaLog(float p)
	{
		paraLogaritimico = p;
		UpdatePlanetScale();
	}
}
