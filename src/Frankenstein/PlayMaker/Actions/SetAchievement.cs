/*
 * PlayMaker action that validates the first achievement whose name equals achievementName and then
 * returns. When no name matches, it validates the database's first achievement instead.
 */
using HutongGames.PlayMaker;

namespace Frankenstein.PlayMaker.Actions
{
    public class SetAchievement : FsmStateAction
    {
        public FsmString achievementName;

        public override void OnEnter()
        {
            base.OnEnter();

            foreach (var a in AchievementsDatabase.achievementsDatabase.allAchievements)
            {
                if (a.name == achievementName.Value)
                {
                    a.Validate();
                    return;
                }
            }

            // por defecto desbloqueamos el primer logro
            AchievementsDatabase.achievementsDatabase.allAchievements[0].Validate();
        }
    }
}
