using UnityEngine;

/// <summary>
/// Travels Length tiles to the right and back.
/// </summary>
public class HorizontalPlatform : PlatformBase
{
    public int Length;

    public override void StartPlatform()
    {
        Travel = new Vector3(Length * MapController.Instance._tileSize, 0, 0);
        base.StartPlatform();
    }
}
