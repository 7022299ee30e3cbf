/*
 * Player projectile that moves along Direct every frame. A circle cast kills any monster the
 * bullet touches. A downward ray against solid ground bounces it upward, and side rays against
 * solid ground end it. Ending it spawns an explosion and recycles the object.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
    [SerializeField] float _speed = 1.0f;
    [SerializeField] float _velocityY = 5;
    public Vector2 Direct;

    [SerializeField] LayerMask _groundMask;
    [SerializeField] LayerMask _monsterMask;

    [SerializeField] Collider2D _collider;
    [SerializeField] Rigidbody2D _rigid;
    private RaycastHit2D _hit;

    // Update is called once per frame
    void Update()
    {
        // The radius is half the collider height. With a zero direction, the cast only finds
        // monsters overlapping the bullet's current position.
        _hit = Physics2D.CircleCast(transform.position, _collider.bounds.size.y * 0.5f, Vector2.zero, 1.0f, _monsterMask);
        if (_hit.collider != null)
        {
            _hit.collider.GetComponent<MonsterBase>().KillMonster2();
            DestroyBullet();
            return;
        }
        // Ở dưới.
        _hit = Physics2D.Raycast(transform.position, Vector2.down, _collider.bounds.size.y * 0.55f, _groundMask);
        // Trigger colliders are skipped, so only solid ground causes a bounce. A ray of 0.55 times
        // the height reaches just past the collider's bottom edge.
        if (_hit.collider != null && !_hit.collider.isTrigger)
        {
            // Keeps the horizontal velocity and replaces the vertical velocity with the bounce
            // speed.
            _rigid.velocity = new Vector2(_rigid.velocity.x, _velocityY);
        }

        _hit = Physics2D.Raycast(transform.position, Vector2.left, _collider.bounds.size.y * 0.55f, _groundMask);
        if (_hit.collider != null && !_hit.collider.isTrigger)
        {
            DestroyBullet();
            return;
        }

        _hit = Physics2D.Raycast(transform.position, Vector2.right, _collider.bounds.size.y * 0.55f, _groundMask);
        if (_hit.collider != null && !_hit.collider.isTrigger)
        {
            DestroyBullet();
            return;
        }

        // Scaled by deltaTime, so _speed is in units per second along Direct.
        transform.Translate(_speed * Direct * Time.deltaTime);
    }
    private void DestroyBullet()
    {
        MapController.Instance.CreatePlayerBulletExplosion(transform.position);
        gameObject.Recycle();
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawRay(transform.position, Vector3.down * _collider.bounds.size.y * 0.55f);

        Gizmos.DrawRay(transform.position, Vector3.left * _collider.bounds.size.y * 0.55f);
        Gizmos.DrawRay(transform.position, Vector3.right * _collider.bounds.size.y * 0.55f);
    }
}
