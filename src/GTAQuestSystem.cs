/*
 * Passes a quest's outcome, true for success, to any subscribers; if there are none, nothing
 * happens.
 */
using System;

public static class GTAQuestSystem
{
    public static event Action<bool> OnQuestCompleted;

    public static void QuestCompleted(bool state)
    {
        if (OnQuestCompleted != null)
        {
            OnQuestCompleted(state);
        }
    }
}
