/*
 * Moves the player by steering a target point with the mouse and pushing it forward in z with
 * Space, while the body eases toward that point. Speeds depend on OnPath, which path triggers set.
 * Off the path a timer runs down, and at zero the record of seen encounters is cleared so triggers
 * can fire again. TrackEncounter passes an encounter to EncounterManager only the first time it is
 * reported since the last clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;

public class PlayerController : MonoBehaviour
{
    public float OffPathSpeed = 5f;
    public float OnPathSpeed = 2.5f;
    public float LerpSpeed = .1f;

    public float OffPathForward = 5f;
    public float OnPathForward = 7.5f;

    public float OffPathTimerMax = 3f;
    [HideInInspector]
    public bool OnPath;

    public EncounterManager EncounterManager;

    public Spline Spline1;
    public Spline Spline2;

    public float XBounds;
    public float YBounds;

    private float timer;

    private Vector3 targetPos;
    private List<Encounters> encounterList = new List<Encounters>();

    void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        // The target's z starts at 0, not at the current z.
        targetPos = new Vector3(transform.position.x, transform.position.y, 0);
        timer = OffPathTimerMax;
    }

    void Update()
    {
        CheckTimer();

        // Mouse deltas are clamped to length 1, and z stays 0, so only x and y change here.
        Vector3 input = Vector3.ClampMagnitude(new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")), 1);
        float speed = OnPath ? OnPathSpeed : OffPathSpeed;
        targetPos += input * (Time.deltaTime * speed);
        if (Input.GetKey(KeyCode.Space))
        {
            targetPos.z += OnPath ? (OnPathForward * Time.deltaTime) : (OffPathForward * Time.deltaTime);
        }
        // LerpSpeed is a per-frame fraction, e.g. 0.1 closes a tenth of the gap each frame.
        transform.position = Vector3.Lerp(transform.position, targetPos, LerpSpeed);
    }

    void TowardsSpline()
    {
        float3 nearestPoint;
        float nearestTime;
        SplineUtility.GetNearestPoint(Spline1, targetPos, out nearestPoint, out nearestTime);

        float3 nearestPoint2;
        float nearestTime2;
        SplineUtility.GetNearestPoint(Spline2, targetPos, out nearestPoint2, out nearestTime2);
    }

    void CheckTimer()
    {
        // Timer timing
        if (OnPath)
        {
            timer = OffPathTimerMax;
        }
        else
        {
            timer -= Time.deltaTime;
        }

        // After OffPathTimerMax seconds off the path (3 by default), the list is cleared, and
        // again every frame until the player is back on the path.
        if (timer <= 0)
        {
            encounterList.Clear();
        }
    }

    public void TrackEncounter(Encounters encounter)
    {
        if (encounterList.Contains(encounter))
        {
            return;
        }

        encounterList.Add(encounter);
        EncounterManager.ExecuteEncounter(encounter);
    }
}
