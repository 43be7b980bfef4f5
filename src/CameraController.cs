using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public List<Transform> targets;
    public Vector3 offset;
    private Vector3 velocity;
    public Vector3 centerPoint;
    public Vector3 newPosition;
    private float smoothTime = 0.5f;

    void Start()
    {//finds all players than on lvl loaded
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        // Players are only added here when exactly two exist at Start. Otherwise targets keeps
        // whatever it was given, for example by PlayerJoiningGUI.
        if (players.Length == 2)
        {
            for (int i = 0; i < players.Length; i++)
            {
                targets.Add(players[i].transform);
            }
        }
    }
    private void LateUpdate()
    {
        if (targets.Count > 0)//if 2 players are playing camera strafes to center point between players
        {
            centerPoint = GetCenterPoint();
            // The camera pulls back as the players spread apart. A 10-unit x gap lowers it by 1
            // and moves it back by 2, relative to offset.
            newPosition = centerPoint + offset + new Vector3(0, -GetGreatestDistance() / 10, -GetGreatestDistance() / 5);
            transform.position = Vector3.SmoothDamp(transform.position, newPosition, ref velocity, smoothTime);
        }
    }

    /// <summary>
    /// Only the x extent is returned, so vertical separation never widens the view.
    /// </summary>
    float GetGreatestDistance()//distance between players
    {
        var bounds = new Bounds(targets[0].position, Vector3.zero);

        for (int i = 0; i < targets.Count; i++)
        {
            bounds.Encapsulate(targets[i].position);
        }

        return bounds.size.x;

    }

    Vector3 GetCenterPoint()//point between players
    {
        if (targets.Count == 1)
        {//if its 1 player game there is no mid point
            return targets[0].position;
        }

        var bounds = new Bounds(targets[0].position, Vector3.zero);

        for (int i = 0; i < targets.Count; i++)
        {
            bounds.Encapsulate(targets[i].position);
        }

        return bounds.center;

    }
}
