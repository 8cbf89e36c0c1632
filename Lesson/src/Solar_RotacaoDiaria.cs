/*
 * Spins a body for a given day by tilting it around its forward axis, then turning it about its
 * tilted up axis, and passes the day to a chained rotor.
 */
using UnityEngine;

public class Solar_RotacaoDiaria : MonoBehaviour
{
	public float inclinacao;
	public float rotacaoInicial = 0.0f;
	public float tempoDeRotacao = 1f;
	public Solar_RotacaoDiaria subRotacao;
	public void ColocarDia(float dia)
	{
		// For example, a tempoDeRotacao of 1 and day 2.25 give 810, which % 360 reduces to 90.
		float rotacao = rotacaoInicial + ((dia * 360f) / tempoDeRotacao);
		rotacao %= 360;
		ColocarAngulo(rotacao);

		if (subRotacao)
		{
			subRotacao.ColocarDia(dia);
		}
	}

	void ColocarAngulo(float a)
	{

		transform.rotation = Quaternion.identity;
		transform.RotateAround(transform.position, transform.forward, inclinacao);
		transform.RotateAround(transform.position, -transform.up, a);
	}
}
