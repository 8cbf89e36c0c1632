/*
 * Central controller of the solar-system scene. From the planetas list it wires each element's
 * orbit, scaler and trail into the Solar_OrbitorObjeto mover and the Solar_ControleEscala, then
 * applies the initial size, speed and distance. Init is lazy and runs once; Start and every setter
 * call it first, so UI callbacks that arrive before Start still find the wiring. The setters turn
 * 0..1 UI values into scale, speed and orbit settings, and each frame the mover's current day is
 * copied into the trails.
 */
using System.Collections.Generic;
using UnityEngine;

public class Solar_ControleSistema : MonoBehaviour
{
	public static Solar_ControleSistema instance;

	[System.Serializable]
	public class Planeta
	{
		public string nome;
		public GameObject elemento;
		/// <summary>
		/// Filled by Init from components on elemento, so these are not serialized.
		/// </summary>
		[System.NonSerialized]
		public Solar_Orbitor orbitor;
		[System.NonSerialized]
		public Solar_Escalador escalador;
		[System.NonSerialized]
		public Solar_OrbitorDesenho trilha;
	}
	public Solar_OrbitorObjeto movedor;
	public Solar_ControleEscala escalador;
	public List<Planeta> planetas = new List<Planeta>();

	private bool initialized = false;

	public Material materialTrilha;
	public float velInicial = 0.0f;

	// in days
	public float velMin = 0.1f;
	public float velMax = 10f;

	public bool desenharTrilha = true;
	public bool mostrarTrilha = true;
	string metaId = "SolarControSis";

	public int resolucaoTrilha = 360;
	public float tamTrilha = 0.0001f;
	public float tamInicial = 0.2130947f; // Baseado num planeta
	public float orbitaInicial = 0.995f; // Logistica

	private void Start()
	{
		materialTrilha.shader = Shader.Find(materialTrilha.shader.name);
		Init();
	}

	void Init()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		instance = this;
		if (movedor == null)
		{
			movedor = gameObject.GetComponent<Solar_OrbitorObjeto>();
			// sistema is set only when the mover is found here, not when it was assigned in the
			// Inspector.
			movedor.sistema = this;
		}
		if (escalador == null)
		{
			escalador = gameObject.GetComponent<Solar_ControleEscala>();
		}
		// Both lists are cleared and rebuilt from planetas, so anything added to them in the
		// Inspector is dropped.
		movedor.orbitor.Clear();
		escalador.escaladores.Clear();
		foreach (Planeta planeta in planetas)
		{
			// Each planeta.elemento must be assigned, since its components are read directly.
			Solar_Orbitor orbit = planeta.elemento.GetComponent<Solar_Orbitor>();
			if (orbit != null)
			{
				movedor.orbitor.Add(orbit);
				planeta.orbitor = orbit;
			}
			Solar_Escalador scale = planeta.elemento.GetComponent<Solar_Escalador>();
			if (scale != null)
			{
				escalador.escaladores.Add(scale);
				planeta.escalador = scale;
			}
			// Only an element with an orbitor has a trail.
			if (orbit == null)
			{
				continue;
			}
			planeta.trilha = orbit.gameObject.GetComponent<Solar_OrbitorDesenho>();
			if (desenharTrilha && planeta.trilha == null)
			{
				planeta.trilha = orbit.gameObject.AddComponent<Solar_OrbitorDesenho>();
				planeta.trilha.resolution = resolucaoTrilha;
				planeta.trilha.targetMaterial = materialTrilha;
				// Initial width is divided by the scale factor, if there is a scaler; AtualizarTrilhas
				// later replaces it with a width multiplied by the actual local scale.
				planeta.trilha.width = planeta.escalador != null ? tamTrilha / planeta.escalador.escala : tamTrilha;
			}
		}
		// These calls go through the public setters, whose own Init calls return at once because
		// initialized is already true.
		Tamanho(tamInicial);
		Velocidade(velInicial);
		Distancia(orbitaInicial);
	}

	private void Update()
	{
		AjustarTrilhas(movedor.diaAtual);
	}

	public void Tamanho(float prop)
	{
		Init();
		escalador.ParaLog(prop);
		AtualizarTrilhas();
	}

	public void AtualizarTrilhas()
	{
		foreach (Planeta planeta in planetas)
		{
			if (planeta.trilha != null && planeta.escalador != null)
			{
				// Width follows the scaler's current size: a uniform local scale of 1 has
				// magnitude about 1.732, so a tamTrilha of 0.0001 gives about 0.000173.
				planeta.trilha.width = tamTrilha * planeta.escalador.transform.localScale.magnitude;
			}
		}
	}

	public void AjustarTrilhas(float diaInicial)
	{
		foreach (Planeta planeta in planetas)
		{
			if (planeta.trilha != null)
			{
				planeta.trilha.diaInicial = diaInicial;
			}
		}
	}

	public void Distancia(float prop)
	{
		Init();
		movedor.ParaImg(prop);
	}

	public void Velocidade(float prop)
	{
		Init();
		// Mathf.Lerp clamps prop to 0..1; with the defaults, 0.5 gives 5.05 days per second.
		movedor.diaPorSegundo = Mathf.Lerp(velMin, velMax, prop);
	}

	public void Selecionar(string nome)
	{
		Init();
		// The planet name is passed on unchanged as a step ID.
		SceneSetupManager.SelectStepByID(nome);
	}

	public void LigarTrilhas(bool ligar)
	{
		mostrarTrilha = ligar;
		Debug.Log("Ligar trilhas " + ligar);
	}

	public void Parar()
	{
		movedor.rodando = false;
	}

	public void Rodar()
	{
		movedor.rodando = true;
	}

	/// <summary>
	/// Show and Hide resume the motion; Edit, Draw, Erase and Write pause it.
	/// </summary>
	public void Show()
	{
		Rodar();
	}
	public void Hide()
	{
		Rodar();
	}
	public void Edit()
	{
		Parar();
	}
	public void Draw()
	{
		Parar();
	}
	public void Erase()
	{
		Parar();
	}
	public void Write()
	{
		Parar();
	}
}
