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
        _direct = GroundSlider.Slide(transform, GroundMask, _direct, _speed, _fallSpeed);
    }
}
