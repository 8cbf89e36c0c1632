/*
 * While rodando, advances the simulated day each frame and moves each listed Solar_Orbitor to its
 * global position for that day. It also turns each orbit's rotor and passes the day to the
 * system's trails. Each orbit's escala is set from paraImg, blending 1 toward its escalaImg.
 */
using System.Collections.Generic;
using UnityEngine;

public class Solar_OrbitorObjeto : MonoBehaviour
{
	public float diaPorSegundo = 1.0f;
	public float diaAtual = 0f;
	[Range(0f, 1f)]
	public float paraImg = 0f;
	public float escalaTamanho = 1f;
	public Solar_ControleSistema sistema;
	public List<Solar_Orbitor> orbitor = new List<Solar_Orbitor>();
	/// <summary>
	/// -1 lies outside paraImg's 0..1 range, so the first Update always applies the scales.
	/// </summary>
	float ultimoProp = -1f;
	public bool rodando = true;

	private void Awake()
	{
		Initialize();
	}

	public void Initialize()
	{
		// Runs one Update at Awake, which places the bodies immediately.
		Update();
	}

	void Update()
	{
		if (rodando)
		{
			float diasDoTick = Time.deltaTime * diaPorSegundo;
			diaAtual += diasDoTick;
		}

		foreach (Solar_Orbitor Orbitor in orbitor)
		{
			if (ultimoProp != paraImg)
			{
				AtualizarEscala(Orbitor);
			}
			Transform target = Orbitor.transform;
			target.position = Orbitor.PosicaoGlobal(diaAtual);
			if (Orbitor.rotor != null)
			{
				Orbitor.rotor.ColocarDia(diaAtual);
			}
		}
		ultimoProp = paraImg;
		if (sistema != null)
		{
			sistema.AjustarTrilhas(diaAtual);
		}
	}

	void AtualizarEscalas()
	{
		foreach (Solar_Orbitor Orbitor in orbitor)
		{
			AtualizarEscala(Orbitor);
		}
		ultimoProp = paraImg;
	}

	public void AtualizarEscala(Solar_Orbitor orbitor)
	{
		// Example: escalaImg 0.1, paraImg 0.5 and escalaTamanho 1 give 0.55, which
		// Solar_Orbitor.Raio multiplies into the radius.
		float exagero = Mathf.Lerp(1f, orbitor.escalaImg, paraImg) * escalaTamanho;
		orbitor.escala = exagero;
	}

	public void ParaImg(float p)
	{
		paraImg = p;
		AtualizarEscalas();
	}
}
