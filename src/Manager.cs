/*
 * Creates action tiles from the UI buttons, keeps every tile it spawned in a list, and locks or
 * unlocks their dragging as a run starts or the player dies. The emergency button starts the run
 * by tagging the player and walking it right. The revive button reloads the current scene, places
 * a fresh player at the spawn position and points the camera at it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Manager : MonoBehaviour
{
    public GameObject movementPrefab;
    public Sprite moveRightSprite, moveLeftSprite, jumpSprite, attackSprite;
    public bool isPlaying;
    /// <summary>
    /// Only grows: Spawn adds each tile, and nothing here removes one.
    /// </summary>
    List<GameObject> movements = new List<GameObject>();
    public GameObject player;
    public GameObject deathPanel;

    public GameObject playerPrefab;
    public Vector3 spawnPos;

    private GameObject curPlayer;
    // Start is called before the first frame update
    public void Start()
    {
        player = GameObject.Find("Player"); 
    }

    public void Spawn(ActionBehaviour.ActionType type)
    {
        // Tiles appear at the world origin with their action component disabled; only the two
        // walking types get the resize handle.
        var movement = Instantiate(movementPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        movements.Add(movement);
        movement.GetComponent<ActionBehaviour>().enabled = false;
        movement.GetComponent<ActionBehaviour>().AssignType(type);
        if (type == ActionBehaviour.ActionType.MoveRight)
        {
            movement.GetComponent<SpriteRenderer>().sprite = moveRightSprite;
            movement.transform.GetChild(0).gameObject.SetActive(true); // enable resize arrow
        }
        else if (type == ActionBehaviour.ActionType.MoveLeft)
        {
            movement.GetComponent<SpriteRenderer>().sprite = moveLeftSprite;
            movement.transform.GetChild(0).gameObject.SetActive(true); // enable resize arrow
        }   
        else if (type == ActionBehaviour.ActionType.Jump)
            movement.GetComponent<SpriteRenderer>().sprite = jumpSprite;

        else
            movement.GetComponent<SpriteRenderer>().sprite = attackSprite;

    }

    public void SpawnLeftButton()
        => Spawn(ActionBehaviour.ActionType.MoveLeft);

    public void SpawnRightButton()
        => Spawn(ActionBehaviour.ActionType.MoveRight);

    public void SpawnJumpButton()
        => Spawn(ActionBehaviour.ActionType.Jump);

    public void SpawnAttackButton()
        => Spawn(ActionBehaviour.ActionType.Attack);

    public void emergencyButton()
    {
        // Starts the run: the robot walks right at two units per second until a tile changes its
        // action.
        player.tag = "Player";
        player.GetComponent<PlayerMovement>().Move(2);
        // Locks every tile still held in the list; trashed tiles remain in the list as destroyed
        // objects, which equal null and are skipped.
        foreach (var movement in movements)
            if (movement != null)
                movement.GetComponent<DragAndDrop>().SetPlaying(true);


    }


    public void playerDied()
    {
        // Unlocks the tiles so the layout can be changed after a death.
        foreach (var movement in movements)
            if (movement != null)
                movement.GetComponent<DragAndDrop>().SetPlaying(false);
    }

    public void ReviveButton()
    {
        deathPanel.SetActive(false);

        // Reloads the active scene by name, then spawns the new player and hands it to the camera,
        // which switches its target on its next LateUpdate.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

        GameObject newPlayer = Instantiate(playerPrefab, spawnPos, Quaternion.identity);

        CameraMovement cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<CameraMovement>();
        cameraMovement.dead = false;
        cameraMovement.newPlayer = newPlayer;
    }
}
