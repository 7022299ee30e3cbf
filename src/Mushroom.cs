using UnityEngine;

/// <summary>
/// After rising out of its block, slides along the ground, falls off edges and turns back at
/// walls. Ground and walls are the solid colliders on GroundMask.
/// </summary>
public class Mushroom : ItemBase
{
    public LayerMask GroundMask;
    [SerializeField] float _speed = 2f;
    [SerializeField] float _fallSpeed = 5f;
    private bool _isMoving;
    private float _direct = 1;

    protected override void OnEnable()
    {
        base.OnEnable();
        _isMoving = false;
    }

    protected override void OnItemRisen()
    {
        _direct = 1;
        _isMoving = true;
    }

    void Update()
    {
        if (!_isMoving)
            return;
        // Rays start at the centre and reach just past the collider's edge.
        Vector2 reach = GetComponent<Collider2D>().bounds.size * 0.5f;
        reach += new Vector2(0.05f, 0.05f);
        if (!IsSolid(Physics2D.Raycast(transform.position, Vector2.down, reach.y, GroundMask)))
        {
            transform.Translate(Vector2.down * _fallSpeed * Time.deltaTime);
        }
        if (IsSolid(Physics2D.Raycast(transform.position, Vector2.right * _direct, reach.x, GroundMask)))
        {
            _direct = -_direct;
        }
        transform.Translate(Vector2.right * _direct * _speed * Time.deltaTime);
    }

    private bool IsSolid(RaycastHit2D hit)
    {
        return hit.collider != null && !hit.collider.isTrigger;
    }
}
