/*
 * Runs one level of a memory-matching board. It lays out 40 pieces holding 20 picture pairs,
 * compares each revealed pair, and counts down a clock. When all pairs match, it turns the
 * remaining seconds into score, stars and saved unlock progress. Static state, p1 and p2, and
 * matches are shared with piece and special-piece code, and state starts as OnHold. TimeOut and
 * board completion both set it back to OnHold, which stops the countdown and the completion check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BoardController : MonoBehaviour {

	/// <summary>
	/// OnHold pauses both the clock in DecreaseClock and the completion check in Update; Checking
	/// is set while CheckPieces compares a pair.
	/// </summary>
	public enum BoardState {Playing, Checking, OnHold};
	public static BoardState state = BoardState.OnHold;
	public GameObject piecetype;
	/// <summary>
	/// GeneratePieces removes each type it uses, so the list needs at least 20 entries for the 40
	/// pieces.
	/// </summary>
	public List<GameSettings.PictureType> pictures = new List<GameSettings.PictureType>();
	/// <summary>
	/// Remaining seconds: DecreaseClock lowers it and BoardCompleted converts it into score.
	/// </summary>
	public float clock;
	public AudioClip sndClick;
	public AudioClip sndStar;
	public Sprite sprStar;
	public GameObject canvas;
	public GameObject ResultPanel;
	public GameObject ButtonesPanel;
	public GameObject StartInfoPanel;
	public GameObject scoreText;
	public GameObject WorldNameLabel;
	public GameObject LevelLabel;

	/// <summary>
	/// The two revealed pieces; both must be set before CheckPieces runs, and it clears them after
	/// a mismatch that involves no special piece.
	/// </summary>
	public static GameObject p1;
	public static GameObject p2;

	public string worldName;
	public int level;
	/// <summary>
	/// Counts matched pairs; 20 means all 40 pieces are matched.
	/// </summary>
	public static int matches;

	/// <summary>
	/// Score step per star: reaching 1, 2 and 3 times this value each earns one star.
	/// </summary>
	int timeStar;
 
	void Awake () 
	{
		// Scene names are read as a three-letter world key, then a single zero-based level digit
		// at index 4; for example "egp_4" gives world "egp" and level 5, so level ranges 1 to 10.
		worldName = Application.loadedLevelName.Substring (0, 3);
		level = int.Parse (Application.loadedLevelName.Substring (4, 1)) + 1;

		WorldNameLabel.GetComponent<Text> ().text = Globals.worldDescriptions [worldName];
		LevelLabel.GetComponent<Text> ().text = level.ToString();

		// These counters are static and survive scene loads, so each board resets them.
		SpecialPieces.HourGlassCount = 0;
		SpecialPieces.ScorpionBiteCount = 0;
		SpecialPieces.HubbleCount = 0;
		SpecialPieces.BlackHoleCount = 0;
		SpecialPieces.WitchCount = 0;
		SpecialPieces.HourGlassActive = false;

		// The cast applies to clock before the integer division; a clock of 90 gives 15, so stars
		// come at scores 15, 30 and 45.
		timeStar = (int)clock / 6;
	}

	void Start()
	{
		// Reset here because the static count would otherwise carry over from the previous board.
		matches = 0; 
		GeneratePieces ();
	}


	// Update is called once per frame
	void Update () 
	{

		// Setting OnHold before starting the coroutine keeps a later frame from starting
		// BoardCompleted a second time.
		if (state != BoardState.OnHold && matches == 20) //BoardCompleted!
			{
				state = BoardState.OnHold;	
				StartCoroutine(BoardCompleted());
			}
		
	}


	/// <summary>
	/// Ticks once per second without end, skipping ticks while on hold or while the hourglass is
	/// active; it also hides the start panels.
	/// </summary>
	public IEnumerator DecreaseClock()
	{
		StartInfoPanel.SetActive (false);
		ButtonesPanel.SetActive (false);
		while (true) {
			yield return new WaitForSeconds(1);
			if (state != BoardState.OnHold && !SpecialPieces.HourGlassActive)
				clock--;
		}
	}

	void GeneratePieces()
	{
		List<GameObject> pieces = new List<GameObject>();
		pieces.Clear ();
	
		//instanciate pieces
		for (int r=0; r<8; r++) {
			for (int c=0; c<5; c++) {
				GameObject b = (GameObject)Instantiate (piecetype, new Vector3 (c*1.2f, -r*1.2f, 0), Quaternion.identity);

				//color shades getting darker at higher levels
				b.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(0.86f/(level)*10,0.78f/(level)*5,0.74f/(level)*5);

				b.transform.parent = transform;
				pieces.Add(b);
			
			}
		}

	
		// asssing pictures randomly
		for (int x=0; x< pieces.Count/2; x++) {

			GameSettings.PictureType ptype = pictures[ UnityEngine.Random.Range(0,pictures.Count)];		
			pictures.Remove(ptype);	
				
			pieces[x].GetComponent<PieceController>().AssignPicture(ptype);
			pieces[pieces.Count-x-1].GetComponent<PieceController>().AssignPicture(ptype);
		}
		
		//shuffle
		for (int r=0; r<pieces.Count;r++) {		
			
			int swapInd = UnityEngine.Random.Range(0, pieces.Count);
			Vector3 tmp = pieces[r].transform.position;
			pieces[r].transform.position = pieces[swapInd].transform.position;
			pieces[swapInd].transform.position = tmp;
		}
	}

	public static IEnumerator CheckPieces()
	{	
		state = BoardState.Checking;

		yield return new WaitForSeconds (0.1f); 

		PieceController p1pc = p1.GetComponent<PieceController>();
		PieceController p2pc = p2.GetComponent<PieceController>();

		// On a match both pieces are marked matched and counted.
		if (p1pc.type == p2pc.type) 
		{
			// pieces are the same
			p1pc.Matched();
			p2pc.Matched();
			matches++;

			// The 20th pair skips special-piece handling; Update then sees 20 matches and
			// completes the board.
			if (matches < 20)
				SpecialPieces.HandleSpecialPieces();
		}
		else
		{
			// pieces are NOT the same
			yield return new WaitForSeconds(0.5f);
			p1pc.Hide();
			p2pc.Hide();

			yield return new WaitForSeconds(0.3f);

			//there is a special pieces
			if(p1pc.type == GameSettings.PictureType.BlackHole || p1pc.type == GameSettings.PictureType.Witch)
				FindObjectOfType<BoardController>().StartCoroutine(SpecialPieces.MoveBlackHole(p1pc));
			else if(p2pc.type == GameSettings.PictureType.BlackHole || p2pc.type == GameSettings.PictureType.Witch)
					FindObjectOfType<BoardController>().StartCoroutine(SpecialPieces.MoveBlackHole(p2pc));

			//there is not a special piece	
			else{
				p2 = null;
				p1 = null;

				// Playing is restored only if nothing, such as TimeOut setting OnHold, changed the
				// state during the waits.
				if (state == BoardState.Checking) 
					state = BoardState.Playing;
			}
		}
	}

	/// <summary>
	/// Reveals and matches two pieces directly, counting the pair without going through
	/// CheckPieces.
	/// </summary>
	public static void FlipAndMatch(PieceController pc1, PieceController pc2)
	{
		pc1.Flip ();
		pc2.Flip ();

		pc1.Matched();
		pc2.Matched();
		matches++;
	}

	IEnumerator BoardCompleted()
	{		
		bool worldunlocked = false;

		GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().Stop ();
		Instantiate(Resources.Load("Effects/BoardCompleted"),new Vector3(2.4f,-4.2f,-1f),Quaternion.identity);
		GetComponents<AudioSource> () [0].Play ();

		GameObject clockGO = FindObjectOfType<ClockController>().gameObject;
		clockGO.transform.localPosition = Vector3.zero;
		clockGO.GetComponent<Text> ().color = new Color (1f, 1f, 1f, 1);

		ResultPanel.SetActive (true);

		//unlock next level
		int nextLvlInd = level; 
		if (nextLvlInd < 10) {
			if (PlayerPrefs.GetInt (worldName + "_" + nextLvlInd.ToString () + "Stars", -1) == -1)
					PlayerPrefs.SetInt (worldName + "_" + nextLvlInd.ToString () + "Stars", 0);
		} else {
			//Unlock Next World
			if (worldName == "sea" && PlayerPrefs.GetInt ("egp_0Stars", -1) == -1) {
				PlayerPrefs.SetInt ("egp_0Stars", 0);
				worldunlocked = true;
			}
			if (worldName == "egp" && PlayerPrefs.GetInt ("spc_0Stars", -1) == -1) {
				PlayerPrefs.SetInt ("spc_0Stars", 0);
				worldunlocked = true;
			}
			if (worldName == "spc" && PlayerPrefs.GetInt ("fts_0Stars", -1) == -1) {
				PlayerPrefs.SetInt ("fts_0Stars", 0);
				worldunlocked = true;
			}
		}

		// Images come in hierarchy order; the first one found is skipped and the next three are
		// the star slots.
		Image Star1spr = ResultPanel.GetComponentsInChildren<Image> () [1];
		Image Star2spr = ResultPanel.GetComponentsInChildren<Image> () [2];
		Image Star3spr = ResultPanel.GetComponentsInChildren<Image> () [3];
		Text ScoreText = scoreText.GetComponent<Text> ();

		int stars = 0;

		int WorldScore = PlayerPrefs.GetInt (worldName, -1);
		if (WorldScore == -1)
			WorldScore = 0;

		int LevelScore = PlayerPrefs.GetInt (Application.loadedLevelName, -1);
		if (LevelScore == -1)
			LevelScore = 0;

		// The level's previous score is swapped for the new one: a world total of 100 with a saved
		// level score of 40, rescored as 30, ends at 90.
		WorldScore -= LevelScore;
		LevelScore = 0;

		// Converts one remaining second into one point every 0.03 s. Stars trigger only on exact
		// equality, so 50 seconds left with timeStar 15 passes 15 and 30 for two stars.
		while (clock > 0) {
			AudioSource.PlayClipAtPoint (sndClick, transform.position);
			clock--;
			LevelScore++;
			WorldScore++;

			ScoreText.text = "SCORE: " + LevelScore.ToString();

			if (LevelScore == timeStar) {
				AudioSource.PlayClipAtPoint (sndStar, transform.position);
				Star1spr.sprite = sprStar;
				stars++;
			}
			if (LevelScore == timeStar * 2) {						
				AudioSource.PlayClipAtPoint (sndStar, transform.position);
				Star2spr.sprite = sprStar;
				stars++;
			}
			if (LevelScore == timeStar * 3) {
				AudioSource.PlayClipAtPoint (sndStar, transform.position);
				Star3spr.sprite = sprStar;
				stars++;
			}
			yield return new WaitForSeconds (0.03f);
		}

		PlayerPrefs.SetInt (worldName, WorldScore);
		PlayerPrefs.SetInt (Application.loadedLevelName, LevelScore);
		PlayerPrefs.SetInt (Application.loadedLevelName+"Stars", stars);

		ButtonesPanel.SetActive (true);
		// Level 10 is the last of a world, so it gets the last-level buttons.
		if(level < 10)
			canvas.GetComponent<InPlayUIController>().setupWin();
		else 
			canvas.GetComponent<InPlayUIController>().setupLastLevel();
		
		if(worldunlocked)
			Instantiate(Resources.Load("Effects/NewWorldUnlocked"),new Vector3(4,-8,-5),Quaternion.identity);
		
	}

	/// <summary>
	/// Called by ClockController when the clock hits 0; OnHold stops the countdown. The second
	/// audio source plays here, while completion uses the first.
	/// </summary>
	public void TimeOut()
	{
		state = BoardState.OnHold;
		GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource> ().Stop ();
		GetComponents<AudioSource> () [1].Play ();
		Instantiate(Resources.Load("Effects/TimeOut"),new Vector3(2.4f,-4.6f,-1f),Quaternion.identity);
		GameObject clockGO = FindObjectOfType<ClockController>().gameObject;
		clockGO.transform.localPosition = Vector3.zero;
		clockGO.GetComponent<Text> ().color = new Color (1, 0, 0, 1);

		ButtonesPanel.SetActive (true);
		
		canvas.GetComponent<InPlayUIController>().setupFail();
	}
}
