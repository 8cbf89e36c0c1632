/*
 * Sets the aberto flag of the nearest Solar_OrbitorDesenho, on this object or an ancestor, to true
 * while enabled and false while disabled.
 */
using UnityEngine;

public class Solar_AbrirOrbita : MonoBehaviour
{
	public Solar_OrbitorDesenho desenhador;

	public void OnEnable()
	{
		Ligar(true);
	}

	public void OnDisable()
	{

		Ligar(false);
	}

	public void Ligar(bool sim)
	{
		AcharOrbitor();
		if (desenhador == null) return;
		desenhador.aberto = sim;
	}

	void AcharOrbitor()
	{
		if (desenhador != null)
		{
			return;
		}
		desenhador = gameObject.GetComponent<Solar_OrbitorDesenho>();
		Transform currentTransf = transform;
		while (desenhador == null && currentTransf.parent != null)
		{
			desenhador = currentTransf.parent.gameObject.GetComponent<Solar_OrbitorDesenho>();
			currentTransf = currentTransf.parent;
		}
		if (desenhador == null)
		{
			// With no drawer anywhere up the hierarchy, this component removes itself; the null
			// check in Ligar covers the current call.
			Destroy(this);
		}
	}
}
