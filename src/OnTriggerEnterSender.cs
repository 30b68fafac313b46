/*
 * Turns trigger contacts from the player's hierarchy, meaning a root tagged "Player", into events
 * that carry the touching collider's Transform. Enter, exit and stay share one cooldown timestamp,
 * so any event that fires holds off all three for _timeNextEnter seconds. _countSender also caps
 * how many enters can fire.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class OnTriggerEnterSender : MonoBehaviour
{
    /// <summary>
    /// The most player entries that may fire onEnter. A value of 0 turns onEnter off.
    /// </summary>
    [SerializeField]
    private float _countSender = 0;
    private float _tempCountSender = 0;

    [Serializable]
    public class EventOnEnter : UnityEvent<Transform>
    {

    }
    public EventOnEnter onEnter = new EventOnEnter();

    [Serializable]
    public class EventOnExit : UnityEvent<Transform>
    {

    }

    public EventOnExit onExit = new EventOnExit();

    [Serializable]
    public class EventOnStay : UnityEvent<Transform>
    {

    }
    public EventOnStay onStay = new EventOnStay();

    [SerializeField]
    private bool _isPlayer = true;

    private const string tagPlayer = "Player";

    [SerializeField]
    private float _timeNextEnter = 5;
    private float _lastTime;
    private void OnEnable()
    {
    }
    void OnTriggerEnter(Collider other)
    {

        if (enabled && _countSender != 0 && _isPlayer && other.transform.root.CompareTag(tagPlayer))
        {
            if (_tempCountSender < _countSender)
            {
                // _lastTime of 0 means nothing has fired yet. Example with _timeNextEnter 5: an
                // enter that fires at t=10 blocks stay and exit events until t=15.
                if (_lastTime == 0 || Time.time - _lastTime >= _timeNextEnter)
                {
                    _lastTime = Time.time;
                    onEnter.Invoke(other.transform);
                }
            }
            // This counts even when the cooldown blocked the event, so a blocked entry still uses
            // up an allowance.
            _tempCountSender++;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (enabled && _isPlayer && other.transform.root.CompareTag(tagPlayer))
        {
            if (_lastTime == 0 || Time.time - _lastTime >= _timeNextEnter)
            {
                _lastTime = Time.time;
                onExit.Invoke(other.transform);
            }
        }

    }
    void OnTriggerStay(Collider other)
    {
        if (enabled && _isPlayer && other.transform.root.CompareTag(tagPlayer))
        {
            if (_lastTime == 0 || Time.time - _lastTime >= _timeNextEnter)
            {
                _lastTime = Time.time;
                onStay.Invoke(other.transform);
            }
        }

    }
}
