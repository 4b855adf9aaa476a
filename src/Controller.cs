/*
 * Runs one downhill game: it steers the player with touch forces, counts passed gates and
 * distance, and ends the run on a crash. Awake lays out a ring of 12 gate pairs and 20 side-wall
 * pairs down a 30-degree slope. LateUpdate then moves the pair just left behind to the far end of
 * its ring, so a fixed set of objects covers an endless course, and it leapfrogs two terrain
 * pieces ahead of the player. Distance goes to the shared ScoreController, which also receives the
 * final score on a crash before the game-over scene loads.
 */
using UnityEngine;
using System.Collections;
using System;

public class Controller : MonoBehaviour {
	
	public GameObject[] leftPrefab; 
	public GameObject[] rightPrefab;
	public GameObject leftWallPrefab;
	public GameObject rightWallPrefab;
	
	public UILabel showScoreLabel;
	public Animation showScore;
	public Animation breakBest;
	
	public AudioSource cool;
	public AudioSource great;
	public AudioSource over;
	public AudioSource ski;
	
	public GameObject QuitPanel;
	
	private int score = 0;
	private int best = 0;
	private ScoreController scoreScript;
	private const float FIRST_WALL_Y = 624.7833f;
	private const float FIRST_WALL_Z = 1.993511f;
	
	private float height;
	/// <summary>
	/// Spacing between gates along z: 12 in normal mode and 6 in expert mode. It shrinks with
	/// distance until it is no longer above 6.
	/// </summary>
	private float between = 12f;
	private float DoorWide = 3f;
	private bool gameover = true;
	private GameObject target;
	private float minRandom;
	private float maxRandom;
	
	private const int walls = 20;
	private GameObject[] leftWalls = new GameObject[walls];
	private GameObject[] rightWalls = new GameObject[walls];
	
	private const int doorNum = 12; 
	GameObject[] leftdoor = new GameObject[doorNum]; 
	GameObject[] rightdoor = new GameObject[doorNum];
	/// <summary>
	/// Index of the next gate to pass in the ring; the gate just passed is passDoor - 1, wrapped by
	/// doorNum.
	/// </summary>
	int passDoor;
	private float firstBarrier = 11f;
	private int endless = 1;
	private int meters;
	
	private GameObject level1;
	private GameObject level2;
	
	private Animation rabbit;
	private bool isRolling = false;
	
	private float moveWallHeight;
	private int moveWallNum = 0;
	
	private bool isPlayingMusic = false;
	void Awake () {
		if (OptionManager.expertMode) {
			between = 6;
		}
		target = GameObject.Find ("Target");
		// Places the camera 10 units behind the target, along the camera's own view direction.
		Camera.main.transform.position = Camera.main.transform.rotation * new Vector3 (0, 0, -10) + target.transform.position;
		height = this.transform.position.y;
		firstBarrier = this.transform.position.z + between;
		for (int i = 0; i < doorNum; i++) {
			minRandom = -3;
			maxRandom = 0;
			int leftIndex;
			// Gates 2 and 8 use the third left prefab and a narrower random range. Gates 5 and 11
			// use the third right prefab, and the rest alternate between the first two.
			if ((i+4) % 6 == 0) {
				minRandom = -2.5f;
				maxRandom = 0f;
				leftIndex = 2;
			} else {
				leftIndex = i % 2;
			}
			int rightIndex;
			if ((i+1) % 6 == 0) {
				rightIndex = 2;
			} else {
				rightIndex = i % 2;
			}
			float random = UnityEngine.Random.Range (minRandom, maxRandom);
			leftdoor [i] = Instantiate (leftPrefab [leftIndex]) as GameObject;
			rightdoor [i] = Instantiate (rightPrefab [rightIndex]) as GameObject;
			// Each gate sits one spacing further in z and spacing times tan 30 degrees lower. With
			// a spacing of 12 that is about 6.93 per gate, which keeps the gates on the slope.
			Vector3 leftPos = new Vector3 (random, height - (between * Mathf.Tan (30.0f / 180 * Mathf.PI) * (i + 1)), firstBarrier + i * between);
			leftdoor [i].transform.position = leftPos;
			// Gates 2 and 8 get a gap of DoorWide plus 0.8, that is 3.8 instead of 3.
			if (i == 8 || i == 2) {
				random += 0.8f;
			}
			Vector3 rightPos = new Vector3 (random + DoorWide, height - (between * Mathf.Tan (30.0f / 180 * Mathf.PI) * (i + 1)), firstBarrier + i * between);
			rightdoor [i].transform.position = rightPos;
		}
		for (int i = 0; i < walls; i++) {
			leftWalls [i] = Instantiate (leftWallPrefab) as GameObject;
			rightWalls [i] = Instantiate (rightWallPrefab) as GameObject;
			// Walls step 4.25 along the same 30-degree slope (0.5235988 radians). Each pair is
			// 2.125 lower and about 3.68 further in z than the one before.
			Vector3 leftPos = new Vector3 (-4.1f, FIRST_WALL_Y - 4.25f * Mathf.Sin (0.5235988f) * i, FIRST_WALL_Z + i * 4.25f * Mathf.Cos (0.5235988f));
			leftWalls [i].transform.position = leftPos;
			Vector3 rightPos = new Vector3 (4.1f, FIRST_WALL_Y - 4.25f * Mathf.Sin (0.5235988f) * i, FIRST_WALL_Z + i * 4.25f * Mathf.Cos (0.5235988f));
			rightWalls [i].transform.position = rightPos;
		}
	}

