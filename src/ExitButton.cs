/*
 * Closes the application; in the editor only the log appears.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
        Debug.Log("Game is exiting");
    }
}
