/*
 * Supplies three shared UI canvases on demand (screen overlay, camera-space and world-space) plus
 * one EventSystem. Each is reused from the scene by object name, or else instantiated from a
 * prefab loaded through StyleManager. Every public static getter goes through the lazily created
 * singleton, whose Initialize loads the prefabs and registers for viewpoint selection before any
 * canvas is built. A canvas is built only on its first request, and CheckEventSystem runs first so
 * that UI input works on it. Static helpers also report whether the pointer is over UI, by
 * raycasting through the current EventSystem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for the singleton; it is read only through Instance, so creation and
	/// initialization always happen together.
	/// </summary>
	static CanvasManager _instance;
	private GameObject overlayCanvasPrefab;
	private GameObject cameraCanvasPrefab;
	private GameObject worldCanvasPrefab;

	private GameObject eventSystemPrefab;

	static CanvasManager instance
	{
		get
		{
			return Instance();
		}
	}

	/// <summary>
	/// Found by name during Initialize; CheckEventSystem fills it later if it is still empty.
	/// </summary>
	private GameObject eventSystem;
	private GameObject overlayCanvasGO;
	private Canvas overlayCanvas;
	private GameObject cameraCanvasGO;
	private Canvas cameraCanvas;
	private GameObject worldCanvasGO;
	private Canvas worldCanvas;

	static CanvasManager Instance()
	{
		// Unity's bool conversion treats a destroyed instance as missing, so a new one is made and
		// initialized again.
		if (!_instance)
		{
			var singletonObject = new GameObject("CanvasManager");
			_instance = singletonObject.AddComponent<CanvasManager>();
			// Initialize must run before any getter, because the canvas builders instantiate the
			// prefabs it loads.
			_instance.Initialize();
		}

		return _instance;
	}

	void Initialize()
	{
		overlayCanvasPrefab = StyleManager.GetResource<GameObject>("OverlayCanvas");
		cameraCanvasPrefab = StyleManager.GetResource<GameObject>("CameraCanvas");
		worldCanvasPrefab = StyleManager.GetResource<GameObject>("WorldCanvas");
		eventSystemPrefab = StyleManager.GetResource<GameObject>("EventSystem");
		eventSystem = GameObject.Find("EventSystem");
		// From here on, SelectionChanged is called on viewpoint changes, even before the world
		// canvas exists.
		MainCameraManager.RegisterSelectionListener(SelectionChanged);
	}

	void InitializeCameraCanvas()
	{
		CheckEventSystem();
		cameraCanvasGO = GameObject.Find("CameraCanvas");
		if (cameraCanvasGO == null)
		{
			cameraCanvasGO = Instantiate(cameraCanvasPrefab);
			cameraCanvasGO.name = "CameraCanvas";
		}
		// The camera canvas's Canvas may sit on a child, so the search includes children; the
		// other two canvases expect it on the root object.
		cameraCanvas = (Canvas)cameraCanvasGO.GetComponentInChildren<Canvas>();
	}

	void InitializeOverlayCanvas()
	{
		CheckEventSystem();
		overlayCanvasGO = GameObject.Find("OverlayCanvas");
		if (overlayCanvasGO == null)
		{
			overlayCanvasGO = Instantiate(overlayCanvasPrefab);
			overlayCanvasGO.name = "OverlayCanvas";
		}
		overlayCanvas = (Canvas)overlayCanvasGO.GetComponent<Canvas>();
	}

	void InitializeWorldCanvas()
	{
		CheckEventSystem();
		worldCanvasGO = GameObject.Find("WorldCanvas");
		if (worldCanvasGO == null)
		{
			worldCanvasGO = Instantiate(worldCanvasPrefab);
			worldCanvasGO.name = "WorldCanvas";
		}
		worldCanvas = (Canvas)worldCanvasGO.GetComponent<Canvas>();
	}

	void CheckEventSystem()
	{
		// The cached reference is checked first, then the scene is searched by name; a prefab copy
		// is made only when nothing named "EventSystem" exists.
		if (eventSystem == null)
		{
			eventSystem = GameObject.Find("EventSystem");
			if (eventSystem == null)
			{
				eventSystem = Instantiate(eventSystemPrefab);
				eventSystem.name = "EventSystem";
			}
		}
	}

	public static GameObject GetOverlayCanvasGO()
	{
		return instance.GetMyOverlayCanvasGO();
	}

	GameObject GetMyOverlayCanvasGO()
	{
		if (overlayCanvasGO == null)
		{
			InitializeOverlayCanvas();
		}
		return overlayCanvasGO;
	}

	public static Canvas GetOverlayCanvas()
	{
		return instance.GetMyOverlayCanvas();
	}

	Canvas GetMyOverlayCanvas()
	{
		// The GameObject, not the Canvas, marks the canvas as built, so these getters return
		// whatever the component lookup found, which may be null.
		if (overlayCanvasGO == null)
		{
			InitializeOverlayCanvas();
		}
		return overlayCanvas;
	}

	public static GameObject GetCameraCanvasGO()
	{
		return instance.GetMyCameraCanvasGO();
	}

	GameObject GetMyCameraCanvasGO()
	{
		if (cameraCanvasGO == null)
		{
			InitializeCameraCanvas();
		}
		return cameraCanvasGO;
	}

	public static Canvas GetCameraCanvas()
	{
		return instance.GetMyCameraCanvas();
	}

	Canvas GetMyCameraCanvas()
	{
		if (cameraCanvasGO == null)
		{
			InitializeCameraCanvas();
		}
		return cameraCanvas;
	}


	public static Canvas GetWorldCanvas()
	{
		return instance.GetMyWorldCanvas();
	}

	Canvas GetMyWorldCanvas()
	{
		if (worldCanvasGO == null)
		{
			InitializeWorldCanvas();
		}
		return worldCanvas;
	}

	public static GameObject GetWorldCanvasGO()
	{
		return instance.GetMyWorldCanvasGO();
	}

	GameObject GetMyWorldCanvasGO()
	{
		if (worldCanvasGO == null)
		{
			InitializeWorldCanvas();
		}
		return worldCanvasGO;
	}

	void SelectionChanged(Viewpoint vp)
	{
		// Selections are ignored until the world canvas has been requested; they never create it.
		if (worldCanvasGO == null)
		{
			return;
		}
		// Places the world canvas 2.5 units straight above the viewpoint's floor transform.
		worldCanvasGO.transform.position = vp.vrFloorPos.position + (Vector3.up * 2.5f);
	}

	/// <summary>
	/// Detect if the mouse is over a UI element
	/// </summary>
	/// <returns> True if the mouse is over a UI element</returns>
	public static bool IsMouseOverGUI()
	{
		// With no active EventSystem the answer is false, and no raycast is made.
		if (EventSystem.current != null)
		{
			// On iOS and Android the check is a full raycast at Input.mousePosition; on other
			// platforms IsPointerOverGameObject is used.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				return IsPointerOverUIObject();
			}
			else
			{
				return EventSystem.current.IsPointerOverGameObject();
			}
		}
		else
		{
			return false;
		}
	}

	private static bool IsPointerOverUIObject()
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		// True when any raycaster registered with the EventSystem reports a hit at that point.
		return results.Count > 0;
	}

	/// <summary>
	/// Tests only the given canvas, which needs a GraphicRaycaster on its own GameObject; hits on
	/// other canvases are not seen.
	/// </summary>
	public static bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
	{
		//Create a Pointer Event Data with current position of the Event System.
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = screenPosition;
		//Use GraphicRaycaster, witch is Cached Graphic Raycaster - Raycasting is the process of tracing a path of a „Ray“ in the scene and calculating which objects it intersects.
		GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
		List<RaycastResult> results = new List<RaycastResult>();

		//Raycast using the Graphics Raycaster and mouse click position.
		uiRaycaster.Raycast(eventDataCurrentPosition, results);

		//IF there are results return true, if there are not return false.
		return results.Count > 0;
	}

	/// <summary>
	/// Unlike IsMouseOverGUI, this does not check EventSystem.current, so an active EventSystem is
	/// required; the list is new on each call and empty when nothing is hit.
	/// </summary>
	public static List<RaycastResult> GetListOfUIElementsUnderPointer()
	{

		//Create a Pointer Event Data with current position of the Event System.
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();

		//Raycast using the Event System and mouse position.
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

		return results;
	}
}
