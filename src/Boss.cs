using UnityEngine;

/// <summary>
/// The boss of every tenth level, where the finish is hidden: its death ends the level.
/// </summary>
public class Boss : MonsterBase
{
    public override void KillMonster()
    {
        if (!IsLive)
            return;
        base.KillMonster();
        Player.Instance.FinishBossMap();
    }

    public override void KillMonster2()
    {
        if (!IsLive)
            return;
        base.KillMonster2();
        Player.Instance.FinishBossMap();
    }
}
