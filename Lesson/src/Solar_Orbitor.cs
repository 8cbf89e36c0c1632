/*
 * Computes a body's position on an elliptical orbit for a given day from its orbital elements,
 * with angles in degrees. The mean anomaly comes from the daily motion, and a sine series turns it
 * into the true anomaly. The conic equation then gives the radius, and the elements rotate the
 * point into Unity's Y-up space, around an optional parent body.
 */
using UnityEngine;

public class Solar_Orbitor : MonoBehaviour
{
	public Vector3 centro = Vector3.zero;
	// eixo maior (em minhas coisas, a proporcao planeta x orbita eh 1/10^8)
	public float eixoMaior = 1f;

	// graus por dia
	public float movimentoDiario = 1f;
	public Solar_Orbitor corpoPai;

	// angulos nessas propriedades sao em graus
	public float inclinacao;
	public float angNoduloAscendente;
	public float angPeriastro;
	public float excentricidade;
	public float longitudeMedia;

	public Solar_RotacaoDiaria rotor;
	public float escala = 1f;
	public float escalaImg = 1f;

	public float periastro
	{
		get
		{
			return eixoMaior * (1 - excentricidade);
		}
	}

	public float apoastro
	{
		get
		{
			return eixoMaior * (1 + excentricidade);
		}
	}

	static readonly float conversaoAngular = 360f;

	public float AnomaliaMedia(float dia)
	{
		float media = movimentoDiario * dia + longitudeMedia - angPeriastro;
		// Wraps the value into 0..360: for example, -30 becomes -30 + 360 = 330, and 400 becomes
		// 40.
		if (media < 0)
		{
			media = (media % conversaoAngular) + conversaoAngular;
		}
		else if (media > conversaoAngular)
		{
			media = media % conversaoAngular;
		}
		return media;
	}

	public float AnomaliaReal(float dia)
	{
		float media = AnomaliaMedia(dia);
		// Sine terms of the mean anomaly in powers of e up to the fourth make the equation of
		// centre in radians; the sum below converts it to degrees with 360/2π.
		float equacaoCentral = ((2 * excentricidade) - (Mathf.Pow(excentricidade, 3) / 4)) * Mathf.Sin(media * Mathf.Deg2Rad);
		float equacaoCentralSegunda = 1.25f * Mathf.Pow(excentricidade, 2) * Mathf.Sin(2 * media * Mathf.Deg2Rad);
		float equacaoCentralTerceira = 13f / 12f * Mathf.Pow(excentricidade, 3) * Mathf.Sin(3 * media * Mathf.Deg2Rad);
		float equacaoCentralQuarta = 49f / 48f * Mathf.Pow(excentricidade, 4) * Mathf.Sin(4 * media * Mathf.Deg2Rad);
		float anomalia = media + ((conversaoAngular / (2 * Mathf.PI)) * (equacaoCentral + equacaoCentralSegunda + equacaoCentralTerceira + equacaoCentralQuarta));
		return anomalia;
	}

	public float Raio(float dia)
	{
		float anomalia = AnomaliaReal(dia);
		// With a semi-major axis of 1, e 0.5 and escala 1, an anomaly of 0 gives 0.75 / 1.5 = 0.5
		// (the periastro), and 180 gives 0.75 / 0.5 = 1.5 (the apoastro).
		float raio = (escala * eixoMaior * (1 - Mathf.Pow(excentricidade, 2))) / (1f + excentricidade * Mathf.Cos(anomalia * Mathf.Deg2Rad));
		return raio;
	}

	public Vector3 PosicaoGlobal(float dia)
	{
		// Stores the centre in the public field, which Solar_OrbitorDesenho reads as its drawing
		// offset.
		centro = Centro(dia);
		Vector3 pos = Posicao(dia);
		return new Vector3(pos.x + centro.x, pos.y + centro.y, pos.z + centro.z);
	}

	public Vector3 Posicao(float dia)
	{
		if (eixoMaior <= 0)
		{
			return Vector3.zero;
		}
		float raio = Raio(dia);
		float anomalia = AnomaliaReal(dia);
		float cosNA = Mathf.Cos(angNoduloAscendente * Mathf.Deg2Rad);
		float sinNA = Mathf.Sin(angNoduloAscendente * Mathf.Deg2Rad);
		float cosIncl = Mathf.Cos(inclinacao * Mathf.Deg2Rad);
		float sinIncl = Mathf.Sin(inclinacao * Mathf.Deg2Rad);
		float cosAnom = Mathf.Cos((anomalia + angPeriastro - angNoduloAscendente) * Mathf.Deg2Rad);
		float sinAnom = Mathf.Sin((anomalia + angPeriastro - angNoduloAscendente) * Mathf.Deg2Rad);
		// Rotates the orbit-plane point by node, inclination and periapsis angle; with inclinacao
		// 0, y stays 0 and the orbit lies in the XZ plane.
		float x = raio * (cosNA * cosAnom - sinNA * sinAnom * cosIncl);
		float z = raio * (sinNA * cosAnom + cosNA * sinAnom * cosIncl);
		float y = raio * (sinAnom * sinIncl);
		return new Vector3(x, y, z);
	}

	public Vector3 Centro(float dia)
	{
		if (corpoPai != null)
		{
			// Uses the parent's Posicao, which is relative to the parent's own centre, not its
			// global position.
			return corpoPai.Posicao(dia);
		}
		return centro;
	}

	public float TempoOrbital()
	{
		// At 1 degree per day this is 360 days; a movimentoDiario of 0 gives infinity.
		return 360 / movimentoDiario;
	}
}
