/*
 * Moves a GameObject back and forth with iTween between a start point and an end point offset by
 * distance along one screen axis, optionally turning it to face that axis. Awake records the start
 * from the transform when a direction is set, OnEnable restarts the motion, and
 * ChangePositionAndDirection restarts it from a new point and direction. isLocal selects local or
 * world space for reading, placing and tweening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenPoint : MonoBehaviour
{
    public enum eDirection { None, Top, Left, Bottom, Right };

    public eDirection direction = eDirection.None;
    public Vector3 startPos;
    public Vector3 endPos;
    public float delay = 0.0f;

    public float time = 1f;
    public float distance = 20.0f;
    public iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;
    public bool isLocal = true;
    public bool bRotate = true;

    void Awake()
    {
        if (direction != eDirection.None)
        {
            if (isLocal)
                startPos = transform.localPosition;
            else
                startPos = transform.position;
        }
    }

    void OnEnable()
    {
        ChangePositionAndDirection(startPos, direction);
    }

    public void ChangePositionAndDirection(Vector3 pos, eDirection dir)
    {
        StartCoroutine(ChangePositionAndDirectionDelay(pos, dir));
    }

    public IEnumerator ChangePositionAndDirectionDelay(Vector3 pos, eDirection dir)
    {
        // Clears any running tween on this object so the new ping-pong does not overlap an old
        // one; the yield delays the rest by one frame.
        iTween.Stop(gameObject);
        yield return null;

        startPos = pos;
        direction = dir;
        

        if (isLocal)
            transform.localPosition = startPos;
        else
            transform.position = startPos;

        // Example: startPos (0,0,0), Top, distance 20 gives endPos (0,20,0); with None, endPos
        // keeps its previous value.
        switch (direction)
        {
            case eDirection.Top:
                endPos = new Vector3(startPos.x, startPos.y + distance, startPos.z);
                break;
            case eDirection.Left:
                endPos = new Vector3(startPos.x - distance, startPos.y, startPos.z);
                break;
            case eDirection.Bottom:
                endPos = new Vector3(startPos.x, startPos.y - distance, startPos.z);
                break;
            case eDirection.Right:
                endPos = new Vector3(startPos.x + distance, startPos.y, startPos.z);
                break;
        }

        if(bRotate)
        {
            // Sets rotation about Z in world space even when isLocal is true; None leaves rotation
            // unchanged.
            switch (direction)
            {
                case eDirection.Top:
                    transform.rotation = Quaternion.Euler(Vector3.forward * 90);
                    break;
                case eDirection.Left:
                    transform.rotation = Quaternion.Euler(Vector3.forward * 180);
                    break;
                case eDirection.Bottom:
                    transform.rotation = Quaternion.Euler(Vector3.forward * -90);
                    break;
                case eDirection.Right:
                    transform.rotation = Quaternion.Euler(Vector3.forward * 0);
                    break;
            }
        }

        // The pingPong loop repeats between startPos and endPos until stopped.
        iTween.MoveTo(gameObject, iTween.Hash("position", endPos, "time", time,
                "easetype", easeType, "islocal", isLocal, "delay", delay, "looptype", iTween.LoopType.pingPong));
    }
}
