/*
 * Shows a countdown as mm:ss in a text, lowered and clamped at zero each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimerBomb : MonoBehaviour
{
    [SerializeField]
    private Text _text;
    private float _time;

    public bool StatusDoneCorutineTimer { get; private set; } = true;

    void Update()
    {
        _time = Mathf.Max(0, _time - Time.deltaTime);
        ShowTime();
    }
    private void ShowTime()
    {
        // The time is truncated to whole seconds, so 125.7 shows as "02:05".
        _text.text = string.Format("{0:00}:{1:00}", (int)_time / 60, (int)_time % 60);
    }
    public void SetNewTime(float time)
    {
        _time = time;
        ShowTime();
    }
    public IEnumerator DecreaseTime(float seconds)
    {
        StatusDoneCorutineTimer = false;
        // Spreads the cut over ten steps 0.1 s apart, about one second in all, with the status
        // flag false meanwhile. The clamp at zero waits for the next Update.
        for (int i = 0; i < 10; i++)
        {
            _time -= seconds / 10;
            yield return new WaitForSeconds(0.1f);
        }
        StatusDoneCorutineTimer = true;
    }
}
