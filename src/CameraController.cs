/*
 * Eases the camera after the player, keeping the offset the camera had at start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform Player;
    public float LerpSpeed;
    private Vector3 startPos;

    void Start()
    {
        startPos = transform.position;

    }

    void Update()
    {
        Vector3 targetPos = new Vector3(startPos.x + Player.position.x, startPos.y + Player.position.y, startPos.z + Player.position.z);
        // Each frame closes LerpSpeed × deltaTime of the gap, e.g. 5 × 0.02 = 10% of the remaining
        // distance.
        transform.position = Vector3.Lerp(transform.position, targetPos, LerpSpeed * Time.deltaTime);
    }
}
