/*
 * Drives an AI bike. init picks one of the three waypoint lines at random. Each physics step it
 * steers toward that line's point at the bike's current cursor, holds full throttle, and brakes on
 * bend points above bendBrakeSpeed.
 */
using UnityEngine;

public class AIControl : MonoBehaviour
{
    public float bendBrakeSpeed = 110f;

    private MotorController moto;

    private Vector3[] road;

    public void init()
    {
        moto = GetComponent<MotorController>();
        getCurrentRoad();
    }

    public void getCurrentRoad()
    {
        Vector3[][] roads = { moto.mWayPoints, moto.lWayPoints, moto.rWayPoints };
        road = roads[Random.Range(0, 3)];
    }

    void FixedUpdate()
    {
        // Does nothing before the countdown ends or while crashed.
        if (!GameController.instance.startRace || moto.isCrash)
        {
            return;
        }
        Vector3 target = transform.InverseTransformPoint(road[moto.currentTargetCursor]);
        moto.steer = Mathf.Clamp(Mathf.Atan2(target.x, target.z) * 2f, -1f, 1f);
        moto.accel = 1f;
        moto.brake = moto.isBendRoad[moto.currentTargetCursor] && moto.speed > bendBrakeSpeed;
    }
}
