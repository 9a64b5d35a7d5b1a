using UnityEngine;
using UnityEngine.UI;

public class GridContentScript : MonoBehaviour {

    public int rows;                // Number of rows.
    public int cols;               // Number of columns.
    public GameObject inputFieldPrefab;     // Prefab to instantiate for each grid unit.


    // Use this for initialization
    void Start () {
        RectTransform rectCont = this.gameObject.GetComponent<RectTransform>();
        GridLayoutGroup grid = this.gameObject.GetComponent<GridLayoutGroup>();
        // Divides the container evenly; rows or cols of 0 gives an infinite cell size.
        grid.cellSize = new Vector2((float)rectCont.rect.width / (float)cols, (float)rectCont.rect.height / (float)rows);
        for (int y = 0; y < rows; y++) {
            for (int x = 0; x < cols; x++) {
                GameObject instance = GameObject.Instantiate(inputFieldPrefab);
                instance.transform.SetParent(this.gameObject.transform, false);
            }
        }
    }
}
