/*
 * Lets the handle on a walking tile stretch it sideways. Each drag frame adds the mouse's
 * horizontal movement to the tile's x scale, with a floor of 0.5, and gives the handle the inverse
 * x scale so it keeps its own width.
 */
using UnityEngine;

public class Resize : MonoBehaviour
{
    private Vector2 offset, prePos;
    public GameObject movement;

    private void OnMouseDown()
    {
        offset = new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y) - GetMousePos();
        prePos = GetMousePos();
    }

    private void OnMouseDrag()
    {
        ActionBehaviour.ActionType actionType = movement.GetComponent<ActionBehaviour>().type;
       
        if (actionType == ActionBehaviour.ActionType.Jump || actionType == ActionBehaviour.ActionType.Attack)
            return;

        Vector2 curMouseP = GetMousePos();

        float diff = curMouseP.x - prePos.x;
        Debug.Log(diff);
        // Example: at scale 1.0 a drag of 0.3 to the right gives 1.3 and a handle scale of about
        // 0.77. At 0.6, a drag of 0.3 to the left would give 0.3, so 0.5 is used.
        if (movement.transform.localScale.x + diff < 0.5f)
        {
            movement.transform.localScale = new Vector3(0.5f, movement.transform.localScale.y, movement.transform.localScale.z);
        }
        else
        {
            movement.transform.localScale = new Vector3(movement.transform.localScale.x + diff, movement.transform.localScale.y, movement.transform.localScale.z);
        }

        transform.localScale = new Vector3(1 / movement.transform.localScale.x, transform.localScale.y, transform.localScale.z);

        prePos = curMouseP;
    }

    private Vector2 GetMousePos()
    {
        Vector2 mousePosition = Input.mousePosition;
        return Camera.main.ScreenToWorldPoint(mousePosition);
    }
}
