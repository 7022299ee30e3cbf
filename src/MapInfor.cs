using System;

/// <summary>
/// Size of the loaded map in tiles, read from the map file by MapController.
/// </summary>
[Serializable]
public class MapInfor
{
	public int NumRow;
	public int NumCol;
}
