/*
 * Counts a quest's time down each frame and reports a failure at zero. Completing, either way,
 * disables the component so it reports only once, then raises the static quest event.
 */
using UnityEngine;

public class BaseQuest : MonoBehaviour
{
    public float time;

    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0)
        {
            time = 0;
            Completed(false);
        }
    }
    public void Completed(bool state)
    {
        enabled = false;
        GTAQuestSystem.QuestCompleted(state);
    }
    public void DecreasedTime(float seconds)
    {
        time -= seconds;
    }
}
