/*
 * Types out voiced lines one character at a time, pausing and then clearing after each.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;
using TMPro;

public class EncounterText : MonoBehaviour
{
    public string[] texts;
    public float[] waitTimes;
    public string[] audioEvents;

    public TextMeshProUGUI textBox;
    public float delay = 0.1f;

    public IEnumerator ShowTextsWithAudio()
    {
        // audioEvents and waitTimes are read at the same index, so each needs at least
        // texts.Length entries.
        for (int i = 0; i < texts.Length; i++)
        {
            string fullText = texts[i];

            RuntimeManager.PlayOneShot(audioEvents[i]);

            // Takes Length+1 steps, so it starts empty and ends on the full line.
            for (int j = 0; j <= fullText.Length; j++)
            {
                textBox.text = fullText.Substring(0, j);

                yield return new WaitForSeconds(delay);
            }

            yield return new WaitForSeconds(waitTimes[i]);

            textBox.text = "";
        }
    }

}
