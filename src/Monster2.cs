using UnityEngine;

/// <summary>
/// A shelled monster. A stomp turns it into a still, harmless shell; touching or stomping a still
/// shell kicks it, and it rolls away from the player and is harmful again.
/// </summary>
public class Monster2 : MonsterBase
{
    public Monster2State State;
    public LayerMask GroundMask;
    [SerializeField] float _speed = 6f;
    [SerializeField] float _fallSpeed = 5f;
    private float _direct = 1;
    private float _kickTime;

    protected override void OnEnable()
    {
        base.OnEnable();
        State = Monster2State.Move;
        CanKillPlayer = true;
    }

    void Update()
    {
        if (!IsLive || State != Monster2State.CicleMove)
            return;
        // Harmless for a moment after the kick, so it can roll clear of the player.
        _kickTime += Time.deltaTime;
        if (_kickTime > 0.2f)
        {
            CanKillPlayer = true;
        }
        _direct = GroundSlider.Slide(transform, GroundMask, _direct, _speed, _fallSpeed);
    }

    public override void KillMonster()
    {
        if (!IsLive)
            return;
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.EnemyStomp);
        Player.Instance.SmallJump();
        if (State == Monster2State.Cicle)
        {
            ChangeToCicleStage();
        }
        else
        {
            State = Monster2State.Cicle;
            CanKillPlayer = false;
        }
    }

    public void ChangeToCicleStage()
    {
        if (State != Monster2State.Cicle)
            return;
        State = Monster2State.CicleMove;
        CanKillPlayer = false;
        _kickTime = 0;
        _direct = transform.position.x < Player.Instance.transform.position.x ? -1 : 1;
    }
}
