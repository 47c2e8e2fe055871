/*
 * Tracks which Movement-tagged tile overlaps the bin, opening the bin and tinting the tile
 * half-transparent while it is over it; DragAndDrop destroys that tile when it is released there.
 */
using UnityEngine;


public class TrashBin : MonoBehaviour
{
    public GameObject itemInTrashBin;
    
    public Sprite trashBinOpen;
    public Sprite trashBinClose;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("enterTrigger");
        if (collision.GetComponent<Collider2D>().CompareTag("Movement"))
        {
            this.gameObject.GetComponent<SpriteRenderer>().sprite = trashBinOpen;
            // Only the latest tile to enter is remembered, and any Movement-tagged exit clears it.
            itemInTrashBin = collision.gameObject;
            itemInTrashBin.GetComponent<SpriteRenderer>().color = new Color(0f, 0.596f, 1f, 0.5f);
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponent<Collider2D>().CompareTag("Movement"))
        {
            this.gameObject.GetComponent<SpriteRenderer>().sprite = trashBinClose;
            // Restores the leaving tile to full opacity in the same tint.
            collision.GetComponent<SpriteRenderer>().color = new Color(0f, 0.596f, 1f, 1f);
            itemInTrashBin = null;
        }
    }


   
}
