/*
 * Builds a playable level from a JSON map, fills the scene with the objects it describes, and
 * spawns short-lived effects and items while the level is played. CreateMap shows the loading UI
 * and calls ClearMap to return the previous level's objects. It then calls LoadMap, which cuts the
 * tileset into Sprites and sends each named layer to a Create* builder. Each builder places its
 * objects under a fresh child of this transform, so ClearMap can later find them all two levels
 * deep. The builders share the scratch fields _tile, _position and _box and read _tileSize, so
 * _tileSize must be set before LoadMap runs. The public Create* helpers at the end parent their
 * spawned objects under Others, which CreateMap rebuilds after each load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;

public class MapController : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so whichever instance awakes last is the one other scripts reach.
	/// </summary>
	public static MapController Instance;
	private void Awake () {
		Instance = this;
	}


	/// <summary>
	/// Picks the "Maps/levelN" resource that LoadMap reads; every tenth value (10, 20, ...) is
	/// handled as a boss map.
	/// </summary>
	[Range(1, 80)]
    public int MapIndex = 1;
	[SerializeField] TilesetInfor _tilesetInfor;
	[SerializeField] MapInfor _mapInfor;
	public bool IsViewSprites;
	public List<Sprite> Sprites;
	[Header("UI References")]
	public Camera Cam;
	public MeshRenderer BgMaterial;
    public List<Texture> BgTextures;
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DSpeedBasedZoom CamSpeedZoom;
    public Transform CamTransform;
	public Destination Destination;
	public GameObject CheckPoint;
	public Transform LevelExit, LevelFall, LevelUnder, LevelEnter, LevelSpawn;
	public Transform LevelCloud, LevelCloudEnter, LevelCloudFinish, LevelCloudExit;
	public List<GameObject> ListBonusLevel;
	public GameObject SeaObj, UnderObj;
	public Transform Others;
	public Transform Bottom;
	[Header("Prefabs")]
	public GameObject TilePrefab;
	public GameObject BoxPrefab;
	public GameObject CoinPrefab;
	public GameObject ScoreObj;
	public GameObject CoinBonus;
	public GameObject HiddenBonusLevel;
	public GameObject BoundMonster;
	public GameObject PlayerBullet;
	public GameObject BulletExplosion;
	public GameObject EnemiesObstacle;
	public GameObject BombExplosiveEffect;
	[Header("Monsters")]
	public GameObject Worm;
	public GameObject Snail;
	public GameObject Frog;
	public GameObject Cactus;
	public GameObject Bird;
	public GameObject VBird;
	public GameObject SeaFish;
	public GameObject Octopus;
	public GameObject Crab;
	public GameObject Fireball;
	public GameObject Saw;
	public GameObject Chain;
	public GameObject Chain2;
	public GameObject Spider;
	public GameObject SeaBomb;
	public GameObject Turtle;
	public GameObject FFish;
	public GameObject Hedgehog;
	[Header("Boss")]
	public GameObject Boss1;
    public GameObject Boss2;
    public GameObject Boss3;
    public GameObject Boss4;

	[Header("Blocks hidden")]
	public GameObject HiddenBlock;
	[Header("Platform")]
	public GameObject DestroyableBlock;
	public GameObject StandDestroyBlock;
	public GameObject PlatformHorizontal, PlatformVertical;
	public GameObject PlatformVerticalMultiple;
	public GameObject PlatformMotor, PlatformMotorBig, PlatformGravity, PlatformZigzag;
	public GameObject Trampoline;
	public GameObject Trap;
	[Header("Blocks block")]
	public GameObject BonusBlock;
	[Header("Eat item")]
	public GameObject MushroomBig;
	public GameObject MushroomLive, FlowerShot, Star, Diamond, Baloon;

	[Header("Arrow")]
	public GameObject Arrow;
	[Header("Effect")]
	public GameObject BreakEffect;

	/// <summary>
	/// Scratch values shared by all the Create* builders; each builder overwrites them for every
	/// object it places, so nothing carries over between objects.
	/// </summary>
	GameObject _tile;
	/// <summary>
	/// Tile edge in world units, the tileset pixel size divided by 100; for example, 32 px gives
	/// 0.32.
	/// </summary>
	public float _tileSize;
	int _index;
	Vector3 _position;
	BoxCollider2D _box;

	/// <summary>
	/// Scales the input by 0.01 before sliding the background texture sideways; for example, delta
	/// 5 moves the offset by 0.05 along x.
	/// </summary>
	public void ScrollBg (float delta) {
		delta *= 0.01f;
		BgMaterial.material.mainTextureOffset += Vector2.right * delta;
	}

	/// <summary>
	/// Coroutine that rebuilds the scene for MapIndex; isNext is passed on to Player.ResetPlayer
	/// when the fader finishes.
	/// </summary>
	public IEnumerator CreateMap(bool isNext = false) {
		PageManager.Instance.GamePage.LevelView.text = "LEVEL " + MapIndex;
		SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.GameBgClip, true);
		PageManager.Instance.Loading.SetActive(true);
		Player.Instance.gameObject.SetActive(false);
		SeaObj.SetActive(false);
		UnderObj.SetActive(false);
		// Waits one frame so the loading screen switched on above can be drawn before the blocking
		// clear and load.
		yield return null;
		ClearMap();
		// Must come before LoadMap, because every builder converts pixel coordinates with
		// _tileSize.
		_tileSize = _tilesetInfor.TileSize / 100f;


		LoadMap("level" + MapIndex);

		// On boss maps the last argument comes from the map width, for example 0.32 * 100 - 0.16 =
		// 31.84 for 100 columns. Other maps use the Destination x plus 23 tiles, which is only
		// valid after LoadMap has run CreateDestination.
		if (MapIndex % 10 == 0) {
			ManagerController.Instance.InitBound (_tileSize, - _tileSize * _mapInfor.NumRow + _tileSize * 0.5f, - _tileSize * 0.5f, _tileSize * _mapInfor.NumCol - _tileSize * 0.5f);
		} else {
			ManagerController.Instance.InitBound (_tileSize, -_tileSize * _mapInfor.NumRow + _tileSize * 0.5f, -_tileSize * 0.5f, this.Destination.transform.position.x + _tileSize * 23);
		}

		// Recreated on every load because ClearMap returned the previous Others along with the
		// other children; it is created after LoadMap so it is not among the layer groups.
		Others = new GameObject("Others").transform;
		Others.SetParent(this.transform);



		PageManager.Instance.Loading.SetActive(false);
		Player.Instance.IsPlaying = true;
		// Everything inside this callback runs only when the fader finishes. The statements after
		// this call run at once, so the player is repositioned and reset before the callback turns
		// the player back on.
		PageManager.Instance.RunFaderOut(() => {
			Player.Instance.gameObject.SetActive(true);
			if (isNext) {
				Player.Instance.ResetPlayer (true);
			} else {
				Player.Instance.ResetPlayer(false);
			}
			Player.Instance.CheckPoint = Player.Instance.transform.position;
			PageManager.Instance.Control.SetActive(true);
			PageManager.Instance.GamePage.TopBar.gameObject.SetActive(true);

			// PlayerPrefs flags carry power-ups into the new level; each is applied once and then
			// cleared to 0, so it is not applied again on the next load.
			if (PlayerPrefs.GetInt("mushroom") == 1) {
				Player.Instance.SetBigBounds (1);
				PlayerPrefs.SetInt("mushroom", 0);
			}
			if (PlayerPrefs.GetInt("flower") == 1) {
				Player.Instance.SetBigBounds (1);
				Player.Instance.CanAttack = true;
				PlayerPrefs.SetInt("flower", 0);
			}
			if (PlayerPrefs.GetInt("star") == 1) {
				Player.Instance.StarState ();
				PlayerPrefs.SetInt("star", 0);
			}

		}, 0.3f);

		// Places Bottom two rows below the last map row; for example, 15 rows at 0.32 gives y =
		// -5.44.
		Bottom.transform.position = new Vector3 (0, -(_mapInfor.NumRow + 2) * _tileSize);
		// Detaches the player first, because the player may be parented to an object that ClearMap
		// has already returned.
		Player.Instance.transform.SetParent(null);
		Player.Instance.IsWater = false;
		Player.Instance.Speed = 0;
		Player.Instance.Swimbubble.gameObject.SetActive(false);
		Player.Instance.Rigd.velocity = Vector2.zero;
		Player.Instance.OldPosition = Camera.main.transform.position;
		Player.Instance.PlayerOldPosition = Player.Instance.transform.position;
		ManagerController.Instance.SetNewGame ();
	}

	/// <summary>
	/// Returns every child of this transform and every grandchild. The first pass empties each
	/// group by taking index 0 repeatedly, since detaching shifts the indices. The second pass then
	/// removes the emptied groups the same way, reusing the child count read before either pass.
	/// </summary>
	public void ClearMap() {
		Player.Instance.gameObject.SetActive(false);
		int children = transform.childCount;
		int childrenInChild = 0;
		Transform child;
		for (var i = 0; i < children; i++) {
			child = transform.GetChild (i);
			childrenInChild = child.childCount;
			for (var j = 0; j < childrenInChild; j++) {
				var g = child.GetChild (0);
				g.SetParent(null);
				g.Recycle();
			}
		}
		for (var i = 0; i < children; i++) {
			child = transform.GetChild (0);
			child.SetParent(null);
			child.Recycle();
		}
	}

	/// <summary>
	/// Reads the map size first, because CreateLayer walks exactly NumRow * NumCol entries of each
	/// tile layer.
	/// </summary>
	void LoadMap (string level) {
		var text = Resources.Load<TextAsset> ("Maps/" + level).text;
		var map = JSON.Parse (text);

		_mapInfor.NumRow = map ["height"].AsInt;
		_mapInfor.NumCol = map ["width"].AsInt;

		var allLayers = map ["layers"].AsArray;

		// Only the first tileset is used; its image name without ".png" serves as both the sprite
		// texture resource and the background key.
		var tile = map ["tilesets"] [0] ["image"].Value.Replace (".png", string.Empty);
		print ("Tile: " + tile);
		LoadSprites (tile);

        // Tests the digits 1 to 5 in order, so a name containing both "1" and "3" gets
        // BgTextures[0]. A name with none of them keeps the previous background.
        if (tile.Contains("1"))
        {
            BgMaterial.material.mainTexture = BgTextures[0];
        } else if (tile.Contains("2"))
        {
            BgMaterial.material.mainTexture = BgTextures[1];
        } else if (tile.Contains("3"))
        {
            BgMaterial.material.mainTexture = BgTextures[2];
        }
		else if (tile.Contains("4"))
        {
            BgMaterial.material.mainTexture = BgTextures[3];
        }
		else if (tile.Contains("5"))
        {
            BgMaterial.material.mainTexture = BgTextures[4];
        }


		// Layers are handled in file order, and names not listed below are ignored. Tile layers 2
		// and 3 get z offsets of 0.2 and 0.3.
		foreach (JSONNode l in allLayers) {
			if (l ["name"].Value == "layer1")
				CreateLayer (l);
			else if (l ["name"].Value == "layer2")
				CreateLayer (l, 0.2f);
			else if (l ["name"].Value == "layer3")
				CreateLayer (l, 0.3f);
			
			// hitboxes
			else if (l ["name"].Value == "physics")
				CreateBoxCollider (l, "Platforms", "Ground");
			else if (l ["name"].Value == "trap")
				CreateBoxCollider (l, "Obstacle", "Fire", true);

			// characters
			else if (l ["name"].Value == "enemies")
				CreateEnemies (l);

			// blocks
			else if (l ["name"].Value == "destroyable_blocks")
				CreateDestroyableBlock(l);
			else if (l ["name"].Value == "hidden_blocks")
				CreateHiddenBlock(l);
			else if (l ["name"].Value == "bonus_blocks")
				CreateBonusBlock (l);

			else if (l ["name"].Value == "stand_destroy_blocks")
				CreateStandDestroyBlock (l);

			// player start position
			else if (l ["name"].Value == "player")
				CreatePlayerPosition (l);
			// position for lvl exit
			else if (l ["name"].Value == "finish")
				CreateDestination (l);
			// position for checkpoint
			else if (l ["name"].Value == "checkpoint")
				CreateCheckPoint (l);

			// platform
			else if (l ["name"].Value == "platform_horizontal")
				CreateHorizontalPlatform (l, PlatformHorizontal);
			else if (l ["name"].Value == "platform_vertical")
				CreateVerticalPlatform (l, PlatformVertical);
			else if (l ["name"].Value == "platform_vertical_multiple")
				CreatePlatform (l, PlatformVerticalMultiple);
			else if (l ["name"].Value == "platform_gravity")
                CreatePlatform (l, PlatformGravity);
			else if (l ["name"].Value == "platform_zigzag")
				CreatePlatform (l, PlatformZigzag);
			else if (l ["name"].Value == "platform_motor")
				CreatePlatform (l, PlatformMotor);
			else if (l ["name"].Value == "platform_motor_big")
				CreatePlatform (l, PlatformMotorBig);
			else if (l ["name"].Value == "trampoline")
				CreatePlatform (l, Trampoline);

			// bonus
			else if (l ["name"].Value == "hidden_bonus_level")
				CreateHiddenBonusLevel (l);

			// items
			else if (l ["name"].Value == "coins")
				CreateCoins (l);

			else if (l ["name"].Value == "enemies_obstacles")
                CreatePlatform (l, EnemiesObstacle);

			_tile = null;
		}
		SetBossMap();
	}

	/// <summary>
	/// Boss maps (every tenth index) hide the level exit; all other maps show it.
	/// </summary>
	void SetBossMap() {
		if (MapIndex % 10 == 0) {
			this.Destination.gameObject.SetActive(false);
		}
		else {
			this.Destination.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Tile data is stored row by row, so _index equals i * NumCol + j. A value of 0 leaves the
	/// cell empty, and a value n draws Sprites[n - 1]. Cell (row 2, column 3) lands at x = 0.96, y
	/// = -0.64 when the tile size is 0.32.
	/// </summary>
	void CreateLayer (JSONNode node, float z = 0) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["data"].AsArray;
		_index = 0;
		int count = 0;
		for (int i = 0; i < _mapInfor.NumRow; i++) {
			for (int j = 0; j < _mapInfor.NumCol; j++) {
				if (data[_index].AsInt > 0) {
					_tile = TilePrefab.Spawn();
					_tile.GetComponent<SpriteRenderer>().sprite = Sprites[data[_index].AsInt - 1];
					_tile.transform.SetParent(parent);
					_position.x = j * _tileSize;
					_position.y = - i * _tileSize;
					_position.z = z;
					_tile.transform.position = _position;
					count++;
				}
				_index ++;
			}
		}
		// The group name records the layer name and how many tiles were placed, for example
		// "layer1 (412 childs)".
		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	/// <summary>
	/// The first property of each object picks the prefab, and objects without properties are
	/// skipped. Types with no branch are printed and not placed. The count in the group name is the
	/// number of objects, including any that were skipped.
	/// </summary>
	void CreateEnemies (JSONNode node) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			_tile = null;

			if (data [i] ["properties"].Count <= 0)
				continue;
			var o = data [i];
			var type = o ["properties"][0].Value;

			// enemies
			if (type == "worm") {
				_tile = Worm.Spawn();
				_tile.name = type;
			}
			else if (type == "snail") {
				_tile = Snail.Spawn();
				_tile.name = type;
			}
			else if (type == "frog") {
				_tile = Frog.Spawn();
				_tile.name = type;
			}
			else if (type == "cactus") {
				_tile = this.Cactus.Spawn();
				_tile.name = type;
			}
			else if (type == "bird") {
				_tile = Bird.Spawn();
				_tile.name = type;
			}
			else if (type == "vbird") {
				_tile = this.VBird.Spawn();
				_tile.name = type;
			}
			else if (type == "octopus") {
				_tile = Octopus.Spawn();
				_tile.name = type;
			}
			else if (type == "sea_fish") {
				_tile = this.SeaFish.Spawn();
				_tile.name = type;
			}
			else if (type == "crab") {
				_tile = Crab.Spawn();
				_tile.name = type;
			}	
			else if (type == "crab") {
				_tile = Crab.Spawn();
				_tile.name = type;
			}	
			else if (type == "ffish") {
				_tile = FFish.Spawn();
				_tile.name = type;
			}	
			else if (type == "hedgehog") {
				_tile = this.Hedgehog.Spawn();
				_tile.name = type;
			}		

			else if (type == "skeleton") {
				// Skeleton objects read a second property to choose the boss; any value other than
				// "1" to "4" falls back to Boss2. The later rename gives the boss the name
				// "skeleton".
				var boss = o ["properties"][1].Value;
				if (boss == "1") {
					_tile = this.Boss1.Spawn();
				} else if (boss == "2") {
					_tile = this.Boss2.Spawn();
				}
				else if (boss == "3") {
					_tile = this.Boss3.Spawn();
				} else if (boss == "4") {
					_tile = this.Boss4.Spawn();
				} else  {
					_tile = this.Boss2.Spawn();
				}
				print(boss);
			}

			else if (type == "fireball") {
				_tile = this.Fireball.Spawn();
				_tile.name = type;
			}
			else if (type == "saw") {
				_tile = this.Saw.Spawn();
				_tile.name = type;
			}
			else if (type == "chain") {
				_tile = this.Chain.Spawn();
				_tile.name = type;
			}
			else if (type == "chain2") {
				_tile = Chain2.Spawn();
				_tile.name = type;
			}
			else if (type == "spider") {
				_tile = this.Spider.Spawn();
				_tile.name = type;
			}
			else if (type == "sea_bomb") {
				_tile = this.SeaBomb.Spawn();
				_tile.name = type;
			}
			else if (type == "turtle") {
				_tile = this.Turtle.Spawn();
				_tile.name = type;
			}
			else if (type == "ffish") {
				_tile = this.Turtle.Spawn();
				_tile.name = type;
			}

			if (_tile == null) {
				print(type);
			}
			if (_tile != null) {
				_tile.name = type;


				_tile.transform.SetParent(parent);
				float p_X = (float) Convert.ToDouble(o ["x"].Value);
	            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
				// Map coordinates are in pixels with y pointing down. Scaling by 0.01 and negating
				// y gives world units, and half a tile is shifted so the object lines up with the
				// centred tile sprites. For example, x = 320, y = 64 with a tile size of 0.32
				// gives (3.04, -0.48).
				_position.x = p_X * 0.01f - _tileSize * 0.5f;
				_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
				_tile.transform.position = _position;
			}


		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	/// <summary>
	/// Each rectangle becomes a BoxCollider2D on the named physics layer with the given tag; the
	/// trap layer passes trigger true so contact is reported without blocking movement.
	/// </summary>
	void CreateBoxCollider (JSONNode node, string layerName, string tag, bool trigger = false) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = BoxPrefab.Spawn();
			_tile.name = layerName;
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			float p_W = (float) Convert.ToDouble(o ["width"].Value) * 0.01f;
            float p_H = (float) Convert.ToDouble(o ["height"].Value) * 0.01f;
			_box = _tile.GetComponent<BoxCollider2D>();
			_box.size = new Vector2(p_W, p_H);
			_box.isTrigger = trigger;
			// The map gives the top-left corner, but the collider sits at the object's centre, so
			// half the width is added and half the height subtracted. For example, a 64x32 px box
			// at (0, 0) is placed at (0.16, 0) with size 0.64x0.32.
			_position.x = p_X * 0.01f - _tileSize * 0.5f + _box.size.x * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f - _box.size.y * 0.5f;
			_tile.transform.SetParent(parent);
			_tile.transform.position = _position;
			_tile.layer = LayerMask.NameToLayer(layerName);
			_tile.tag = tag;
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	void CreateCoins (JSONNode node) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = CoinPrefab.Spawn();
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}


	void CreateDestroyableBlock (JSONNode node) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;

		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = DestroyableBlock.Spawn();
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;

			// The second property chooses the hidden item. When there are two or more properties
			// but the value is not one of the four listed, SetItem is not called and the name is
			// unchanged. Objects with one property or none get None.
			if (data [i] ["properties"].Count > 1) {
				if (data[i]["properties"][1].Value == "coin") {
					_tile.name += "coin";
					_tile.GetComponent<DestroyBlock>().SetItem(DestroyBlockType.Coin);
				}
				else if (data[i]["properties"][1].Value == "baloon") {
					_tile.name += "baloon";
					_tile.GetComponent<DestroyBlock>().SetItem(DestroyBlockType.Baloon);
				} else if (data[i]["properties"][1].Value == "star") {
					_tile.name += "star";
					_tile.GetComponent<DestroyBlock>().SetItem(DestroyBlockType.Star);
				} else if (data[i]["properties"][1].Value == "mush") {
					_tile.name += "mush";
					_tile.GetComponent<DestroyBlock>().SetItem(DestroyBlockType.Mush);
				}
			}
			else {
				_tile.name += "none";
				_tile.GetComponent<DestroyBlock>().SetItem(DestroyBlockType.None);
			}
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	void CreateStandDestroyBlock (JSONNode node) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = StandDestroyBlock.Spawn();
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	void CreateHorizontalPlatform (JSONNode node, GameObject platform) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = platform.Spawn();
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
			// The first property is read as an integer length and must be set before
			// StartPlatform, which runs only after the position is final.
			_tile.GetComponent<HorizontalPlatform>().Length = o["properties"][0].AsInt;
			_tile.GetComponent<PlatformBase>().StartPlatform();
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	void CreateVerticalPlatform (JSONNode node, GameObject platform) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = platform.Spawn();
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
			_tile.GetComponent<PlatformBase>().StartPlatform();

            
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	/// <summary>
	/// Shared by several platform kinds and by trampolines and enemy obstacles; StartPlatform is
	/// called only when the prefab has a PlatformBase.
	/// </summary>
	void CreatePlatform(JSONNode node, GameObject platform) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			_tile = platform.Spawn();
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
			if (_tile.GetComponent<PlatformBase>() != null) {
				_tile.GetComponent<PlatformBase>().StartPlatform();
			}
		}

		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	/// <summary>
	/// Moves the player to each object in turn, so with several start objects the last one wins.
	/// </summary>
	void CreatePlayerPosition (JSONNode node) {
		var data = node ["objects"].AsArray;
		var count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			Player.Instance.transform.position = _position;
		}
	}
	/// <summary>
	/// As with the start position, only the last object's position stays on the Destination.
	/// </summary>
	void CreateDestination (JSONNode node) {
		var data = node ["objects"].AsArray;
		var count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			this.Destination.SetPosition (_position);
		}
	}

	/// <summary>
	/// A single CheckPoint object is reused: it is shown at the last listed position, or hidden
	/// when the layer has no objects.
	/// </summary>
	void CreateCheckPoint(JSONNode node) {
		var data = node ["objects"].AsArray;
		var count = data.Count;
		if (count > 0) {
			CheckPoint.SetActive(true);
			for (int i = 0; i < count; i++) {
				var o = data [i];
				float p_X = (float) Convert.ToDouble(o ["x"].Value);
				float p_Y = (float) Convert.ToDouble(o ["y"].Value);
				_position.x = p_X * 0.01f - _tileSize * 0.5f;
				_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
				CheckPoint.transform.position = _position;
			}
		} else {
			CheckPoint.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds ListBonusLevel for GetBonusLevel, and only objects with properties become zones.
	/// The last property is both the zone's name and its type.
	/// </summary>
	void CreateHiddenBonusLevel (JSONNode node) {
		ListBonusLevel.Clear();
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			if (o["properties"].Count > 0) {
			_tile = this.HiddenBonusLevel.Spawn();
			ListBonusLevel.Add(_tile);
			string type = o["properties"][o["properties"].Count - 1].Value;
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			float p_W = (float) Convert.ToDouble(o ["width"].Value) * 0.01f;
            float p_H = (float) Convert.ToDouble(o ["height"].Value) * 0.01f;
			_box = _tile.GetComponent<BoxCollider2D>();
			// Like the colliders, each zone is centred on its rectangle. Zones narrower or shorter
			// than 0.32 are widened to 0.32 and keep the plain corner-based position on that axis.
			// For example, a 0-width point at x = 320 ends up at x = 3.04 with width 0.32.
			_position.x = p_X * 0.01f - _tileSize * 0.5f + p_W * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f - p_H * 0.5f;
			if (p_W < 0.32f) {
				_position.x = p_X * 0.01f - _tileSize * 0.5f;
				p_W = 0.32f;
			}
			if (p_H < 0.32f) {
				p_H = 0.32f;
				_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			}
			_box.size = new Vector2(p_W, p_H);
			_tile.name = type;
			_tile.tag = "Untagged";
			// Water zones also get a BoundMonster at the same spot, and clouds_exit zones are
			// tagged for lookup; every other zone is left untagged.
			if (type == "water") {
				GameObject go = this.BoundMonster.Spawn();
				go.transform.SetParent(parent);
				go.transform.position = _position;
			}
			if (type == "clouds_exit") {
				_tile.tag = "clouds_exit";
			}
			_tile.transform.position = _position;

			}
		}
		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	/// <summary>
	/// The first property picks the reward. Unlisted values keep the prefab's own BonusType and
	/// name, and InitBlock runs only after the type and position are set.
	/// </summary>
	void CreateBonusBlock (JSONNode node) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			var itemType = o ["properties"][0].Value;
			_tile = BonusBlock.Spawn();
			if (itemType == "coin") {
				_tile.name = itemType;
				_tile.GetComponent<BonusBlock>().BonusType = BonusType.Coin;
			} else if (itemType == "mush") {
				_tile.name = itemType;
				_tile.GetComponent<BonusBlock>().BonusType = BonusType.Mush;
			} else if (itemType == "star") {
				_tile.name = itemType;
				_tile.GetComponent<BonusBlock>().BonusType = BonusType.Star;
			} else if (itemType == "baloon") {
				_tile.name = itemType;
				_tile.GetComponent<BonusBlock>().BonusType = BonusType.Baloon;
			}
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
			_tile.GetComponent<BonusBlock>().InitBlock();
		}
		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
		_tile = null;
	}

	/// <summary>
	/// Same pattern as bonus blocks but with HiddenType; InitBlock runs last, after the type and
	/// position are assigned.
	/// </summary>
	void CreateHiddenBlock (JSONNode node) {
		Transform parent = new GameObject().transform;
		parent.SetParent(this.transform);
		var data = node ["objects"].AsArray;
		int count = data.Count;
		for (int i = 0; i < count; i++) {
			var o = data [i];
			var itemType = o ["properties"][0].Value;
			_tile = HiddenBlock.Spawn();
			if (itemType == "diamond") {
				_tile.name = itemType;
				_tile.GetComponent<HiddenBlock>().HiddenType = HiddenType.Diamond;
			} else if (itemType == "coin") {
				_tile.name = itemType;
				_tile.GetComponent<HiddenBlock>().HiddenType = HiddenType.Coin;
			} else if (itemType == "mush") {
				_tile.name = itemType;
				_tile.GetComponent<HiddenBlock>().HiddenType = HiddenType.Mush;
			} else if (itemType == "star") {
				_tile.name = itemType;
				_tile.GetComponent<HiddenBlock>().HiddenType = HiddenType.Star;
			}
			_tile.transform.SetParent(parent);
			float p_X = (float) Convert.ToDouble(o ["x"].Value);
            float p_Y = (float) Convert.ToDouble(o ["y"].Value);
			_position.x = p_X * 0.01f - _tileSize * 0.5f;
			_position.y = - p_Y * 0.01f + _tileSize * 0.5f;
			_tile.transform.position = _position;
			_tile.GetComponent<HiddenBlock>().InitBlock();
		}
		parent.name = string.Format("{1} ({0} childs)", count, node["name"].Value);
	}

	public bool IsCreatingMap;
	string currentTile;
	Texture2D texture;
	/// <summary>
	/// Slices the tileset texture into TileSize squares separated by Padding. The loop starts at
	/// the texture's bottom row because Rect y grows upward, so Sprites[0] is the top-left tile.
	/// </summary>
	void LoadSprites (string tileName) {
		if (currentTile == tileName)
			return;
		Sprites.Clear();
		texture = Resources.Load<Texture2D> ("Maps/" + tileName);
		for (int i = _tilesetInfor.NumRow - 1; i >= 0; i--) {
			for (int j = 0; j < _tilesetInfor.NumCol; j++) {
				// Each cell starts half a padding inside its slot; with TileSize 32 and Padding 2,
				// column 1 starts at x = 34 + 1 = 35.
				Sprites.Add(Sprite.Create (texture, 
					new Rect ((_tilesetInfor.TileSize + _tilesetInfor.Padding) * j + _tilesetInfor.Padding * 0.5f 
						, (_tilesetInfor.TileSize + _tilesetInfor.Padding) * i + _tilesetInfor.Padding * 0.5f, 
						_tilesetInfor.TileSize, _tilesetInfor.TileSize), 
					new Vector2 (0.5f, 0.5f)));
			}
		}
		// Optional debug view that lays every slice out in a grid at 0.01 units per pixel, so a
		// maintainer can check the slicing order.
		if (IsViewSprites) {
			for (int i = 0; i < _tilesetInfor.NumRow; i++) {
				for (int j = 0; j < _tilesetInfor.NumCol; j++) {
					GameObject newObj = new GameObject("tile");
					newObj.transform.position = new Vector3(j * _tilesetInfor.TileSize * 0.01f, - i * _tilesetInfor.TileSize * 0.01f);
					SpriteRenderer sp = newObj.AddComponent<SpriteRenderer>();
					sp.sprite = Sprites[i * _tilesetInfor.NumCol + j];
				}
			}
		}
	}




	/// <summary>
	/// The score text rises 0.64 units in 0.3 s, drops 0.2 units in 0.2 s, and is then returned
	/// with Recycle.
	/// </summary>
	public void CreateScoreObject (Vector2 position, string strScore) {
		Transform score = ScoreObj.Spawn(Others).transform;
		score.position = position;
		score.GetComponentInChildren<TextMesh>().text = strScore;
		score.DOMoveY(score.position.y + 0.64f, 0.3f)
		.OnComplete(() => {
			score.DOMoveY(score.position.y - 0.2f, 0.2f)
			.OnComplete(() => {
				score.Recycle();	
			});
		});
	}

	public void CreateCoinBonus(Vector2 position) {
		Transform coin = CoinBonus.Spawn(Others).transform;
		coin.position = position;
		// The coin rises one unit and then falls 0.3 units while fading. The colour is first reset
		// to opaque white so a reused instance does not start out transparent. The coin is counted
		// when the fall ends, before the 0.1 s delay and 0.4 s fade have finished.
		coin.DOMoveY(coin.position.y + 1, 0.2f)
		.OnComplete(() => {
			coin.GetComponent<SpriteRenderer>().color = Color.white;
			coin.GetComponent<SpriteRenderer>().DOColor(new Color(1,1,1,0), 0.4f).SetDelay(0.1f).SetEase(Ease.InCubic);
			coin.DOMoveY(coin.position.y - 0.3f, 0.3f)
			.OnComplete(() => {
				coin.gameObject.Recycle();
				ManagerController.Instance.AddCoin(1);	
			});
		});
	}

	/// <summary>
	/// Matches on the name CreateHiddenBonusLevel gave each zone, and returns null when no zone of
	/// that type exists in the current map.
	/// </summary>
	public GameObject GetBonusLevel (string type) {
		return ListBonusLevel.Find(s => s.name == type);
	}

	public void CreateStar (Vector2 position) {
		Transform star = this.Star.Spawn(Others).transform;
		star.position = position;
		star.GetComponent<ItemBase>().ActiveItem();
	}

	public void CreateDiamond (Vector2 position) {
		Transform diamond = this.Diamond.Spawn(Others).transform;
		diamond.position = position;
		diamond.GetComponent<ItemBase>().ActiveItem();
	}

	/// <summary>
	/// A small player gets the growth mushroom; an already big player gets the flower instead.
	/// </summary>
	public void CreateMushroom (Vector2 position) {
		if (Player.Instance.IsSmall) {
			Transform mush = this.MushroomBig.Spawn(Others).transform;
			mush.position = position;
			mush.GetComponent<Mushroom>().ActiveItem();
		}
		else {
			Transform mush = this.FlowerShot.Spawn(Others).transform;
			mush.position = position;
			mush.GetComponent<ItemBase>().ActiveItem();
		}
	}
	/// <summary>
	/// Breaking a block also adds 5 to the score each time this is called.
	/// </summary>
	public void CreateBreakEffect (Vector2 position) {
		var effect = this.BreakEffect.Spawn().transform;
		effect.SetParent(Others);
		effect.position = position;
		ManagerController.Instance.AddScore(5);
	}
	public void CreateBombExplosiveEffect (Vector2 position) {
		var effect = this.BombExplosiveEffect.Spawn().transform;
		effect.SetParent(Others);
		effect.position = position;
	}

	/// <summary>
	/// The balloon appears one unit above the given position.
	/// </summary>
	public void CreateBaloon (Vector2 position) {
		var baloon = this.Baloon.Spawn().transform;
		baloon.SetParent(Others);
		baloon.position = position + Vector2.up;
	}

	/// <summary>
	/// Only the direction is set here, left or right.
	/// </summary>
	public void CreatePlayerBullet (Vector3 position, bool directLeft) {
		PlayerBullet p = this.PlayerBullet.Spawn().GetComponent<PlayerBullet>();
		p.transform.SetParent(Others);
		p.transform.position = position;
		if (directLeft) {
			p.Direct = Vector2.left;
		} else {
			p.Direct = Vector2.right;
		}
	}

	public void CreatePlayerBulletExplosion (Vector3 position) {
		BulletExplosion.Spawn(Others, position);
	}
}
