/*
 * Serializable tileset grid settings: row and column counts, padding and tile size.
 */
using UnityEngine;
using System;

[Serializable]
public class TilesetInfor
{
	public int NumRow = 14;
	public int NumCol = 26;
	public int Padding = 2;
	
	public int TileSize = 32;
}
