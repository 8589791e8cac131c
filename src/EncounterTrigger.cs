/*
 * Reports this volume's encounter to the player whenever any collider enters it.
 */
using UnityEngine;

public class EncounterTrigger : MonoBehaviour
{
    public PlayerController Player;
    public Encounters Encounter;

    void OnTriggerEnter(Collider other)
    {
        Player.TrackEncounter(Encounter);
    }
}
