/*
 * Carries one action per tile and, when a collider tagged Player enters its trigger, runs that
 * action on the player's PlayerMovement: walking left or right at two units per second, jumping or
 * attacking.
 */
using UnityEngine;

public class ActionBehaviour : MonoBehaviour
{
    public enum ActionType
    {
        MoveLeft,
        MoveRight,
        Jump,
        Attack
    }

    public ActionType type;

    public void AssignType(ActionType t)
    {
        type = t;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        var go = collider.gameObject;
        if (go.tag != "Player")
            return;
        var player = go.GetComponent<PlayerMovement>();
        switch (type)
        {
            case ActionType.MoveLeft:
                // Move sets a lasting velocity, so the robot keeps walking after it leaves the
                // tile.
                player.Move(-2);
                break;

            case ActionType.MoveRight:
                player.Move(2);
                break;

            case ActionType.Jump:
                player.Jump();
                break;

            case ActionType.Attack:
                player.Attack();
                break;
        }
    }
}
