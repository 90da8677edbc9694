/*
 * Launches the assigned FictionStory on trigger enter and kills it on exit.
 */
using FictionEngine.Engine;
using Helper.UI;
using UnityEngine;

public class StoryTriggerEvent : TriggerEvent
{
    public FictionStory story;

    public override void OnCustomTriggerEnter()
    {
        story.Launch();
    }

    public override void OnCustomTriggerExit()
    {
        story.Kill();
    }
}
