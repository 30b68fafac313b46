/*
 * Passes a uGUI Button click on as an event that carries the button's own Transform, so one
 * handler can serve many buttons and tell them apart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.Events;
using System;

public class ButtonSender : MonoBehaviour
{
    [Serializable]
    public class EventSender: UnityEvent<Transform>
    {

    }
    public EventSender onCLick = new EventSender();
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => onCLick.Invoke(transform));
    }
    private void Destroy()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }




}
