/*
 * Runs one puzzle level on a 15 by 15 grid with four height layers, and also serves as an in-scene
 * level editor while editMode is set. Levels are loaded from JSON into three parallel arrays: grid
 * holds each cell's resource name, gridG the spawned object, and gridS its Obj component. Update
 * either places and removes pieces with the mouse, or reads keys and screen quadrants to step the
 * player and push moveable objects, keeping all three arrays in step. A level ends on the A003
 * cell once sensorNo reaches zero, or by skip. Coroutines then fade out, may show an interstitial
 * and load the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using GoogleMobileAds;
using GoogleMobileAds.Api;

/// <summary>
/// SfxInit collects every AudioSource on this object, and SfxPlay indexes them from 0 to 4 by
/// effect name, so the sources must be attached in that order.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Manager : MonoBehaviour {
	
	//Variables
	//edits
	public TextAsset[] lvl;
	/// <summary>
	/// Selects which half of Update runs. EditorBtn flips it and saves the level when leaving the
	/// editor.
	/// </summary>
	public bool editMode;
	public Text levelNo;
	/// <summary>
	/// Receives "Fade" messages: false in Start to fade in, true before every scene change.
	/// </summary>
	public GameObject faderObj;
	
	private SaveObj[] sObj;
	/// <summary>
	/// Used only by lvlLoad to write a starter file. LvlSave declares its own locals with the same
	/// names.
	/// </summary>
	private List<SaveBlock> bObj = new List<SaveBlock>();
	private List<SaveObj> lObj = new List<SaveObj>();
	/// <summary>
	/// Parsed JSON of the current level. lvlLoad expects an "objects" array whose entries have
	/// name, x, y, z, r, xScale, yScale and zScale.
	/// </summary>
	private JsonData dObj;
	/// <summary>
	/// Source of the level number, sound and ads settings, skip count and progress. Found by object
	/// name in Start.
	/// </summary>
	private GameData gD;
	
	//editors
	public GameObject editPicker;
	/// <summary>
	/// Resource name of the piece the editor places. While it is empty, a left click creates
	/// nothing.
	/// </summary>
	private string editSelected = string.Empty;
	/// <summary>
	/// The piece being dragged, and the target of the r rotation key.
	/// </summary>
	private GameObject editG;
	/// <summary>
	/// True from the mouse-down that spawns a piece until the mouse-up that commits or destroys it.
	/// </summary>
	private bool editing = false;
	private int editSizeX;
	private int editSizeY;
	private int editOffset;
	/// <summary>
	/// The arrays below are sized with a literal 15, so changing this value also means changing
	/// their dimensions.
	/// </summary>
	private int gridSize = 15;
	/// <summary>
	/// Indexed [x, z, layer], where layer is the world height. An empty string marks a free cell. A
	/// multi-cell object writes its name into every cell it covers.
	/// </summary>
	private string[,,] grid = new string[15,15,4];
	/// <summary>
	/// Kept in step with grid. Every move or removal updates all three arrays together.
	/// </summary>
	private GameObject[,,] gridG = new GameObject[15,15,4];
	private Obj[,,] gridS = new Obj[15,15,4];
	/// <summary>
	/// Editor layer from 0 to 3. It is also the world y of newly placed pieces.
	/// </summary>
	private int layer = 0;
	
	//game
	private GameObject player;
	private Obj playerObj;
	/// <summary>
	/// Found by its "(Clone)" name in lvlLoad. SensorManager sends it ExitActivate.
	/// </summary>
	private GameObject exit;
	/// <summary>
	/// Earliest Time.time at which the next gameplay step may run. Each step sets it 0.3 s ahead.
	/// </summary>
	private float moveTime = 0.0f;
	/// <summary>
	/// Counted up by lvlLoad for each sensor object and adjusted by SensorManager. When it reaches
	/// zero, the exit opens.
	/// </summary>
	private int sensorNo = 0;
	private bool finished = false;
	//tips
	public GameObject tip01;
	public GameObject tip05;
	public GameObject tip39;
	//finished game
	public GameObject finishedGame;
	public GameObject rateTip;
	//menu
	public GameObject skip;
	public Text skipQty;
	public GameObject menu;
	public GameObject purchase;
	public GameObject cloud;
	public GameObject dust;
	//controls
	private string touchArea = "none";
	
	//sfx
	private bool playSound;
	private AudioSource[] aSources;
	/// <summary>
	/// Pool of playing slots. SfxPlay fills the first slot that is empty or whose source has
	/// stopped.
	/// </summary>
	private AudioSource[] sfxQueue = new AudioSource[100];

	//ads
	private InterstitialAd interstitial;
	
	// Use this for initialisation
	void Start () {

		// Must run first, because SfxInit and lvlLoad both read gD. The scene needs an object
		// named GameData that has this component.
		gD = GameObject.Find("GameData").GetComponent<GameData>();

		SfxInit();
		
		//load the level
		lvlLoad();
		
		//fade in!
		faderObj.SendMessage("Fade", false);
		
		// Levels 1, 5 and 39 show a tip panel. tipClose hides all three.
		int i = gD.GetLevel();
		if (i == 1){
			tip01.SetActive(true);
		}
		if (i == 5){
			tip05.SetActive(true);
		}
		if (i == 39){
			tip39.SetActive(true);
		}

		// Requested at start so that an ad may already be loaded when PlayVideo runs at the end of
		// the level.
		if (gD.GetAds()){
			RequestInterstitial();
		}

		//GA
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game Start",i);

	}
	
	/// <summary>
	/// In edit mode this handles layer keys, rotation, left-drag placement and right-click removal.
	/// Otherwise it performs at most one player step per call once moveTime has passed.
	/// </summary>
	void Update(){
		
		if (editMode == true){
			
			// The backtick key selects layer 0 and the digits 1 to 3 select the others. The
			// LayerNo label mirrors the choice.
			if (Input.GetKeyDown("`")){
				
				layer = 0;
				GameObject.Find("LayerNo").GetComponent<Text>().text = layer.ToString();
				
			}
			if (Input.GetKeyDown("1")){
				
				layer = 1;
				GameObject.Find("LayerNo").GetComponent<Text>().text = layer.ToString();
				
			}
			if (Input.GetKeyDown("2")){
				
				layer = 2;
				GameObject.Find("LayerNo").GetComponent<Text>().text = layer.ToString();
				
			}
			if (Input.GetKeyDown("3")){
				
				layer = 3;
				GameObject.Find("LayerNo").GetComponent<Text>().text = layer.ToString();
				
			}
			
			// Rotates the current piece 90 degrees about y and wraps 360 to 0. For example, 270
			// becomes 360, which is stored as 0.
			if (Input.GetKeyDown("r")){
				if (editG != null){
					float rY = editG.transform.rotation.eulerAngles.y;
					rY += 90;
					if (rY == 360){
						rY = 0;
					}
					editG.transform.rotation = Quaternion.Euler(0, rY, 0);
				}
			}
			
			// Projects the mouse to world space and rounds x and z to cell indices. A piece is
			// spawned only if every cell of its footprint on the current layer is free. For
			// example, a 2 by 1 piece at (4, 7) checks grid[4,7] and grid[5,7].
			if (Input.GetMouseButtonDown(0)){
				
				Vector3 mP = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				double x = Math.Round(mP.x);
				double y = Math.Round(mP.z);
				
				// editOffset is the larger of editSizeX and editSizeY less 1, so a large piece must
				// start far enough from the edge to fit. For example, sX = 3 gives offset 2, so x
				// and z may range from 0 to 12 and the piece covers up to cell 14. The same offset
				// bounds both axes.
				if (x >= 0 && x < (gridSize - editOffset) && y >= 0 && y < (gridSize - editOffset) && editSelected != string.Empty){
					
					bool isEmpty = true;
					for (int i = (int)x; i < ((int)x + editSizeX); i++){
						for (int j = (int)y; j < ((int)y + editSizeY); j++){
							if (grid[i,j,layer] != string.Empty){
								isEmpty = false;
							}
						}
					}
					
					if (isEmpty == true){
						editing = true;
						editG = Instantiate((GameObject)Resources.Load(editSelected), new Vector3((int)x, layer, (int)y), Quaternion.identity);
					}
					
				}
				
			}else if (Input.GetMouseButton(0)){
				
				// While the button is held, the piece follows the cursor only onto free in-range
				// cells. Otherwise it stays at its last valid spot.
				if (editing == true){
					Vector3 mP = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					double x = Math.Round(mP.x);
					double y = Math.Round(mP.z);
					
					if (x >= 0 && x < (gridSize - editOffset) && y >= 0 && y < (gridSize - editOffset)){
						
						bool isEmpty = true;
						for (int i = (int)x; i < ((int)x + editSizeX); i++){
							for (int j = (int)y; j < ((int)y + editSizeY); j++){
								if (grid[i,j,layer] != string.Empty){
									isEmpty = false;
								}
							}
						}
						
						if (isEmpty == true){
							editG.transform.position = new Vector3((int)x, layer, (int)y);
						}
						
					}
				}
				
			}else if (Input.GetMouseButtonUp(0)){
				
				// On release, the piece is written into all three arrays for each covered cell. If
				// the release cell is out of range or occupied, the piece is destroyed instead.
				if (editing == true){
					Vector3 mP = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					double x = Math.Round(mP.x);
					double y = Math.Round(mP.z);
					
					if (x >= 0 && x < (gridSize - editOffset) && y >= 0 && y < (gridSize - editOffset)){
						
						bool isEmpty = true;
						for (int i = (int)x; i < ((int)x + editSizeX); i++){
							for (int j = (int)y; j < ((int)y + editSizeY); j++){
								if (grid[i,j,layer] != string.Empty){
									isEmpty = false;
								}
							}
						}
						
						if (isEmpty == true){
							editG.transform.position = new Vector3((int)x, layer, (int)y);
							editing = false;
							for (int i = (int)x; i < ((int)x + editSizeX); i++){
								for (int j = (int)y; j < ((int)y + editSizeY); j++){
									grid[i,j,layer] = editSelected;
									gridG[i,j,layer] = editG;
									gridS[i,j,layer] = editG.GetComponent<Obj>();
								}
							}
						}else {
							Destroy(editG);
							editing = false;
						}
						
					}else {
						Destroy(editG);
						editing = false;
					}
				}
				
			}
			
			// Destroys the object at the clicked cell, then RefreshEditor saves and reloads. This
			// clears every cell of a multi-cell object, not only the one clicked.
			if (Input.GetMouseButtonDown(1)){
				
				Vector3 mP = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				double x = Math.Round(mP.x);
				double y = Math.Round(mP.z);
				int X = (int)x;
				int Y = (int)y;
				
				if (X >= 0 && X < gridSize && Y >= 0 && Y < gridSize){
					DestroyImmediate(gridG[X,Y,layer]);
					RefreshEditor();
				}
				
			}
			
		}else {
			
			//Toggle for end
			if (Input.GetKeyDown(".") && finished == false){
				// The period key ends the level at once.
				FinishManager();
			}
			
			if (finished == false && Time.time > moveTime){
				
				if (player != null){
					
					// x and z of the player's position are grid cells, and y is its layer.
					int x = (int)player.transform.position.x;
					int y = (int)player.transform.position.z;
					int l = (int)player.transform.position.y;
					
					//get finger position
					if (Input.touchCount > 0){
						// Screen quadrants map to directions: lower-left gives left, upper-left
						// gives up, lower-right gives down and upper-right gives right. A touch
						// exactly on a midline leaves touchArea unchanged.
						if (Input.GetTouch(0).position.x < Screen.width / 2){
							if (Input.GetTouch(0).position.y < Screen.height / 2){
								touchArea = "left";
							}else if (Input.GetTouch(0).position.y > Screen.height / 2){
								touchArea = "up";
							}
						}else if (Input.GetTouch(0).position.x > Screen.width / 2){
							if (Input.GetTouch(0).position.y < Screen.height / 2){
								touchArea = "down";
							}else if (Input.GetTouch(0).position.y > Screen.height / 2){
								touchArea = "right";
							}
						}
					}
					
					// The player walks into an empty cell that has something beneath it, or pushes
					// a moveable object through MoveObj. When pushing, the player's entries move
					// only after MoveObj has vacated the target cell. Move gets true when it is a
					// push.
					if (Input.GetKey("left") || touchArea == "left"){
						
						if (x >= 1){
							
							if (grid[(x - 1), y, l] == string.Empty && grid[(x - 1), y, (l - 1)] != string.Empty){
								
								moveTime = Time.time + 0.3f;
								grid[(x - 1), y, l] = grid[x, y, l];
								grid[x, y, l] = string.Empty;
								gridG[(x - 1), y, l] = gridG[x, y, l];
								gridG[x, y, l] = null;
								gridS[(x - 1), y, l] = gridS[x, y, l];
								gridS[x, y, l] = null;
								
								// The block the player just left is checked for crumbling.
								// CrumbleObj empties that cell, so it no longer counts as floor.
								if (gridS[x, y, l - 1].IsCrumble()){
									CrumbleObj(x, y, (l - 1));
								}
								
								playerObj.Move("left",false);
								
							}else if (grid[(x - 1), y, l] != string.Empty && gridS[(x - 1), y, l].moveable){
								
								if (MoveObj((x - 1), y, l, "left")){
									
									moveTime = Time.time + 0.3f;
									grid[(x - 1), y, l] = grid[x, y, l];
									grid[x, y, l] = string.Empty;
									gridG[(x - 1), y, l] = gridG[x, y, l];
									gridG[x, y, l] = null;
									gridS[(x - 1), y, l] = gridS[x, y, l];
									gridS[x, y, l] = null;
									
									if (gridS[x, y, l - 1].IsCrumble()){
										CrumbleObj(x, y, (l - 1));
									}
									
									playerObj.Move("left",true);
									
								}
								
							}
							
						}
						
					}else if (Input.GetKey("right") || touchArea == "right"){
						
						// Right, down and up repeat the left branch with x + 1, z - 1 and z + 1.
						// The bound checks keep each index within 0 to gridSize - 1.
						if (x < (gridSize - 1)){
							
							if (grid[(x + 1), y, l] == string.Empty && grid[(x + 1), y, (l - 1)] != string.Empty){
								
								moveTime = Time.time + 0.3f;
								grid[(x + 1), y, l] = grid[x, y, l];
								grid[x, y, l] = string.Empty;
								gridG[(x + 1), y, l] = gridG[x, y, l];
								gridG[x, y, l] = null;
								gridS[(x + 1), y, l] = gridS[x, y, l];
								gridS[x, y, l] = null;
								
								if (gridS[x, y, l - 1].IsCrumble()){
									CrumbleObj(x, y, (l - 1));
								}
								
								playerObj.Move("right",false);
								
							}else if (grid[(x + 1), y, l] != string.Empty && gridS[(x + 1), y, l].moveable){
								
								if (MoveObj((x + 1), y, l, "right")){
									
									moveTime = Time.time + 0.3f;
									grid[(x + 1), y, l] = grid[x, y, l];
									grid[x, y, l] = string.Empty;
									gridG[(x + 1), y, l] = gridG[x, y, l];
									gridG[x, y, l] = null;
									gridS[(x + 1), y, l] = gridS[x, y, l];
									gridS[x, y, l] = null;
									
									if (gridS[x, y, l - 1].IsCrumble()){
										CrumbleObj(x, y, (l - 1));
									}
									
									playerObj.Move("right",true);
									
								}
								
							}
							
						}
						
					}else if (Input.GetKey("down") || touchArea == "down"){
						
						if (y >= 1){
							
							if (grid[x, (y - 1), l] == string.Empty && grid[x, (y - 1), (l - 1)] != string.Empty){
								
								moveTime = Time.time + 0.3f;
								grid[x, (y - 1), l] = grid[x, y, l];
								grid[x, y, l] = string.Empty;
								gridG[x, (y - 1), l] = gridG[x, y, l];
								gridG[x, y, l] = null;
								gridS[x, (y - 1), l] = gridS[x, y, l];
								gridS[x, y, l] = null;
								
								if (gridS[x, y, l - 1].IsCrumble()){
									CrumbleObj(x, y, (l - 1));
								}
								
								playerObj.Move("down",false);
								
							}else if (grid[x, (y - 1), l] != string.Empty && gridS[x, (y - 1), l].moveable){
								
								if (MoveObj(x, (y - 1), l, "down")){
									
									moveTime = Time.time + 0.3f;
									grid[x, (y - 1), l] = grid[x, y, l];
									grid[x, y, l] = string.Empty;
									gridG[x, (y - 1), l] = gridG[x, y, l];
									gridG[x, y, l] = null;
									gridS[x, (y - 1), l] = gridS[x, y, l];
									gridS[x, y, l] = null;
									
									if (gridS[x, y, l - 1].IsCrumble()){
										CrumbleObj(x, y, (l - 1));
									}
									
									playerObj.Move("down",true);
									
								}
								
							}
							
						}
						
					}else if (Input.GetKey("up") || touchArea == "up"){
						
						if (y < (gridSize - 1)){
							
							if (grid[x, (y + 1), l] == string.Empty && grid[x, (y + 1), (l - 1)] != string.Empty){
								
								moveTime = Time.time + 0.3f;
								grid[x, (y + 1), l] = grid[x, y, l];
								grid[x, y, l] = string.Empty;
								gridG[x, (y + 1), l] = gridG[x, y, l];
								gridG[x, y, l] = null;
								gridS[x, (y + 1), l] = gridS[x, y, l];
								gridS[x, y, l] = null;
								
								if (gridS[x, y, l - 1].IsCrumble()){
									CrumbleObj(x, y, (l - 1));
								}
								
								playerObj.Move("up",false);
								
							}else if (grid[x, (y + 1), l] != string.Empty && gridS[x, (y + 1), l].moveable){
								
								if (MoveObj(x, (y + 1), l, "up")){
									
									moveTime = Time.time + 0.3f;
									grid[x, (y + 1), l] = grid[x, y, l];
									grid[x, y, l] = string.Empty;
									gridG[x, (y + 1), l] = gridG[x, y, l];
									gridG[x, y, l] = null;
									gridS[x, (y + 1), l] = gridS[x, y, l];
									gridS[x, y, l] = null;
									
									if (gridS[x, y, l - 1].IsCrumble()){
										CrumbleObj(x, y, (l - 1));
									}
									
									playerObj.Move("up",true);
									
								}
								
							}
							
						}
						
					}
					
					//check on end for sensors
					if (grid[x, y, (l - 1)] == "A003" && sensorNo == 0){
						FinishManager();
					}
					
				}
				
				// Cleared only after a step window, so a button press during the 0.3 s wait is
				// kept and gives exactly one step when the wait ends.
				touchArea = "none";
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Starts the object's crumble and removes it from all three arrays, so the grid no longer
	/// treats it as floor, whatever StartCrumble does to the object.
	/// </summary>
	private void CrumbleObj(int x, int z, int l){
		gridS[x, z, l].StartCrumble();
		grid[x, z, l] = string.Empty;
		gridG[x, z, l] = null;
		gridS[x, z, l] = null;
	}
	
	/// <summary>
	/// Pushes the object at (x, z, l) one cell under the walking rule: the target must be empty and
	/// have something beneath it. Pushes do not chain, so a box against another box fails. For
	/// example, with the player at (5, 3) pushing left, this checks (3, 3, l) and (3, 3, l - 1). It
	/// returns false when blocked, out of bounds or given an unknown direction.
	/// </summary>
	private bool MoveObj(int x, int z, int l, string dir){
		
		if (dir == "left"){
			
			if (x >= 1){
				
				if (grid[(x - 1), z, l] == string.Empty && grid[(x - 1), z, (l - 1)] != string.Empty){
					
					gridS[x, z, l].Move("left",false);
					
					moveTime = Time.time + 0.3f;
					grid[(x - 1), z, l] = grid[x, z, l];
					grid[x, z, l] = string.Empty;
					gridG[(x - 1), z, l] = gridG[x, z, l];
					gridG[x, z, l] = null;
					gridS[(x - 1), z, l] = gridS[x, z, l];
					gridS[x, z, l] = null;
					
					return true;
					
				}else {
					return false;
				}
				
			}
			
		}else if (dir == "right"){
			
			if (x < (gridSize - 1)){
				
				if (grid[(x + 1), z, l] == string.Empty && grid[(x + 1), z, (l - 1)] != string.Empty){
					
					gridS[x, z, l].Move("right",false);
					
					moveTime = Time.time + 0.3f;
					grid[(x + 1), z, l] = grid[x, z, l];
					grid[x, z, l] = string.Empty;
					gridG[(x + 1), z, l] = gridG[x, z, l];
					gridG[x, z, l] = null;
					gridS[(x + 1), z, l] = gridS[x, z, l];
					gridS[x, z, l] = null;
					
					return true;
					
				}else {
					return false;
				}
				
			}
			
		}else if (dir == "down"){
			
			if (z >= 1){
				
				if (grid[x, (z - 1), l] == string.Empty && grid[x, (z - 1), (l - 1)] != string.Empty){
					
					gridS[x, z, l].Move("down",false);
					
					moveTime = Time.time + 0.3f;
					grid[x, (z - 1), l] = grid[x, z, l];
					grid[x, z, l] = string.Empty;
					gridG[x, (z - 1), l] = gridG[x, z, l];
					gridG[x, z, l] = null;
					gridS[x, (z - 1), l] = gridS[x, z, l];
					gridS[x, z, l] = null;
					
					return true;
					
				}else {
					return false;
				}
				
			}
			
		}else if (dir == "up"){
			
			if (z < (gridSize - 1)){
				
				if (grid[x, (z + 1), l] == string.Empty && grid[x, (z + 1), (l - 1)] != string.Empty){
					
					gridS[x, z, l].Move("up",false);
					
					moveTime = Time.time + 0.3f;
					grid[x, (z + 1), l] = grid[x, z, l];
					grid[x, z, l] = string.Empty;
					gridG[x, (z + 1), l] = gridG[x, z, l];
					gridG[x, z, l] = null;
					gridS[x, (z + 1), l] = gridS[x, z, l];
					gridS[x, z, l] = null;
					
					return true;
					
				}else {
					return false;
				}
				
			}
			
		}
		
		return false;
		
	}
	
	/// <summary>
	/// Writes the scene to file, destroys every Obj-tagged object and reloads, so the arrays are
	/// rebuilt from what was saved.
	/// </summary>
	private void RefreshEditor(){
		LvlSave();
		GameObject[] temp = GameObject.FindGameObjectsWithTag("Obj");
		for (int i = 0; i < temp.Length; i++){
			DestroyImmediate(temp[i]);
		}
		lvlLoad();
	}
	
	/// <summary>
	/// Reloads without saving. sensorNo is reset because lvlLoad only ever adds to it.
	/// </summary>
	private void RefreshEditorEnter(){
		GameObject[] temp = GameObject.FindGameObjectsWithTag("Obj");
		for (int i = 0; i < temp.Length; i++){
			DestroyImmediate(temp[i]);
		}
		sensorNo = 0;
		lvlLoad();
	}
	
	private void lvlLoad(){
		
		//reset the grid
		for (int i = 0; i < gridSize; i++){
			for (int j = 0; j < gridSize; j++){
				for (int k = 0; k < 4; k++){
					grid[i,j,k] = string.Empty;
					gridG[i,j,k] = null;
					gridS[i,j,k] = null;
				}
			}
		}
		
		//Read and import level data from JSON
		if (Application.platform == RuntimePlatform.Android){
			dObj = JsonMapper.ToObject(lvl[(gD.GetLevel() - 1)].ToString());
		}else {
			string filePath = Application.persistentDataPath + "/lvl" + gD.GetLevel() + ".json";
			
			if(File.Exists(filePath)){
				string jsonImport = File.ReadAllText(filePath);
				dObj = JsonMapper.ToObject(jsonImport);
			}else {
				//intialise new level
				bObj.Add(new SaveBlock(lObj.ToArray()));
				
				string jsonString = JsonMapper.ToJson(bObj[0]);
				File.WriteAllText(filePath,jsonString);

				//load
				jsonString = File.ReadAllText(filePath);
				dObj = JsonMapper.ToObject(jsonString);
			}
		}
		
		// Each entry is spawned from Resources at its position, rotation and scale. Its name is
		// then written over sizeX by sizeY cells from (x, z) on layer y.
		for (int i = 0; i < dObj["objects"].Count; i++){
			
			string n = (string)dObj["objects"][i]["name"];
			
			double x = (double)dObj["objects"][i]["x"];
			double y = (double)dObj["objects"][i]["y"];
			double z = (double)dObj["objects"][i]["z"];
			double r = (double)dObj["objects"][i]["r"];
			float xS = (float)(double)dObj["objects"][i]["xScale"];
			float yS = (float)(double)dObj["objects"][i]["yScale"];
			float zS = (float)(double)dObj["objects"][i]["zScale"];
			
			// Any object whose name starts with A001 is spawned at 270 degrees, whatever r was
			// saved. Names shorter than four characters cannot pass Substring(0, 4).
			if (n.Substring(0,4) == "A001"){
				r = 270;
			}
			
			//load level items onto grid
			GameObject temp = Instantiate((GameObject)Resources.Load(n), new Vector3((float)x, (float)y, (float)z), Quaternion.Euler(0, (float)r, 0));
			temp.transform.localScale = new Vector3(xS, yS, zS);
			Obj s = temp.GetComponent<Obj>();
			for (int X = (int)x; X < ((int)x + s.sizeX); X++){
				for (int Y = (int)z; Y < ((int)z + s.sizeY); Y++){
					grid[X, Y, (int)y] = n;
					gridG[X, Y, (int)y] = temp;
					gridS[X, Y, (int)y] = temp.GetComponent<Obj>();
				}
			}
			
			if (s.IsSensor() == true){
				sensorNo++;
			}

		}
		
		// Instantiated objects carry the "(Clone)" suffix. With no A001 in the level, player stays
		// null and Update skips movement.
		player = GameObject.Find("A001(Clone)");
		if (player != null){
			playerObj = player.GetComponent<Obj>();
		}
		exit = GameObject.Find("A003(Clone)");
		
		levelNo.text = gD.GetLevel().ToString();
		
	}
	
	/// <summary>
	/// Rebuilds the level file from every Obj-tagged object. Names are cut to their first four
	/// characters, so "A002(Clone)" is saved as "A002". Position, y rotation and scale are kept,
	/// with an empty child list.
	/// </summary>
	public void LvlSave(){
		
		string filePath = Application.persistentDataPath + "/lvl" + gD.GetLevel() + ".json";
		
		List<SaveBlock> bObj = new List<SaveBlock>();	
		List<SaveObj> lObj = new List<SaveObj>();
		
		GameObject[] temp = GameObject.FindGameObjectsWithTag("Obj");
		for (int i = 0;i < temp.Length; i++){
			List<SaveChildObj> cObj = new List<SaveChildObj>();
			lObj.Add(new SaveObj((temp[i].name).Substring(0,4), temp[i].transform.position.x, temp[i].transform.position.y, temp[i].transform.position.z, temp[i].transform.eulerAngles.y, temp[i].transform.localScale.x, temp[i].transform.localScale.y, temp[i].transform.localScale.z, cObj));
		}
		bObj.Add(new SaveBlock(lObj.ToArray()));
		
		string jsonString = JsonMapper.ToJson(bObj[0]);
		File.WriteAllText(filePath,jsonString);
		
	}
	
	public void tipClose(){
		SfxPlay("MENU-SELECT");
		tip01.SetActive(false);
		tip05.SetActive(false);
		tip39.SetActive(false);
	}
	
	/// <summary>
	/// Dismisses the level 70 panel that FinishManager opened, then returns to the menu.
	/// </summary>
	public void finishedGameClose(){
		
		SfxPlay("MENU-SELECT");
		finishedGame.SetActive(false);
		StartCoroutine(FinishedGame());
		
	}
	
	/// <summary>
	/// Opens the store listing and then carries on exactly as rateTipClose does.
	/// </summary>
	public void rateTipOkay(){
		
		SfxPlay("MENU-SELECT");
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Rate Tip",1f);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.games.intoTheSky");
		rateTip.SetActive(false);
		StartCoroutine(FinishedLevel());
		
	}
	
	public void rateTipClose(){
		
		SfxPlay("MENU-SELECT");
		rateTip.SetActive(false);
		StartCoroutine(FinishedLevel());
		
	}
	
	public void SkipToggle(){
		SfxPlay("MENU-SELECT");
		if (skip.activeSelf == true){
			skip.SetActive(false);
		}else {
			skip.SetActive(true);
		}
		skipQty.text = gD.GetSkipQty().ToString();
	}
	
	/// <summary>
	/// Spends one skip through SetSkipQty(-1), only while the level is unfinished and at least one
	/// skip remains.
	/// </summary>
	public void SkipUse(){
		if (gD.GetSkipQty() > 0 && finished == false){
			SfxPlay("MENU-SELECT");
			gD.SetSkipQty(-1);
			skip.SetActive(false);
			FinishManager();	
		}
	}
	
	public void SkipQtyUpdate(){
		skipQty.text = gD.GetSkipQty().ToString();
	}
	
	/// <summary>
	/// These buttons set touchArea, which the next step window in Update consumes.
	/// </summary>
	public void LeftBtn(){
		touchArea = "left";
	}
	
	public void RightBtn(){
		touchArea = "right";
	}
	
	public void UpBtn(){
		touchArea = "up";
	}
	
	public void DownBtn(){
		touchArea = "down";
	}
	
	public void ExitBtn(){
		SfxPlay("MENU-SELECT");
		faderObj.SendMessage("Fade", true);
		StartCoroutine(ExitGame());
	}
	
	public void MenuBtn(){
		SfxPlay("MENU-SELECT");
		menu.SendMessage("Toggle", true);
	}
	
	public void RestartBtn(){
		SfxPlay("MENU-SELECT");
		StartCoroutine(RestartGame());
	}
	
	public void IAP1Btn(){
		SfxPlay("MENU-SELECT");
		purchase.SendMessage("Buy1Skip", true);
	}
	
	public void IAP3Btn(){
		SfxPlay("MENU-SELECT");
		purchase.SendMessage("Buy3Skip", true);
	}
	
	public void IAP10Btn(){
		SfxPlay("MENU-SELECT");
		purchase.SendMessage("Buy10Skip", true);
	}
	
	public void IAPAdsBtn(){
		SfxPlay("MENU-SELECT");
		purchase.SendMessage("BuyRemoveAds", true);
	}
	
	public void DustToggle(){
		SfxPlay("MENU-SELECT");
		if (dust.activeSelf == true){
			dust.SetActive(false);
		}else {
			dust.SetActive(true);
		}
	}
	
	public void CloudToggle(){
		SfxPlay("MENU-SELECT");
		if (cloud.activeSelf == true){
			cloud.SetActive(false);
		}else {
			cloud.SetActive(true);
		}
	}
	
	/// <summary>
	/// Leaving the editor saves placements that have not yet been written, before
	/// RefreshEditorEnter reloads the file. Without that save, they would be lost. The camera and
	/// picker are switched to match.
	/// </summary>
	public void EditorBtn(){

		if (editMode == true){
			editMode = false;
			LvlSave();
		}else {
			editMode = true;
		}
		
		GameObject.Find("CameraContainer").GetComponent<CameraContainer>().editorMode(editMode);
		
		if (editPicker.activeInHierarchy == true){
			editPicker.SetActive(false);
		}else {
			editPicker.SetActive(true);
			GameObject.Find("LayerNo").GetComponent<Text>().text = layer.ToString();
		}
		
		RefreshEditorEnter();
		
	}
	
	/// <summary>
	/// There is no upper bound here, while LevelDownBtn stops at level 1. Both reload GameScene so
	/// Start runs again for the new level.
	/// </summary>
	public void LevelUpBtn(){

		gD.SetLevel((gD.GetLevel() + 1));
		SceneManager.LoadScene("GameScene");
		
	}
	
	public void LevelDownBtn(){
		
		if (gD.GetLevel() > 1){
			gD.SetLevel((gD.GetLevel() - 1));
			SceneManager.LoadScene("GameScene");
		}
		
	}
	
	/// <summary>
	/// Called by the picker with the piece's resource name and its footprint in cells.
	/// </summary>
	public void SetEditSelected(string name, int sX, int sY){
		editSelected = name;
		editSizeX = sX;
		editSizeY = sY;
		// The larger of sX and sY sets the offset, so the footprint fits on both axes.
		editOffset = (Math.Max(sX, sY) - 1);
	}
	
	/// <summary>
	/// Adds inc to the sensor count and plays a hit sound when inc is negative. For example, a
	/// level loaded with 2 sensors reaches 0 after two calls with -1, which opens the exit. Any
	/// nonzero count closes it again.
	/// </summary>
	public void SensorManager(int inc){
		
		sensorNo = sensorNo + inc;
		if (inc < 0){
			SfxPlay("SENSOR-HIT");
		}
		
		if (sensorNo == 0){
			
			if (exit != null){
				exit.SendMessage("ExitActivate", true);
			}
			
			SfxPlay("EXIT-DOOR");
			
		}else {
			
			if (exit != null){
				exit.SendMessage("ExitActivate", false);
			}
			
		}
		
	}
	
	/// <summary>
	/// Records achievements at levels 10 to 70 in steps of ten and sends the player RiseUp. Level
	/// 70 opens the finished panel and level 6 the rate tip; their buttons start the coroutines
	/// later. Every other level starts FinishedLevel at once.
	/// </summary>
	private void FinishManager(){
		
		int level = gD.GetLevel();
		// Setting finished stops player movement in Update and blocks SkipUse and the finish key,
		// so a level cannot be finished twice.
		finished = true;
		
		//archievements
		if (level == 10){
			gD.SetArchievement(10);
		}
		if (level == 20){
			gD.SetArchievement(20);
		}
		if (level == 30){
			gD.SetArchievement(30);
		}
		if (level == 40){
			gD.SetArchievement(40);
		}
		if (level == 50){
			gD.SetArchievement(50);
		}
		if (level == 60){
			gD.SetArchievement(60);
		}
		if (level == 70){
			gD.SetArchievement(70);
		}
		
		player.SendMessage("RiseUp", true);
		
		if (level == 70){
			finishedGame.SetActive(true);
		}else if (level == 6){
			rateTip.SetActive(true);
		}else {
			StartCoroutine(FinishedLevel());
		}
		
	}
	
	/// <summary>
	/// The sound setting is read once here, so a change takes effect only after the scene reloads.
	/// </summary>
	private void SfxInit(){
		
		aSources = GetComponents<AudioSource>();
		
		//init data
		playSound = gD.GetSound();
		
	}
	
	/// <summary>
	/// Maps the effect name to a source index; an unrecognised name plays source 0. It then scans
	/// the pool from slot 0 and plays in the first empty or idle slot.
	/// </summary>
	public void SfxPlay(string sfx){ 
		
		if (playSound == true){
			
			float vol = 1.0f;
			int aNo = 0;
			bool foundQ = false;
			
			if (sfx == "MENU-SELECT"){
				aNo = 0;
			}
			if (sfx == "BEAM-SPLIT"){
				aNo = 1;
			}
			if (sfx == "EXIT-DOOR"){
				aNo = 2;
			}
			if (sfx == "PORTAL"){
				aNo = 3;
			}
			if (sfx == "SENSOR-HIT"){
				aNo = 4;
			}
			
			int i = 0;
			while(foundQ == false){
				// Uses UnityEngine.Object's bool conversion, which counts a null slot as false.
				if (sfxQueue[i] == false){
					foundQ = true;
					sfxQueue[i] = aSources[aNo];
					sfxQueue[i].volume = vol;
					sfxQueue[i].Play();
				}else {
					if (!sfxQueue[i].isPlaying){
						foundQ = true;
						sfxQueue[i] = aSources[aNo];
						sfxQueue[i].volume = vol;
						sfxQueue[i].Play();
					}
				}
				i++;
			}
			
		}
		
	}
	
	/// <summary>
	/// Shows the interstitial if it has loaded and immediately requests the next one. In either
	/// case, the outcome is logged and sent to analytics. It relies on RequestInterstitial having
	/// run, under the same GetAds condition.
	/// </summary>
	public void PlayVideo(){ 
		
		Debug.Log("Play Ad GD Attempt");
		
		if (interstitial.IsLoaded()){
			Debug.Log("Play Ad GD Success");
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Play Ad GD Success",0f);
			interstitial.Show();
			RequestInterstitial();
		}else {
			Debug.Log("Play Ad GD Failed");
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Play Ad GD Failed",0f);
		}
		
	}
	
	/// <summary>
	/// Destroys any previous interstitial before creating and loading a new one.
	/// </summary>
	private void RequestInterstitial(){
		
		Debug.Log("Request Ad");
		
		string adUnitId = "YOUR_AD_UNIT_ID";
		
		if (interstitial != null){
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder().Build();
		
		interstitial.LoadAd(request);
		
	}
	
	/// <summary>
	/// Waits 1.5 s for the fade, may show an ad, then waits 0.5 s more. It reloads GameScene at the
	/// unchanged level.
	/// </summary>
	IEnumerator RestartGame(){
		faderObj.SendMessage("Fade", true);
		yield return new WaitForSeconds(1.5f);
		if (gD.GetAds()){
			PlayVideo();
		}
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("GameScene");
	}
	
	/// <summary>
	/// Records the pass and advances the level before waiting, so the reloaded scene opens the next
	/// level. For example, finishing level 12 marks 12 as passed and sets the level to 13.
	/// </summary>
	IEnumerator FinishedLevel(){
		
		gD.SetLevelPassed(gD.GetLevel());
		gD.SetLevel((gD.GetLevel() + 1));
		
		yield return new WaitForSeconds(2);
		faderObj.SendMessage("Fade", true);
		yield return new WaitForSeconds(1.5f);
		if (gD.GetAds()){
			PlayVideo();
		}
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("GameScene");
		
	}
	
	/// <summary>
	/// Records the pass without advancing the level, then returns to the menu scene.
	/// </summary>
	IEnumerator FinishedGame(){
		
		gD.SetLevelPassed(gD.GetLevel());
		
		yield return new WaitForSeconds(2);
		faderObj.SendMessage("Fade", true);
		yield return new WaitForSeconds(1.5f);
		if (gD.GetAds()){
			PlayVideo();
		}
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("MenuScene");
		
	}
	
	/// <summary>
	/// The one-second wait gives the fade started in ExitBtn time to run.
	/// </summary>
	IEnumerator ExitGame(){
		yield return new WaitForSeconds(1);
		SceneManager.LoadScene("MenuScene");
	}
	
}
