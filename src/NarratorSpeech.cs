/*
 * Plays an opening narration, then a timed transition into the scene at build index 2. Start
 * checks that the three parallel arrays match, hides the frame and the white background, and
 * launches ShowTextsWithAudio. That coroutine types each line with its audio event, then shows the
 * frame and then the background. FadeOutWhiteBG runs alongside as its own coroutine, fades the
 * background to transparent, hides the canvas and loads the next scene.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NarratorSpeech : MonoBehaviour
{
    public string[] texts;
    public float[] waitTimes;
    public string[] audioEvents;

    public TextMeshProUGUI textBox;
    public float delay = 0.1f;
    public GameObject frame0000;
    public GameObject whiteBG;
    public GameObject canvas;

    private SpriteRenderer frameRenderer;
    private Image whiteBGImage;

    void Start()
    {
        // On a mismatch nothing is hidden and the narration never starts.
        if (texts.Length != waitTimes.Length || texts.Length != audioEvents.Length)
        {
            Debug.LogError("Het aantal teksten, wachttijden en audio events komt niet overeen!");
            return;
        }

        if (frame0000 != null)
        {
            frame0000.SetActive(false);
            frameRenderer = frame0000.GetComponent<SpriteRenderer>();
        }

        if (whiteBG != null)
        {
            whiteBG.SetActive(false);
            whiteBGImage = whiteBG.GetComponent<Image>();
            if (whiteBGImage != null)
            {
                // Sets full opacity so the later fade begins from an opaque background.
                Color color = whiteBGImage.color;
                color.a = 1f;
                whiteBGImage.color = color;
            }
        }

        StartCoroutine(ShowTextsWithAudio());
    }

    public IEnumerator ShowTextsWithAudio()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            string fullText = texts[i];

            RuntimeManager.PlayOneShot(audioEvents[i]);

            for (int j = 0; j <= fullText.Length; j++)
            {
                textBox.text = fullText.Substring(0, j);

                yield return new WaitForSeconds(delay);
            }

            // Unlike EncounterText, the box is not cleared, so the last line stays on screen
            // through the transition.
            yield return new WaitForSeconds(waitTimes[i]);
        }

        if (frame0000 != null)
        {

            frame0000.SetActive(true);
            Debug.Log("frame0000 geactiveerd.");

            // Controleer of frameRenderer bestaat en wacht til frame_0000 klaar is met de fade
            if (frameRenderer != null)
            {
                // The 2 s wait happens only when frame0000 has a SpriteRenderer.
                yield return new WaitForSeconds(2.0f);
            }
        }

        if (whiteBG != null)
        {
            yield return new WaitForSeconds(3.0f);
            whiteBG.SetActive(true);

            // Started, not yielded, so the frame is hidden and the log runs right away while the
            // fade continues.
            StartCoroutine(FadeOutWhiteBG());

            if (frame0000 != null)
            {
                frame0000.SetActive(false);
            }

            Debug.Log("WhiteBG is nu zichtbaar.");
        }

        Debug.Log("Alle teksten, audio en animaties zijn afgerond, WhiteBG is nu zichtbaar!");
    }

    private IEnumerator FadeOutWhiteBG()
    {
        float fadeDuration = 2.0f;
        float startAlpha = whiteBGImage.color.a;
        float endAlpha = 0f;

        float timeElapsed = 0f;
        while (timeElapsed < fadeDuration)
        {
            Color color = whiteBGImage.color;
            // Alpha falls linearly over 2 s, e.g. 1 s in gives Lerp(1, 0, 0.5) = 0.5.
            color.a = Mathf.Lerp(startAlpha, endAlpha, timeElapsed / fadeDuration);
            whiteBGImage.color = color;
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        // The loop can end just short of zero, so alpha is set to exactly 0 here.
        Color finalColor = whiteBGImage.color;
        finalColor.a = endAlpha;
        whiteBGImage.color = finalColor;

        if (canvas != null)
        {
            canvas.SetActive(false);
            Debug.Log("Canvas is nu uitgeschakeld na fade-out.");
        }

        SceneManager.LoadScene(2);
    }
}
