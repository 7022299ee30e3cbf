using UnityEngine;

/// <summary>
/// Moves an object along the solid colliders on a ground mask: it falls where nothing solid is
/// below and turns back at walls.
/// </summary>
public static class GroundSlider
{
    /// <summary>
    /// One frame of sliding; returns the direction (1 right, -1 left) after any turn at a wall.
    /// </summary>
    public static float Slide(Transform transform, LayerMask groundMask, float direct, float speed, float fallSpeed)
    {
        // Rays start at the centre and reach just past the collider's edge.
        Vector2 reach = transform.GetComponent<Collider2D>().bounds.size * 0.5f;
        reach += new Vector2(0.05f, 0.05f);
        if (!IsSolid(Physics2D.Raycast(transform.position, Vector2.down, reach.y, groundMask)))
        {
            transform.Translate(Vector2.down * fallSpeed * Time.deltaTime);
        }
        if (IsSolid(Physics2D.Raycast(transform.position, Vector2.right * direct, reach.x, groundMask)))
        {
            direct = -direct;
        }
        transform.Translate(Vector2.right * direct * speed * Time.deltaTime);
        return direct;
    }

    private static bool IsSolid(RaycastHit2D hit)
    {
        return hit.collider != null && !hit.collider.isTrigger;
    }
}
