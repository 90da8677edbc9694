/// <summary>
/// Menu action that fades in with PlaneFader, then fades out from the fade-in's callback, each
/// taking half of duration.
/// </summary>
public class FadeInOut : Helper.UI.MenuAction
{
	public float duration = 1;

	public override void Execute()
	{
		base.Execute();
		float div = duration / 2;

		Helper.Utilities.PlaneFader.instance.FadeIn( div, () => Helper.Utilities.PlaneFader.instance.FadeOut( div ) );
	}
}
