/*
 * Drives a side-scrolling platformer character. Each frame, Update reads keyboard and on-screen
 * button input, speeds up or slows the horizontal speed, and moves the transform by hand after a
 * box cast checks for walls. It also runs physics casts for ground, head blocks, stomps and body
 * contacts. CheckBody sorts contacts by collider tag into damage, pickups, checkpoints, level
 * finish and the balloon and cloud bonus transitions, while Down and SetEnterPipeState handle
 * pipes. SetBigBounds sizes every cast box, so it must run before those casts are used. The flags
 * IsLive, IsPlaying, IsThrought, IsProtecting and IsImmortal are shared by death, continue, star
 * and protection logic and gate most other methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
public class Player : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; if more than one Player wakes, the last one to run Awake is
    /// kept.
    /// </summary>
    public static Player Instance;
    /// <summary>
    /// Turns on the debug keys B, M, F, P, A and L handled in Update.
    /// </summary>
    public bool IsTesting;
    public ParticleSystem Swimbubble;
    public SkeletonDataAsset[] SpineAssets;
    public SkeletonAnimation SpineAnimation;
    public PlayerAnimationName AnimationName;

    /// <summary>
    /// Set at the end of every Update while not grounded; Update clears it only when grounded with
    /// vertical velocity at or below zero, and SmallJump also clears it.
    /// </summary>
    public bool IsJumping;
    /// <summary>
    /// Set by a ground jump. It is cleared by the second Jump press, by the held-jump boost, or by
    /// hitting a block from below.
    /// </summary>
    public bool DoubleJump;
    /// <summary>
    /// Set only by a ground jump and required by PressJump's boost. The double jump and block hits
    /// clear it.
    /// </summary>
    public bool JumpHigher;
    /// <summary>
    /// True during scripted transitions (pipe, balloon, cloud exit). Update returns early while it
    /// is set, so no input, casts or boundary logic run.
    /// </summary>
    public bool IsThrought;
    public bool CanHitBox;
    public bool IsGrounded;
    /// <summary>
    /// True while the small skeleton and collider (index 0) are active. KillPlayer kills at once
    /// when it is true and shrinks the player when it is false.
    /// </summary>
    public bool IsSmall;
    /// <summary>
    /// Switches Jump and PressJump to swim forces. It is set when entering a bonus level that has a
    /// "water" object and cleared by SetExitPipeState.
    /// </summary>
    public bool IsWater;
    public bool IsLive;
    public bool IsPlaying;
    /// <summary>
    /// Either flag makes KillPlayer return early. IsImmortal also makes monster contact kill the
    /// monster.
    /// </summary>
    public bool IsProtecting;
    public bool IsImmortal;
    public bool IsAttacking;
    /// <summary>
    /// Granted by a Flower while big or by SetAttackState. KillPlayer and a non-big ResetPlayer
    /// remove it.
    /// </summary>
    public bool CanAttack;
    /// <summary>
    /// Set by the on-screen attack button. While held, it multiplies movement by 1.5; attacking
    /// itself is triggered by the Ctrl keys in Update.
    /// </summary>
    public bool IsAttackButtonPress;

    public LayerMask GroundMask;
    public LayerMask MonsterLayer;
    public LayerMask BodyMask;
    
    /// <summary>
    /// Index 0 is the small form and index 1 the big form; SetBigBounds indexes both this array and
    /// SpineAssets with the same number.
    /// </summary>
    public BoxCollider2D[] Colliders;
    /// <summary>
    /// Every Collider2D on the objects in Colliders, gathered in Start so SetCollider can switch
    /// them all together.
    /// </summary>
    public List<Collider2D> AllCollider = new List<Collider2D>();

    /// <summary>
    /// Derived in SetBigBounds from the active collider: ColliderSize is the side wall-check box,
    /// HeaderBoxSize the head and feet box, and BodyBoxSize the contact box.
    /// </summary>
    public Vector2 ColliderSize, HeaderBoxSize, BodyBoxSize;
    /// <summary>
    /// Current horizontal speed. The decay clamps it at zero, so direction comes only from
    /// IsMoveLeft.
    /// </summary>
    public float Speed = 5f;
    /// <summary>
    /// Current speed cap. It is swapped to MaxSpeedWater in a water bonus level and back to
    /// MaxSpeedNormal on exit, continue or reset.
    /// </summary>
    public float MaxSpeed = 5f;
    public float MaxSpeedNormal = 5f;
    public float MaxSpeedWater = 5f;
    /// <summary>
    /// Added to Speed on each frame a direction is held; airborne decay removes a fifth of it per
    /// frame.
    /// </summary>
    public float SpeedRate = 5f;
    public float JumpForce = 300f;
    public float JumpWaterForce = 30f;
    /// <summary>
    /// Margin used in every box size; with 0.1 the head box is 0.4 high and 0.2 narrower than the
    /// collider.
    /// </summary>
    public float PaddingBottom = 0.1f;
    public bool IsMoveLeft;
    public int hitCount;
    public Rigidbody2D Rigd;

    /// <summary>
    /// The "enter" or "exit" pipe trigger the player currently overlaps, or null; Down does nothing
    /// while it is null.
    /// </summary>
    public GameObject BonusLevel;
    private RaycastHit2D _hit;
    /// <summary>
    /// Only the y component of _topPosition is ever set, so the head probe sits straight above the
    /// pivot.
    /// </summary>
    private Vector2 _topPosition, _centerLeftPosition, _centerRightPosition, _centerPosition;
    /// <summary>
    /// Set by ButtonLeft and ButtonRight and combined with the arrow keys in Update.
    /// </summary>
    private bool _isLeftDown, _isRightDown;

    // Detecct monster
    private RaycastHit2D[] hits;
    /// <summary>
    /// Shared result slot reused by CheckHeader and CheckBody; each cast overwrites it.
    /// </summary>
    private RaycastHit2D hit;

    // Star and protect
    private Coroutine _protectCoroutine, _starCoroutine;

    // Save checkpoint and continue game
    public Vector2 CheckPoint;
    /// <summary>
    /// Furthest x reached so far; Update pushes the left boundary forward by however far the player
    /// passes it.
    /// </summary>
    public Vector3 PlayerOldPosition;
    /// <summary>
    /// Must be true, together with CanContinue, before death offers a continue.
    /// </summary>
    public bool HitCheckPoint;
    public bool CanContinue;
    
    /// <summary>
    /// Last camera position, used in Update to pass the camera's x movement to
    /// MapController.ScrollBg.
    /// </summary>
    public Vector3 OldPosition;
    /// <summary>
    /// Colliders found by the side cast in CheckCanMove; any non-trigger one blocks movement.
    /// </summary>
    public List<Collider2D> hits2 = new List<Collider2D>();
    bool _canmove;
    private bool attackAni;
    /// <summary>
    /// Seconds the jump key has been held, reset to zero every grounded frame. It limits swimming
    /// strokes to 2 s and the land boost to the window between 0.1 s and 0.45 s.
    /// </summary>
    public float _countTimeJump;
    private void Awake()
    {
        Instance = this;
        // The object starts inactive, so Start and Update run only after other code activates it.
        gameObject.SetActive(false);
        Swimbubble.Stop();
    }
    // Use this for initialization
    void Start()
    {
        IsLive = true;
        IsPlaying = true;

        // Collects every collider under both size objects, including the inactive one, so
        // SetCollider covers both forms.
        foreach (var i in Colliders)
        {
            AllCollider.AddRange(i.GetComponents<Collider2D>());
        }

        IsSmall = true;
        // Sizes the cast boxes for the small form before the first Update uses them.
        SetBigBounds(0);
        CanHitBox = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the live check, so the background keeps following the camera during death
        // and transitions.
        MapController.Instance.ScrollBg(Camera.main.transform.position.x - OldPosition.x);
        OldPosition = Camera.main.transform.position;
        // Check live
        if (!IsLive || !IsPlaying)
            return;
        // A transition in progress skips all input and physics checks for this frame.
        if (IsThrought)
            return;

        // Check can jump
        IsGrounded = CheckGround();


        // Holding Ctrl fires repeatedly; Attack's IsAttacking guard limits the rate to one shot
        // per 0.4 s.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (CanAttack)
                Attack();
        }

        // Left wins when both directions are held, because the right branch is an else.
        if (Input.GetKey(KeyCode.LeftArrow) || _isLeftDown)
        {
            MoveLeft();
        }
        else if (Input.GetKey(KeyCode.RightArrow) || _isRightDown)
        {
            MoveRight();
        }
        else
        {
            // With no direction held, grounded speed stops at once. In the air it decays by
            // SpeedRate*0.2 per frame; with SpeedRate 5 that is 1 per frame, so speed 5 reaches 0
            // in five frames.
            if (Speed > 0)
            {
                if (IsGrounded)
                {
                    Speed = 0;
                }
                else
                {
                    Speed -= SpeedRate * 0.2f;
                }

                if (Speed < 0)
                    Speed = 0;
            }

            // Plays the stand animation only when neither a jump nor the short attack animation is
            // running.
            if (!IsJumping && !attackAni)
            {
                RunAnimation(AnimationName.Stand);
                CanHitBox = true;
            }

        }

        // Landing needs both ground contact and non-rising velocity, so the takeoff frame, when
        // the ground box still overlaps, does not cancel the jump.
        if (IsJumping)
        {
            if (IsGrounded)
            {

                if (Rigd.velocity.y <= 0)
                {
                    IsJumping = false;
                }


            }

            // While rising, the head is checked for blocks; while falling, the feet are checked
            // for monsters to stomp.
            if (Rigd.velocity.y >= 0)
            {
                CheckHeader();
            }
            else
            {
                CheckBottom();
            }
        }

        if (IsTesting)
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                SetBigBounds(1);
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                SetBigBounds(0);
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                // On map indices that are multiples of 10, F teleports 8 units left of the
                // "skeleton" child of the first object whose name contains "enemies "; otherwise
                // it teleports 3 units left of the destination.
                if (MapController.Instance.MapIndex % 10 == 0)
                {
                    var bossPosition =
                         FindObjectsOfType<GameObject>().ToList().Find(s => s.name.Contains("enemies ")).transform
                             .Find("skeleton").position;
                    transform.position = bossPosition + Vector3.left * 8f;
                    MapController.Instance.Cam.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus>()
                        .ProCamera2D.Reset();
                }
                else
                {
                    transform.position =
                    MapController.Instance.Destination.gameObject.transform.position + Vector3.left * 3f;
                    MapController.Instance.Cam.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus>()
                        .ProCamera2D.Reset();
                }
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                IsProtecting = true;
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                SetAttackState();
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                ManagerController.Instance.StartCoroutine(MapController.Instance.CreateMap());
            }
        }
        // On the press frame both branches run, so PressJump also sees the first frame of a jump.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
        if (Input.GetKey(KeyCode.Space))
        {
            PressJump();
        }

        if (IsGrounded)
        {
            _countTimeJump = 0;
        }
        // Contacts are checked while jumping, or on the ground when not moving upward.
        if (IsJumping)
        {
            CheckBody();
        }
        else
        {
            if(Rigd.velocity.y <=0)
             CheckBody();
        }
        

        // Movement is applied only when the side cast finds no solid collider in the facing
        // direction.
        if (IsMoveLeft)
        {
            if (CheckCanMove())
            {
                transform.Translate(Vector2.left * Time.deltaTime * Speed * (IsAttackButtonPress ? 1.5f : 1));
            }
        }
        else
        {
            if (CheckCanMove())
                transform.Translate(Vector2.right * Time.deltaTime * Speed * (IsAttackButtonPress ? 1.5f : 1));
        }

        // Any frame without ground contact counts as jumping, so walking off a ledge also enables
        // CheckHeader and CheckBottom.
        if (!IsGrounded)
        {
            IsJumping = true;
        }

        // The boundary advances only when the bounded range is wider than 13. With a width of 20
        // and the player going from x 10 to 10.5, LeftBoundary grows by 0.5. Otherwise the player
        // is clamped at the left boundary.
        if (transform.position.x >= PlayerOldPosition.x && ManagerController.Instance.bound.RightBoundary - ManagerController.Instance.bound.LeftBoundary > 13)
        {
            ManagerController.Instance.bound.LeftBoundary += (transform.position.x - PlayerOldPosition.x);
            PlayerOldPosition = transform.position;

        }
        else if (transform.position.x < ManagerController.Instance.bound.LeftBoundary)
        {
            transform.position =
                new Vector3(ManagerController.Instance.bound.LeftBoundary, transform.position.y);
        }
    }

    #region[Animation]

    /// <summary>
    /// Applies the speed and loop settings first, then the animation name.
    /// </summary>
    public void RunAnimation(string aniName, bool isLoop = true, float timeScale = 1)
    {
        SpineAnimation.timeScale = timeScale;
        SpineAnimation.loop = isLoop;
        SpineAnimation.AnimationName = aniName;
    }

    #endregion

    // Set scale, boxcollider 2d
    public void SetBigBounds(int big = 0)
    {
        // For a collider of size (1, 2) with PaddingBottom 0.1, this gives BodyBoxSize (0.9,
        // 2.25), HeaderBoxSize (0.8, 0.4) and ColliderSize (0.55, 1.8).
        ColliderSize.x = Colliders[big].size.x;
        ColliderSize.y = Colliders[big].size.y;
        BodyBoxSize = ColliderSize;
        BodyBoxSize.y += BodyBoxSize.x * 0.5f;
        BodyBoxSize *= 0.9f;
        HeaderBoxSize.x = ColliderSize.x - PaddingBottom * 2;
        HeaderBoxSize.y = PaddingBottom * 4;
        ColliderSize.y -= 2 * PaddingBottom;
        ColliderSize.x *= (0.5f + PaddingBottom * 0.5f);

        // The last term always uses the small collider's width, whichever form is chosen.
        _topPosition.y = ColliderSize.y + PaddingBottom * 2 + Colliders[0].size.x * transform.localScale.x / 2f;

        // Swaps the Spine skeleton data to the chosen form and rebuilds the animation.
        SpineAnimation.skeletonDataAsset = SpineAssets[big];
        SpineAnimation.Reset();

        // Any value other than 0 selects the big form, but the earlier array lookups only accept 0
        // or 1.
        if (big == 0)
        {
            IsSmall = true;
            this.Colliders[0].gameObject.SetActive(true);
            this.Colliders[1].gameObject.SetActive(false);
        }
        else
        {
            IsSmall = false;
            this.Colliders[1].gameObject.SetActive(true);
            this.Colliders[0].gameObject.SetActive(false);

        }
    }


    // Check player left, right have obstacles?
    public bool CheckCanMove()
    {
        // Casts a box of ColliderSize, centred ColliderSize.y/2 + PaddingBottom above the pivot, a
        // distance of ColliderSize.x toward the facing side. The first non-trigger collider it
        // finds blocks the move.
        _canmove = true;

        if (IsMoveLeft)
        {
            hits2 = Physics2D
                .BoxCastAll(
                    (Vector2)transform.position + new Vector2(0, PaddingBottom) +
                    new Vector2(0, ColliderSize.y) * 0.5f, ColliderSize, 0, Vector2.left, ColliderSize.x, GroundMask).Select(s=>s.collider).ToList();
            // Only draws a debug ray in the editor; it does not change the result.
            Debug.DrawRay((Vector2) transform.position + new Vector2(-PaddingBottom * 2, PaddingBottom) +
                          new Vector2(-ColliderSize.x, ColliderSize.y) * 0.5f, Vector3.left * ColliderSize.x);
        }
        else
        {
            hits2 = Physics2D
                .BoxCastAll(
                    (Vector2)transform.position + new Vector2(0, PaddingBottom) +
                    new Vector2(0, ColliderSize.y) * 0.5f, ColliderSize, 0, Vector2.right, ColliderSize.x, GroundMask).Select(s => s.collider).ToList();
           
             Debug.DrawRay((Vector2) transform.position + new Vector2(-PaddingBottom * 2, PaddingBottom) +
                          new Vector2(ColliderSize.x, ColliderSize.y) * 0.5f, Vector3.right * ColliderSize.x);
        }

        foreach (var i in hits2)
        {
            if (i.isTrigger == false)
            {
                _canmove = false;
                break;
            }
        }
        return _canmove;
    }

    // Check blocks above the player while moving up
    public void CheckHeader()
    {
        // A thin upward ray is tried first. On a Block it activates the block and ends the boost
        // and double jump but keeps upward velocity.
        hit = Physics2D.Raycast((Vector2)transform.position + _topPosition, Vector2.up, HeaderBoxSize.y, GroundMask);

        if (hit.collider != null && hit.collider.tag == "Block")
        {
            // Assumes every collider tagged Block carries a Block component.
            Block block = hit.collider.GetComponent<Block>();
            block.ActiveBlock();
            CanHitBox = false;
            JumpHigher = false;
            DoubleJump = false;
            return;
        }

        // The wider box check also zeroes upward velocity, so the player falls back from a block
        // hit by the head's edge.
        hit = Physics2D.BoxCast((Vector2)transform.position + _topPosition, HeaderBoxSize, 0f, Vector3.forward, 0f, GroundMask);

        if (hit.collider != null && hit.collider.tag == "Block")
        {
            Block block = hit.collider.GetComponent<Block>();
            block.ActiveBlock();
            Rigd.velocity = new Vector2(Rigd.velocity.x, 0f);
            JumpHigher = false;
            CanHitBox = false;
            DoubleJump = false;
        }
    }

    // Check monster when player ajump from bottom
    public bool CheckBottom()
    {
        // Overlap test at the feet over MonsterLayer; every monster touched is killed. The method
        // always returns true.
        hits = Physics2D.BoxCastAll(transform.position, HeaderBoxSize, 0f, Vector2.zero, 1, MonsterLayer);
        foreach (var i in hits)
        {
            i.collider.GetComponent<MonsterBase>().KillMonster();
        }
        return true;
    }

    // Check collider: monster, obstacle, item, ...
    public void CheckBody()
    {
        // A zero-distance BoxCast returns only one collider, so at most one contact is handled per
        // frame.
        hit = Physics2D
            .BoxCast((Vector2)transform.position + new Vector2(0, BodyBoxSize.y * 0.5f), BodyBoxSize, 0f, Vector2.zero, 1,
                BodyMask);

        if (hit.collider != null)
        {
            switch (hit.collider.tag)
            {
                case "Monster":
                    var monsterBase = hit.collider.GetComponent<MonsterBase>();
                    // Dead monsters are ignored so a corpse cannot hurt or be hit again.
                    if (!monsterBase.IsLive) break;
                    if (IsImmortal)
                    {
                        monsterBase.KillMonster2();
                    }
                    else
                    {
                        if (monsterBase.CanKillPlayer)
                        {
                           
                            KillPlayer();
                        }
                        else
                        {
                            // Contact with a harmless Monster2 switches it to its circle stage
                            // instead of hurting the player.
                            if (monsterBase.GetComponent<Monster2>() != null)
                            {
                                var monster2 = monsterBase as Monster2;
                                monster2.ChangeToCicleStage();
                            }
                        }
                    }
                    break;
                case "Finish":
                    FinishMap();
                    break;
                case "Coin":
                    ManagerController.Instance.AddCoin(1);
                    SoundController.Instance.PlaySoundEffect(SoundController.Instance.Coin);
                    hit.collider.gameObject.Recycle();
                    break;
                case "CheckPoint":
                    // Saves only the first checkpoint touched, and takes the position from
                    // MapController's checkpoint rather than the hit collider.
                    if (!HitCheckPoint)
                    {
                        NotificationManager.ShowMessage("Saved Point");
                        Instance.HitCheckPoint = true;
                        CheckPoint = MapController.Instance.CheckPoint.transform.position;
                    }
                    break;
                case "Item":
                    var itemBase = hit.collider.GetComponent<ItemBase>();
                    // The pickup applies only when EatItem returns true.
                    if (itemBase.EatItem())
                    {
                        GetItem(itemBase.Type);
                    }
                    break;
                // Fire and Obstacle both call KillPlayer. An Obstacle is destroyed even if
                // protection made KillPlayer return early.
                case "Obstacle":
                case "Fire":
                    KillPlayer();
                    if (hit.collider.tag == "Obstacle")
                        hit.collider.GetComponent<ObstacleBase>().DestroyObstacle();
                    break;
                case "Baloon" :
                    // Leaves the whole method rather than just the switch, so a balloon already in
                    // progress is not restarted.
                    if (IsThrought) return;
                    RunAnimation(AnimationName.Jump);
                    
                    var baloon = hit.collider.transform;
                    // The player is parented to the balloon, with gravity and colliders off, so it
                    // rises with it for 3 units over 2 s.
                    transform.SetParent(baloon);
                    //Bay len may
                    PageManager.Instance.RunFaderIn();
                    Rigd.velocity = Vector2.zero;
                    Rigd.gravityScale = 0;
                    SetCollider(false);
                    IsThrought = true;
                    baloon.transform
                        .DOMoveY(baloon.position.y + 3, 2).OnComplete(() =>
                        {
                            PageManager.Instance.Control.SetActive(true);
                            SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.CloudBonus);
                            transform.SetParent(null);
                            var entrance = MapController.Instance.GetBonusLevel("clouds_enter");
                            transform.position = entrance.transform .position;
                            
                            // Resets the furthest-x and camera trackers at the new spot so the
                            // boundary ratchet does not count the teleport as progress.
                            PlayerOldPosition = transform.position;
                            OldPosition = transform.position;
                            print(transform.position);
                            Rigd.velocity = Vector2.zero;
                            Rigd.gravityScale = 1;
                            SetCollider(true);
                            // Bounds for the cloud level run from 4 tiles left of clouds_enter to
                            // 18 tiles right of clouds_exit.
                            ManagerController.Instance.InitBound(ManagerController.Instance.bound.TopBoundary,
                                ManagerController.Instance.bound.BottomBoundary,
                                MapController.Instance.GetBonusLevel("clouds_enter").transform.position.x -
                                MapController.Instance._tileSize * 4,
                                MapController.Instance.GetBonusLevel("clouds_exit").transform
                                    .position.x + MapController.Instance._tileSize * 18);
                            IsThrought = false;
                            Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus>().ProCamera2D.Reset();
                            PageManager.Instance.RunFaderOut();
                           
                        });
                    break;
                case "clouds_exit":
                    // Freezes the player behind the fade; the respawn runs one second later
                    // through Invoke.
                    Speed = 0;
                    PageManager.Instance.RunFaderIn();
                    SetCollider(false);
                    IsThrought = true;
                    Invoke(nameof(ReSpawnPlayerFormCloudExit),1f);
                    break;
            }
        }
    }

    /// <summary>
    /// Leaves the cloud level. It restores the main music and bounds, places the player at
    /// clouds_finish, and turns physics and colliders back on.
    /// </summary>
    public void ReSpawnPlayerFormCloudExit()
    {
        Speed = 0;
        SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.GameBgClip);
        SetBonusCamera();
        var position = MapController.Instance.GetBonusLevel("clouds_finish").transform.position;
        transform.position = position;
        Rigd.velocity = Vector2.zero;
        Rigd.gravityScale = 1;
        SetCollider(true);
        IsThrought = false;
        PageManager.Instance.RunFaderOut();
        Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus>().ProCamera2D.Reset();
        PageManager.Instance.Control.SetActive(true);
    }

    /// <summary>
    /// Every item type plays the same sound and adds 500 score. Diamond and MushLive add nothing
    /// else; a Flower grows a small player and gives a big one the attack.
    /// </summary>
    public void GetItem(ItemBaseType type)
    {
        switch (type)
        {
            case ItemBaseType.Diamond:
                break;
            case ItemBaseType.Star:
                StarState();
                break;
            case ItemBaseType.Flower:
                if (IsSmall)
                {
                    SetBigBounds(1);
                }
                else
                {
                    CanAttack = true;
                    IsAttacking = false;
                }

                break;
            case ItemBaseType.MushBig:
                SetBigBounds(1);
                break;
            case ItemBaseType.MushLive:
                break;
        }

        SoundController.Instance.PlaySoundEffect(SoundController.Instance.MushroomCatch);
        ManagerController.Instance.AddScore(500);
    }
    
    // Complete map
    public void FinishMap()
    {
        ManagerAds.ShowBannerAds(ManagerController.CheckCanShowAds());
        // Score depends on grab height: yDistance/5*5000 truncated, so 3.2 units above the
        // destination gives 3200 points.
        var yDistance = transform.position.y - MapController.Instance.Destination.transform.position.y;
       var point = (int)(yDistance / 5f * 5000f);
       MapController.Instance.CreateScoreObject(Instance.transform.position + Vector3.up, point.ToString());
       ManagerController.Instance.AddScore(point);

        PageManager.Instance.LevelPage.LevelComplete(3);
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.FlagDown);
        Rigd.gravityScale = 0;
        Rigd.velocity = Vector2.zero;
        RunAnimation(AnimationName.MoveDown);
        IsPlaying = false;
        // Snaps to the flag's x, then slides down at 5 units per second, since the tween lasts
        // yDistance/5 seconds.
        transform.position = new Vector3(MapController.Instance.Destination.transform.position.x, transform.position.y);
        PageManager.Instance.Control.SetActive(false);

        transform.DOMoveY(MapController.Instance.Destination.transform.position.y, yDistance / 5).OnComplete(() =>
        {
            SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.LevelClear);
            RunAnimation(AnimationName.Run, true, 1.5f);
            MapController.Instance.CamSpeedZoom.enabled = true;

            // Walks 12 tiles to the right at constant speed for 3 s, then fades the sprite out and
            // shows the complete popup.
            transform.DOMove(transform.position + new Vector3(MapController.Instance._tileSize * 12, 0), 3)
                .SetEase(Ease.Linear).OnComplete(() =>
                {
                    Rigd.velocity = Vector2.zero;
                    RunAnimation(AnimationName.Stand);
                    Debug.Log("Level complete");
                    SpineAnimation.GetComponent<MeshRenderer>().material.DOColor(new Color(0, 0, 0, 0), 1);
                    
                    ManagerController.Instance.StopCountDown();
                    PageManager.Instance.GamePage.ShowPopupCompleteLevel();
                });
        });
    }

    /// <summary>
    /// Ends a boss map at once, with no slide, walk or height score.
    /// </summary>
    public void FinishBossMap()
    {
        PageManager.Instance.Control.SetActive(false);
        PageManager.Instance.LevelPage.LevelComplete(3);
        ManagerController.Instance.StopCountDown();
        IsPlaying = false;
        RunAnimation(AnimationName.Stand);
        MapController.Instance.CamSpeedZoom.enabled = true;
        PageManager.Instance.GamePage.ShowPopupCompleteLevel();
    }

    // Check ground under player
    public bool CheckGround()
    {
        // A zero-distance cast is an overlap test of the head-sized box at the pivot; the hit
        // converts to true when any ground collider is touched.
        return Physics2D.BoxCast(transform.position, HeaderBoxSize, 0f, Vector2.zero, 0f,GroundMask);
    }

    /// <summary>
    /// Returns this frame's displacement at the current speed, not a velocity.
    /// </summary>
    public Vector2 GetLeftSpeed()
    {
        return Vector2.left * Time.deltaTime * Speed;
    }

    public Vector2 GetRightSpeed()
    {
        return Vector2.right * Time.deltaTime * Speed;
    }

    // Button Left Right when testing
    public void ButtonLeft(bool press)
    {
        _isLeftDown = press;
    }

    public void ButtonRight(bool press)
    {
        _isRightDown = press;
    }

    /// <summary>
    /// Speed grows by SpeedRate only while below MaxSpeed, so it can overshoot the cap: with cap 5
    /// and rate 2 it goes 0, 2, 4, 6.
    /// </summary>
    public void MoveLeft()
    {
        if (IsLive == false || IsThrought)
            return;

        if (Speed < MaxSpeed)
        {
            Speed += SpeedRate;
        }
        IsMoveLeft = true;
        SpineAnimation.Skeleton.flipX = true;
        if (IsJumping == false && !attackAni)
            RunAnimation(AnimationName.Run, true, 3);
    }

    public void MoveRight()
    {
        if (IsLive == false || IsThrought)
            return;

        if (Speed < MaxSpeed)
        {
            Speed += SpeedRate;
        }
        IsMoveLeft = false;
        SpineAnimation.Skeleton.flipX = false;
        if (IsJumping == false && !attackAni)
            RunAnimation(AnimationName.Run, true, 3);
    }

    /// <summary>
    /// Fires one bullet at height ColliderSize.y, facing the way the skeleton is flipped, then
    /// starts the cooldown.
    /// </summary>
    public void Attack()
    {
        if (IsAttacking || !IsPlaying)
            return;
        if (!CanAttack)
        {
            return;
        }
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Shot);
        RunAnimation(AnimationName.Attack);
        attackAni = true;
        IsAttacking = true;
      
        MapController.Instance.CreatePlayerBullet(transform.position + new Vector3(0f, ColliderSize.y),
            SpineAnimation.skeleton.FlipX);
        StartCoroutine(ResetAttack());
    }

    /// <summary>
    /// The attack animation blocks run and stand animations for 0.1 s; the next shot is allowed
    /// after 0.4 s in total.
    /// </summary>
    private IEnumerator ResetAttack()
    {
        yield return new WaitForSeconds(0.1f);
        attackAni = false;
        yield return new WaitForSeconds(0.3f);
        IsAttacking = false;
    }

    /// <summary>
    /// Called on every frame the jump key is held. In water it adds small upward strokes for up to
    /// 2 s, with speed capped at magnitude 2.
    /// </summary>
    public void PressJump()
    {
        if (IsThrought)
            return;

        if (IsWater)
        {
            if (_countTimeJump <= 2)
            {
                IsJumping = true;
                Rigd.AddForce(new Vector2(0, JumpWaterForce * 0.1f));

                RunAnimation(AnimationName.Jump, false);
                Rigd.velocity = Vector3.ClampMagnitude(Rigd.velocity, 2);
                _countTimeJump += Time.deltaTime;
            }
        }
        else
        {
            // On land the timer advances only while the window is open and JumpHigher is set. The
            // extra force JumpForce*dt*2.3 is added only after 0.1 s, so a quick tap gives the
            // short jump.
            if (IsJumping && _countTimeJump < 0.45f && JumpHigher)
            {
                if (IsJumping && _countTimeJump > 0.1f)
                {
                    DoubleJump = false;
                    GetComponent<Rigidbody2D>().AddForce(new Vector2(0, JumpForce * Time.deltaTime * 2.3f));
                    RunAnimation(AnimationName.Jump, false);

                }
                _countTimeJump += Time.deltaTime;
            }
        }
    }

    public void Jump()
    {
        if (IsThrought || !IsLive)
            return;

        // In water every press is a new stroke, with no ground or jump-count limit.
        if (IsWater)
        {
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.JumpWater);
            Swimbubble.Play();
            IsJumping = true;
            Rigd.AddForce(new Vector2(0, JumpWaterForce));
            
            RunAnimation(AnimationName.Jump, false);
            Rigd.velocity = Vector3.ClampMagnitude(Rigd.velocity, 2);
        }
        else
        {
            if (IsGrounded && !IsJumping)
            {
                SoundController.Instance.PlaySoundEffect(SoundController.Instance.Jump);
                JumpHigher = true;
                _countTimeJump = 0;
                DoubleJump = true;
                IsJumping = true;
                // Vertical velocity is zeroed before the force so each jump starts from the same
                // height gain.
                Rigd.velocity = new Vector2(Rigd.velocity.x, 0f);
                Rigd.AddForce(new Vector2(0, JumpForce));
                RunAnimation(AnimationName.Jump, false);
            }
            else if (DoubleJump)
            {
                SoundController.Instance.PlaySoundEffect(SoundController.Instance.Jump);
                JumpHigher = false;
                DoubleJump = false;
                Rigd.velocity = new Vector2(Rigd.velocity.x, 0f);
                IsJumping = true;
                Rigd.AddForce(new Vector2(0, JumpForce * 0.9f));

                RunAnimation(AnimationName.Jump, false);
            }
        }
    }

    /// <summary>
    /// Sets an upward velocity of 6 directly. IsJumping is cleared, but Update sets it again on the
    /// next airborne frame.
    /// </summary>
    public void SmallJump()
    {
        IsJumping = false;
        Rigd.velocity = new Vector2(Rigd.velocity.x, 6f);
    }

    /// <summary>
    /// Acts only while standing in an "enter" or "exit" pipe trigger and not already in a
    /// transition.
    /// </summary>
    public void Down()
    {
        if (BonusLevel == null)
            return;
        
        if (IsThrought)
            return;

        if (BonusLevel.name == "enter")
        {
            //Vao bonus
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.PipeEnter);
            PageManager.Instance.RunFaderIn();
           IsThrought = true;
           SetEnterPipeState("fall");
        }

        if (BonusLevel.name == "exit")
        {
            //Thoat khoi bonus stage
            MaxSpeed = MaxSpeedNormal;
            IsThrought = true;
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.PipeEnter);
            SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.GameBgClip);
            SetEnterPipeState("spawn");
        }
    }

    // BonusLevel is the bonus pipe area ("enter" or "exit") the player stands in.
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only triggers named exactly "enter" or "exit" are remembered.
        if (other.name == "enter" || other.name == "exit")
            BonusLevel = other.gameObject;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject == BonusLevel)
            BonusLevel = null;
    }

    /// <summary>
    /// Sinks the player 4 tiles over 1 s, drawn behind the scene with colliders and gravity off.
    /// The type then picks the destination: "fall" enters the bonus level and "spawn" returns to
    /// the main map.
    /// </summary>
    public void SetEnterPipeState(string type)
    {
        Speed = 0;
        SetCollider(false);
        Rigd.gravityScale = 0f;
        Rigd.velocity = Vector2.zero;
        SpineAnimation.GetComponent<MeshRenderer>().sortingOrder = -2;
        transform.DOMoveY(transform.position.y - MapController.Instance._tileSize * 4, 1f).OnComplete(() =>
        {
            PageManager.Instance.RunFaderOut();
            PageManager.Instance.Control.SetActive(true);
            GameObject level = MapController.Instance.GetBonusLevel(type);

            if (type == "fall")
            {
                ManagerController.Instance.InitBound(ManagerController.Instance.bound.TopBoundary, ManagerController.Instance.bound.BottomBoundary,
                    MapController.Instance.GetBonusLevel("fall").transform.position.x -
                    MapController.Instance._tileSize * 4
                    , MapController.Instance.GetBonusLevel("exit").transform.position.x +
                    MapController.Instance._tileSize * 4);


                // The furthest-x tracker is set here but overwritten at the end of the callback.
                transform.position = level.transform.position;
                PlayerOldPosition = transform.position;
                OldPosition = transform.position;
                PlayerOldPosition = new Vector3(ManagerController.Instance.bound.LeftBoundary + ManagerController.Instance.GetCamSize(),
                    transform.position.y);

                // Entering the bonus level restores physics at once, with no rise-out tween.
                SetExitPipeState();
            }

            if (type == "spawn")
            {
                SetBonusCamera();
                // Returning to the map starts 4 tiles below the exit pipe and rises into place
                // before physics returns.
                transform.position = level.transform.position + Vector3.down * MapController.Instance._tileSize * 4;
                PlayerOldPosition = transform.position;
                OldPosition = transform.position;
                //Set state sea or border
                if (MapController.Instance.SeaObj.activeInHierarchy)
                {
                    MapController.Instance.SeaObj.SetActive(false);
                    Swimbubble.gameObject.SetActive(false);
                }
                if (MapController.Instance.UnderObj.activeInHierarchy)
                {
                    MapController.Instance.UnderObj.SetActive(false);
                }

                transform.DOMoveY(level.transform.position.y, 1f).OnComplete(() =>
                {
                    SetExitPipeState();
                });
                ManagerController.Instance.bound.LeftBoundary = transform.position.x - ManagerController.Instance.GetCamSize();
            }

            // Snaps the camera to the level object and sets its orthographic size to 4 before
            // resetting the follow component.
            Camera.main.transform.position = new Vector3(level.transform.position.x, level.transform.position.y,
                Camera.main.transform.position.z);
            Camera.main.orthographicSize = 4;
            Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus>().ProCamera2D.Reset();

            if (type == "fall")
            {
                // The presence of a "water" bonus object decides between the swim setup and the
                // underground setup.
                if (MapController.Instance.GetBonusLevel("water") != null)
                {
                    MaxSpeed = MaxSpeedWater;
                    SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.WaterBonus);
                    Swimbubble.gameObject.SetActive(true);
                    IsWater = true;
                    Rigd.gravityScale = 0.4f;
                    MapController.Instance.SeaObj.SetActive(true);
                }
                else
                {
                    MapController.Instance.UnderObj.SetActive(true);
                    // Arguments follow the order top, bottom, left, right as in the other
                    // InitBound calls; only the first is changed.
                    ManagerController.Instance.InitBound(0.42f, ManagerController.Instance.bound.BottomBoundary , ManagerController.Instance.bound.LeftBoundary, ManagerController.Instance.bound.RightBoundary);
                }

            }

            // Places the tracked furthest x one camera size right of the new left boundary, so the
            // boundary moves only after the player passes that point.
            PlayerOldPosition = new Vector3(ManagerController.Instance.bound.LeftBoundary + ManagerController.Instance.GetCamSize(),
                    transform.position.y);
        });
    }

    // Kill player when remove live
    public void KillPlayer2()
    {
        if (IsLive == false)
            return;
        if (IsThrought)
            return;

        if (IsLive)
        {
            IsLive = false;
            SetPlayDie();
        }
    }

    //Kill player when collider with obstacle, monster
    public void KillPlayer()
    {
        if (IsProtecting || !IsLive || IsImmortal)
            return;

        SoundController.Instance.PlaySoundEffect(SoundController.Instance.PlayerDecrese);
        if (IsSmall == false)
        {
            CanAttack = false;
            IsSmall = true;
            SetBigBounds(0);
            // Shrinking starts 2 s of protection. The coroutine runs on ManagerController, so it
            // must also be stopped there.
            _protectCoroutine = ManagerController.Instance.StartCoroutine(SetProtectState(2));
        }
        else
        {
            IsLive = false;
            SetPlayDie();
        }
    }

    // Set player die: animation, after x sec, set gameover
    private void SetPlayDie()
    {
        PageManager.Instance.Control.SetActive(false);
        IsPlaying = false;
        SetCollider(false);
        Rigd.velocity = Vector3.zero;
        Rigd.gravityScale = 0;
        RunAnimation(AnimationName.Die, false);
        // A 1 unit hop over 0.3 s, set to run independently of Time.timeScale; gravity comes back
        // when it ends.
        transform.DOMoveY(transform.position.y + 1, 0.3f).OnComplete(() =>
        {
            Time.timeScale = 1;
            Rigd.gravityScale = 1;
        }).SetUpdate(true);
        IsProtecting = false;
        IsImmortal = false;
        // Stops the star and protection timers, so their later steps cannot turn the flags back on
        // after death.
        if (_starCoroutine != null)
        {
            ManagerController.Instance.StopCoroutine(_starCoroutine);
        }

        if (_protectCoroutine != null)
        {
            ManagerController.Instance.StopCoroutine(_protectCoroutine);
        }

        // A continue is offered only after a checkpoint, when CanContinue is set and the ad check
        // accepts ContinueGame as its callback.
        if (HitCheckPoint && CanContinue && ManagerAds.CheckVideoToContinue(ContinueGame))
        {
            PageManager.Instance.GamePage.ContinuePopup.Show(() =>
            {
                Time.timeScale = 1;
                ManagerController.Instance.StartCoroutine(SetGameover(0.01f));
            });
        }
        else
        {
            Time.timeScale = 1;
            ManagerController.Instance.StartCoroutine(SetGameover(2));
        }
    }
    
    private void ContinueGame()
    {
        // Continuing guarantees at least half of MaxPlayTime on the countdown.
        if (ManagerController.Instance.CoundDownTime < ManagerController.Instance.MaxPlayTime / 2)
        {
            ManagerController.Instance.CoundDownTime = ManagerController.Instance.MaxPlayTime / 2;
        }
        Speed = 0;
        PageManager.Instance.Control.SetActive(true);
        Debug.Log("Continue from checkpoint");
        PageManager.Instance.GamePage.ContinuePopup.gameObject.SetActive(false);
        ResetPlayer();
        transform.position = CheckPoint;
        Rigd.velocity = Vector3.zero;
        // Unparents the player in case it died while attached to a balloon.
        transform.SetParent(null);
        OldPosition = CheckPoint;
        PlayerOldPosition = CheckPoint;
        ManagerController.Instance.bound.LeftBoundary =
            transform.position.x - ManagerController.Instance.GetCamSize();

        _protectCoroutine = ManagerController.Instance.StartCoroutine(SetProtectState(2));
    }

    /// <summary>
    /// Clears the ad callbacks first, so a later ad close cannot call ContinueGame after game over.
    /// </summary>
    public IEnumerator SetGameover(float delay = 0.01f)
    {
        IsPlaying = false;
        ManagerAds.OnFullClose = null;
        ManagerAds.OnVideoClose = null;
        Time.timeScale = 1;
        PageManager.Instance.Control.SetActive(false);
        ManagerController.Instance.StopCountDown();
        SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.Gameover, false);
        yield return new WaitForSeconds(delay);
        ManagerAds.ShowFullAds(ManagerController.CheckCanShowAds());
        // Deactivating the player stops Update; the coroutine keeps running because it was started
        // on ManagerController.
        gameObject.SetActive(false);
        PageManager.Instance.GamePage.ShowPopupGameover();
    }

    // Can and not collider player with obstacle, monster...
    void SetCollider(bool isEnable)
    {
        foreach (var t in AllCollider)
        {
            t.enabled = isEnable;
        }
    }

    /// <summary>
    /// Bounds run from half a tile left of the origin to 23 tiles right of the destination.
    /// </summary>
    void SetBonusCamera()
    {
        ManagerController.Instance.InitBound(ManagerController.Instance.bound.TopBoundary, ManagerController.Instance.bound.BottomBoundary, -MapController.Instance._tileSize * 0.5f
            , MapController.Instance.Destination.transform.position.x + MapController.Instance._tileSize * 23);
    }

    // Fix bug display player
    public void SetExitPipeState()
    {
        // Returns to normal play after a transition: no water, facing right, gravity on, drawn in
        // front and colliders on.
        IsWater = false;
        IsThrought = false;
        IsMoveLeft = false;
        SpineAnimation.Skeleton.flipX = false;
        Rigd.gravityScale = 1f;
        Rigd.velocity = Vector2.zero;
        SpineAnimation.GetComponent<MeshRenderer>().sortingOrder = 1;
        SetCollider(true);
    }

    // DrawGizmos to test check
    private void OnDrawGizmos()
    {
        // Draws the side, head, feet and body boxes in the editor.
        Gizmos.color = Color.red;

        if (IsMoveLeft)
            Gizmos.DrawWireCube((Vector2)transform.position + new Vector2(-PaddingBottom * 2, PaddingBottom) +
                                new Vector2(-ColliderSize.x, ColliderSize.y) * 0.5f, ColliderSize);
        else
        {
            Gizmos.DrawWireCube(
                (Vector2)transform.position + new Vector2(PaddingBottom * 2, PaddingBottom) + ColliderSize / 2,
                ColliderSize);
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube((Vector2)transform.position + _topPosition, HeaderBoxSize);

        Gizmos.color = Color.red;
        Gizmos.DrawLine((Vector2)transform.position + _topPosition - new Vector2(0f, HeaderBoxSize.y * 0.5f),
            (Vector2)transform.position + _topPosition + new Vector2(0f, HeaderBoxSize.y * 0.5f));

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube((Vector2)transform.position, HeaderBoxSize);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube((Vector2)transform.position + new Vector2(0, BodyBoxSize.y * 0.5f), BodyBoxSize);

        Gizmos.DrawWireSphere((Vector2)transform.position + new Vector2(-PaddingBottom * 2, PaddingBottom) +
                              new Vector2(-ColliderSize.x, ColliderSize.y) * 0.5f, 0.1f);
        Gizmos.DrawWireSphere((Vector2)transform.position + new Vector2(-PaddingBottom * 2, PaddingBottom) +
                              new Vector2(ColliderSize.x, ColliderSize.y) * 0.5f, 0.1f);
    }

    /// <summary>
    /// Moves the player without touching flags, bounds or trackers.
    /// </summary>
    public void SpawnPlayer(Vector3 position)
    {
        transform.position = position;
        Rigd.velocity = Vector2.zero;
        SpineAnimation.Skeleton.flipX = false;
        IsMoveLeft = false;
    }

    public void PlayerHitMush(MushroomType type)
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.MushroomCatch);
        // A Big mushroom grows only a small player; Live does nothing beyond the sound.
        if (type == MushroomType.Big)
        {
            if (IsSmall == true)
            {
                SetBigBounds(1);
            }
        }
        else if (type == MushroomType.Live)
        {
        }
    }

    public void PlayerHitStar()
    {
        ManagerController.Instance.AddScore(500);
    }

    public void PlayerHitDiamond()
    {
        ManagerController.Instance.AddScore(1000);
    }

    // Star state: player eat one star and 10s star effect, not kill by monster
    public void StarState()
    {
        // Picking up a star cancels any running protection and restarts the star timer.
        if (_protectCoroutine != null)
        {
            ManagerController.Instance.StopCoroutine(_protectCoroutine);
            IsProtecting = false;
        }

        if (_starCoroutine != null)
        {
            ManagerController.Instance.StopCoroutine(_starCoroutine);
        }

        _starCoroutine = ManagerController.Instance.StartCoroutine(SetStarState());
    }

    /// <summary>
    /// Gives 10 s of immortality with star music. The material flashes every 0.1 s until DOKill
    /// stops the tween and restores white.
    /// </summary>
    IEnumerator SetStarState()
    {
        IsImmortal = true;

        yield return new WaitForEndOfFrame();

        SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.StarBonus);

        SpineAnimation.GetComponent<MeshRenderer>().material.color = Color.white;

        SpineAnimation.GetComponent<MeshRenderer>().material.DOColor(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.1f).SetLoops(-1,LoopType.Yoyo);
     
        yield return new WaitForSeconds(10);

        IsImmortal = false;

        SpineAnimation.GetComponent<MeshRenderer>().material.DOKill();

        SpineAnimation.GetComponent<MeshRenderer>().material.color = Color.white;
        SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.GameBgClip);
    }

    /// <summary>
    /// Protection blinks the sprite's alpha for timeProtect seconds, then restores it.
    /// </summary>
    IEnumerator SetProtectState(int timeProtect)
    {
        IsProtecting = true;

        yield return new WaitForEndOfFrame();
        
        SpineAnimation.GetComponent<MeshRenderer>().material.color = Color.white;

        SpineAnimation.GetComponent<MeshRenderer>().material.DOColor(new Color(1, 1, 1, 0.5f), 0.1f).SetLoops(-1,LoopType.Yoyo);
     
        yield return new WaitForSeconds(timeProtect);

        IsProtecting = false;

        SpineAnimation.GetComponent<MeshRenderer>().material.DOKill();

        SpineAnimation.GetComponent<MeshRenderer>().material.color = Color.white;
    }

    private void SetAttackState()
    {
        SetBigBounds(1);
        CanAttack = true;
    }

    /// <summary>
    /// With isBig true the current size and attack are kept; otherwise the player becomes small
    /// with no attack. Either way life, physics, colliders and animation are restored.
    /// </summary>
    public void ResetPlayer(bool isBig = false)
    {
        if (_protectCoroutine != null)
        {
            ManagerController.Instance.StopCoroutine(_protectCoroutine);
        }
        if (isBig)
        {
            
        }
        else
        {
            CanAttack = false;
            IsSmall = true;
            SetBigBounds(0);
        }
        MaxSpeed = MaxSpeedNormal;
        IsPlaying = true;
        Rigd.gravityScale = 1;
        Rigd.velocity = Vector2.zero;
        IsLive = true;
        IsProtecting = false;
        IsAttacking = false;
        SetCollider(true);
        RunAnimation(AnimationName.Stand);
        SpineAnimation.GetComponent<MeshRenderer>().material.color = Color.white;
    }

    /// <summary>
    /// Sets the flag read by Update for the 1.5 times movement boost.
    /// </summary>
    public void ButtonAttackDown()
    {
        IsAttackButtonPress = true;
    }

    public void ButtonAttackUp()
    {
        IsAttackButtonPress = false;
    }
}
