/*
 * Pushes shared scale settings to every listed Solar_Escalador, overwriting its own escala,
 * escalaLog and paraLogaritimico, then rescales it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Solar_ControleEscala : MonoBehaviour
{
	public float escala = 0.00003f;
	public float escalaLog = 0.1f;
	[Range(0f, 1f)]
	public float paraLog = 0f;
	private float ultimoLog = 0f;
	public bool autoUpdate = false;
	public List<Solar_Escalador> escaladores = new List<Solar_Escalador>();

	void Start()
	{
		Atualizar();
	}

	void Update()
	{
		// Re-pushes when paraLog has changed since the last push, or on every frame while
		// autoUpdate is set.
		if (paraLog != ultimoLog || autoUpdate)
		{
			Atualizar();
		}
	}

	public void Atualizar()
	{
		foreach (Solar_Escalador escalador in escaladores)
		{
			escalador.escala = escala;
			escalador.escalaLog = escalaLog;
			// Log scale
			escalador.paraLogaritimico = paraLog;
			ultimoLog = paraLog;
			escalador.UpdatePlanetScale();
		}
	}

	public void ParaLog(float p)
	{
		paraLog = p;
		Atualizar();
	}
}
