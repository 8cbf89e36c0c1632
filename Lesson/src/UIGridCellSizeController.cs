/*
 * Keeps a GridLayoutGroup's cell size equal to a reference rect's size every frame, in the editor
 * too. When the screen is taller than wide, it switches to a secondary reference and constraint
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIGridCellSizeController : MonoBehaviour {

    public RectTransform gridElementRef;
    public RectTransform secondaryGridElementRefForVerticalLayout;
    public int constraintForGridOnVertical;

    private GridLayoutGroup myGrid;
    private int waitCount;

	// Use this for initialization
	void Start () {
        if(gridElementRef == null){
            Debug.LogError("No reference element set to grid cell size controller. Disabling self.");
            this.enabled = false;
        }

        myGrid = this.gameObject.GetComponent<GridLayoutGroup>();
        if(myGrid == null){
            Debug.LogError("No grid on grid cell size controller game object. Disabling self.");
            this.enabled = false;
            return;
        }

        // Portrait orientation is checked once here for the constraint count, while Update
        // rechecks it every frame for the cell size.
        if(Screen.height > Screen.width && secondaryGridElementRefForVerticalLayout != null){
            myGrid.constraintCount = constraintForGridOnVertical;
        }
	}

    /// <summary>
    /// Skips that many Update calls before resizing again, so SetWaitCount(2) leaves the next two
    /// frames untouched.
    /// </summary>
    public void SetWaitCount(int wait){
        waitCount = wait;
    }

	// Update is called once per frame
	void Update () {
        if (waitCount > 0)
        {
            waitCount--;
            return;
        }
       
        myGrid.cellSize = gridElementRef.rect.size;

        if(Screen.height > Screen.width && secondaryGridElementRefForVerticalLayout != null){
            myGrid.cellSize = secondaryGridElementRefForVerticalLayout.rect.size;
        }
	}
}
