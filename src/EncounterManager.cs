/*
 * Defines the encounter kinds and maps each one, when PlayerController reports it, to an
 * EncounterText sequence that runs as a coroutine on this component.
 */
using UnityEngine;

public enum Encounters
{
    Bloem,
    Muzikant,
    Straat,
    Plankton,
    Kwal,
    Zeepaardjes,
    Visje,
}
public class EncounterManager : MonoBehaviour
{
    public PlayerController Player;
    public Animator Animator;


    public EncounterText KwalText;
    public EncounterText PlanktonText;
    public EncounterText ZeepaardjesText;
    public EncounterText VisjeText;

    public void ExecuteEncounter(Encounters encounter)
    {
        // Bloem, Muzikant and Straat fall through to default, so they play nothing.
        switch (encounter)
        {
            case Encounters.Plankton:
                // Each case starts a new coroutine without stopping earlier ones, so sequences can
                // overlap.
                StartCoroutine(PlanktonText.ShowTextsWithAudio());
                break;
            case Encounters.Kwal:
                StartCoroutine(KwalText.ShowTextsWithAudio());
                break;
            case Encounters.Zeepaardjes:
                StartCoroutine(ZeepaardjesText.ShowTextsWithAudio());
                break;
            case Encounters.Visje:
                StartCoroutine(VisjeText.ShowTextsWithAudio());
                break;
            default:
                break;
        }
    }
}
