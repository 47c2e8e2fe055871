using UnityEngine;

public class DragAndDrop : MonoBehaviour
{
    /// <summary>
    /// Hides Component.transform with a cached reference set in Awake.
    /// </summary>
    private Transform transform;
    private Vector2 offset;

    public Sprite trashBinClose;
    private bool playing;

    void Awake()
    {
        transform = GetComponent<Transform>();
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseDrag()
    {
        // While the robot is running, tiles can't be moved.
        if (playing)
            return;
        transform.position = GetMousePos() + offset;
    }

    private void OnMouseDown()
    {
        if (playing)
            return;
        // Keeps the grab point under the cursor so the tile doesn't snap its centre to the mouse.
        offset = new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y) - GetMousePos();
    }

    private Vector2 GetMousePos()
    {
        Vector2 mousePosition = Input.mousePosition;
        // Assumes an orthographic main camera; z is dropped by the conversion to Vector2.
        return Camera.main.ScreenToWorldPoint(mousePosition);
    }

    private void OnMouseUp()
    {
        if (playing)
            return;
        Debug.Log("MouseUp");
        TrashBin trashbin = GameObject.Find("TrashBin").GetComponent<TrashBin>();
        // Deletes the tile only if the bin currently holds this tile when the mouse is released.
        if(trashbin.itemInTrashBin == this.gameObject)
        {
            Destroy(this.gameObject);

            //set the trashBin to a close image
            trashbin.GetComponent<SpriteRenderer>().sprite = trashBinClose;
            // Cleared because the destroyed tile will not send a trigger exit.
            trashbin.itemInTrashBin = null;
        }
    }

    public void SetPlaying(bool p)
    {
        playing = p;
    }
}