	// Use this for initialization
	void Start () {
		scoreScript = GameObject.Find ("ScorePanel").GetComponent<ScoreController> ();
		rabbit = this.gameObject.GetComponent<Animation> ();
		gameover = false;
		score = 0;
		meters = 0;
		best = ScoreController.GetBestScore ();
		moveWallHeight = 620.5333f;
		moveWallNum = 0;
		passDoor = 0;

		// Counts this run, tries the play-count achievement and then saves, so the new count
		// reaches the file.
		AchievementManager.instance.playTimesAddOne ();
		AchievementManager.instance.ReportRunTimes ();
		AchievementManager.instance.WriteFile ();

		level1 = GameObject.Find ("Terrain");
		level2 = GameObject.Find ("Level");
		AdMobManager.instance.refresh ();
	}

	void LateUpdate () {
		if (!gameover) {
			if(!isRolling){
				Camera.main.transform.position = Camera.main.transform.rotation * new Vector3 (0, 0, -8) + target.transform.position;
			}
			else{
				Camera.main.transform.position = Camera.main.transform.rotation * new Vector3 (0, 0, -4) + target.transform.position;
			}
			/* score */
			if (this.transform.position.z > leftdoor [passDoor].transform.position.z) {
				// Passing a gate's z advances the ring index, which wraps from 11 to 0. This gate
				// count stays local, while distance goes to ScoreController.
				score++;
				passDoor++;
				passDoor %= doorNum;
				
			}
			
			// Distance counts one metre per unit of z. At most one metre is added per frame, so a
			// large jump in z is counted over several frames.
			if(this.gameObject.transform.position.z > meters + 1){
				scoreScript.AddScore(1);
				meters++;
				
				// Every 30 metres the spacing shrinks, by 0.2 up to 300 m and by 0.1 after that;
				// e.g. 12 becomes 11.8 at 30 m. Only gates placed afterwards are affected.
				if(meters % 30 == 0 && between > 6){
					if(meters <= 300){
						between -= 0.2f;
					}
					else{
						between -= 0.1f;
					}
				}
				// Milestones are shown at 100 m, at 500 m and at each multiple of 1000 m.
				if (meters == 100 || meters == 500 || (meters + 1000) % 1000 == 0) {
					showScoreLabel.text = meters.ToString()+"m";
					showScore.Play ();
					cool.Play();
				} 
				
				// Fires as the run reaches the stored best; a best of 0 is ignored.
				if (meters == best && best != 0) {
					breakBest.Play();
					great.Play();
				}
			}
			
			// Once the player is 4 units past the last passed gate, that pair is moved to the far
			// end. Its new z is ahead of the player, so this check stays false until the gate is
			// passed again.
			if (this.transform.position.z > leftdoor [(passDoor - 1 + doorNum) % doorNum].transform.position.z + 4) {
				CreateDoor (leftdoor [(passDoor - 1 + doorNum) % doorNum], rightdoor [(passDoor - 1 + doorNum) % doorNum]);
				
				// Checked only when a gate is moved; e.g. with endless at 1, a z above 1092.53
				// moves the next terrain piece.
				if (this.transform.position.z > 1082.53 * endless + 10) {
					DoEndlessLevel();
				}
			}
			
			/* wall */
			
			if(this.gameObject.transform.position.y < moveWallHeight){
				// Moves the oldest wall pair to follow the newest one, at index moveWallNum - 1,
				// one step lower and further. Only one pair moves per frame, and the threshold
				// drops by one step each time. Both sides take their y and z from the left wall.
				leftWalls[moveWallNum].transform.position = new Vector3(-4.1f,leftWalls[(moveWallNum - 1 + walls)% walls].transform.position.y - 2.125f,leftWalls[(moveWallNum - 1 + walls)% walls].transform.position.z + 4.25f * Mathf.Cos(0.5235988f));
				rightWalls[moveWallNum].transform.position = new Vector3(4.1f,leftWalls[(moveWallNum - 1 + walls)% walls].transform.position.y - 2.125f,leftWalls[(moveWallNum - 1 + walls)% walls].transform.position.z + 4.25f * Mathf.Cos(0.5235988f));
				moveWallNum++;
				moveWallNum %= walls;
				moveWallHeight -= 2.125f;
			}
			// Without exactly one touch, the ray is cast from the screen origin.
			Vector3 touchPosition = new Vector3();
			if(Input.touchCount == 1){
				touchPosition = Input.GetTouch(0).position;
			}

			RaycastHit hit;

			// A touch on an NGUI widget does not steer.
			if (!UICamera.Raycast(touchPosition, out hit)){
				if (Input.touchCount == 1) {
					if (Input.GetTouch (0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary) {
						// A touch on the right half of the screen pushes right and one on the left
						// half pushes left; there is no push while rolling.
						if (Input.GetTouch(0).position.x > Screen.width / 2 && !isRolling) {
							this.transform.rigidbody.AddForce(new Vector3(150, 0, 0));
							rabbit.Play("TurnRight");
						} 
						else if(!isRolling) {
							this.transform.rigidbody.AddForce(new Vector3(-150, 0, 0));
							rabbit.Play("TurnLeft");
						}
						
						// Started on every touched frame; the flag in PlaySkiMusic keeps only one
						// clip playing at a time.
						StartCoroutine("PlaySkiMusic");
					} else if (!isRolling) {
						rabbit.Play("Run");
					}
				} else if (!isRolling) {
					rabbit.Play("Run");
				}
			}
			
			if(Input.GetKey(KeyCode.Escape) && !QuitGame.quitPanelEnable){
				QuitPanel.SetActive(true);
				QuitPanel.SendMessage("CallQuit");
			}
		}
	}
	
	void OnCollisionEnter(Collision obj){ 
		// Instantiated gates carry the "(Clone)" suffix in their names, so these names match the
		// gate fronts.
		if (obj.collider.name == "FrontPlaneLeft(Clone)" || obj.collider.name == "FrontPlaneRight(Clone)" || obj.gameObject.tag == "Collider") {
			// This guard stops later collisions from recording the score or starting the ending
			// again.
			if(!gameover){
				gameover = true;
				this.gameObject.transform.rigidbody.velocity = Vector3.zero;
				scoreScript.RecordFinalScore ();
				StartCoroutine("PlayOverMusic");
			}
		} 
	}
	
	void CreateDoor(GameObject left, GameObject right){
		minRandom = -3;
		maxRandom = 0;
		// Uses the same index rule as Awake, so gates 2 and 8 keep the narrower range each time
		// they are moved.
		if (((passDoor - 1 + doorNum) % doorNum + 4) % 6 == 0) {
			minRandom = -2.5f;
			maxRandom = 0f;
		}
		float random = UnityEngine.Random.Range (minRandom, maxRandom);
		// The gate is placed one spacing beyond and below the gate at passDoor - 2, which is the
		// farthest one after earlier moves; e.g. after gate 0 is passed, it is placed after gate
		// 11.
		Vector3 leftPos = new Vector3 (random, leftdoor [(passDoor - 2 + doorNum) % doorNum].transform.position.y - between * Mathf.Tan (30.0f / 180 * Mathf.PI), leftdoor [(passDoor - 2 + doorNum) % doorNum].transform.position.z + between);
		leftdoor [(passDoor - 1 + doorNum) % doorNum].transform.position = leftPos;
		if ((passDoor - 1 + doorNum) % doorNum == 8 || (passDoor - 1 + doorNum) % doorNum == 2) {
			random += 0.8f;
		}
		Vector3 rightPos = new Vector3 (random + DoorWide, rightdoor [(passDoor - 2 + doorNum) % doorNum].transform.position.y - between * Mathf.Tan (30.0f / 180 * Mathf.PI), rightdoor [(passDoor - 2 + doorNum) % doorNum].transform.position.z + between);
		rightdoor [(passDoor - 1 + doorNum) % doorNum].transform.position = rightPos;    
	}
	
	void DoEndlessLevel(){
		// Odd counts move the first terrain piece and even counts move the second, so the two
		// leapfrog. With endless at 1, the first piece goes to y -1250 and z 2165.06.
		if (endless % 2 == 1) {
			level1.transform.position = new Vector3 (level1.transform.position.x,  -625 * (endless + 1), 1082.53f * (endless + 1));
		} else {
			level2.transform.position = new Vector3 (level2.transform.position.x,  -625 * (endless + 1), 1082.53f * (endless + 1));
		}
		endless ++;
	}
	
	IEnumerator DisplayRoll(){
		rabbit.Play ("Rabbit_Roll");
		Debug.Log("Roll");
		// Clears isRolling only after the full length of the roll clip.
		yield return new WaitForSeconds(rabbit["Rabbit_Roll"].length);
		isRolling = false;
	}
	
	IEnumerator PlayOverMusic(){
		over.Play ();
		// Waits for the crash sound to finish before changing scene.
		yield return new WaitForSeconds (over.clip.length);
		Application.LoadLevel ("GameOverScene");
	}
	
	IEnumerator PlaySkiMusic(){
		// The flag prevents overlapping plays, since this coroutine is started every touched
		// frame.
		if (!isPlayingMusic) {
			isPlayingMusic = true;
			ski.Play ();
			yield return new WaitForSeconds (ski.clip.length);
			isPlayingMusic = false;
		}
	}
}
