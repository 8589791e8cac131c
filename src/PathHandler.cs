/*
 * Keeps PlayerController.OnPath true while the Player-tagged collider is inside this trigger.
 */
using UnityEngine;

public class PathHandler : MonoBehaviour
{
    public PlayerController Player;
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Set on every stay callback, so it holds while the player remains inside.
            Player.OnPath = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player.OnPath = false;
        }
    }
}
