/*
 * Runs the timed effect of a matched special piece as a coroutine hosted on the BoardController.
 * Most effects first release the matched pair by clearing BoardController.p1 and p2 and return the
 * board from Checking to Playing; Witch and Siren wait before doing so. Each effect then acts on
 * the pieces under the board: it shuffles, points at or automatically matches hidden pieces, spins
 * or fades the board, re-hides matched pairs, or drives camera and music effects. The static
 * counters let overlapping runs of the same effect queue: a later run waits until earlier ones
 * have finished, and only the last one restores shared state. Piece lookups scan the first 40
 * PieceControllers under the board, so it must hold at least that many.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialPieces : MonoBehaviour {
	/// <summary>
	/// Count of running HourGlass coroutines, raised at their start and lowered at their end.
	/// </summary>
	public static int HourGlassCount;
	/// <summary>
	/// Count of running ScorpionBite coroutines, used the same way as HourGlassCount.
	/// </summary>
	public static int ScorpionBiteCount;
	/// <summary>
	/// Count of running Hubble coroutines; only a run that finds it at 1 restores transparency.
	/// </summary>
	public static int HubbleCount;
	/// <summary>
	/// Count of running BlackHole coroutines, so that only one spin runs at a time.
	/// </summary>
	public static int BlackHoleCount;
	/// <summary>
	/// Witch skips its shuffle when this is 2 or more.
	/// </summary>
	public static int WitchCount;
	/// <summary>
	/// Set when an HourGlass run starts; cleared only by a run that ends while it is the only one.
	/// </summary>
	public static bool HourGlassActive = false;

	/// <summary>
	/// Starts the timed effect for the special piece just matched, using the type of p1. Does
	/// nothing while the board is OnHold. Coroutines run on the BoardController because these methods
	/// are static and have no instance to host them.
	/// </summary>
	public static void HandleSpecialPieces() {
		if (BoardController.state == BoardController.BoardState.OnHold) {
			return;
		}
		BoardController bc = FindObjectOfType<BoardController>();
		// p1 selects the effect; p2 is its matched partner, and some effects also read its
		// position.
		switch (BoardController.p1.GetComponent<PieceController>().type) {
			case GameSettings.PictureType.SeaSwirl:
				bc.StartCoroutine(SeaSwirl());
				break;
			case GameSettings.PictureType.Siren:
				bc.StartCoroutine(Siren());
				break;
			case GameSettings.PictureType.HourGlass:
				bc.StartCoroutine(HourGlass());
				break;
			case GameSettings.PictureType.Scorpion:
				bc.StartCoroutine(ScorpionBite());
				break;
			case GameSettings.PictureType.Hubble:
				bc.StartCoroutine(Hubble());
				break;
			case GameSettings.PictureType.BlackHole:
				bc.StartCoroutine(BlackHole());
				break;
			case GameSettings.PictureType.Rainbow:
				bc.StartCoroutine(RainBow());
				break;
			case GameSettings.PictureType.Witch:
				bc.StartCoroutine(Witch());
				break;
			// Ordinary pieces have no effect: release the pair and resume play if the board was
			// waiting on this check.
			default:
				BoardController.p2 = null;
				BoardController.p1 = null;
				if (BoardController.state == BoardController.BoardState.Checking) {
					BoardController.state = BoardController.BoardState.Playing;
				}
				break;
		}
	}

	/// <summary>
	/// After half a second, moves every hidden piece one place along a cycle: each gets a
	/// MoveToTarget aimed at the next hidden piece's position. For example, with hidden pieces A,
	/// B, C, A goes to B's spot, B to C's and C to A's.
	/// </summary>
	public static IEnumerator Witch() {
		Instantiate(Resources.Load("Effects/WitchEffect"), new Vector3(2.4f, -4.2f, -5f), Quaternion.identity);
		yield return new WaitForSeconds(0.5f);
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		List<PieceController> hiddenPieces = getStatePieces(PieceController.PieceState.Hidden);
		// With zero or one hidden piece there is nothing to rotate.
		if (WitchCount >= 2 || hiddenPieces.Count <= 1) {
			yield break;
		}
		for (int i = 0; i < hiddenPieces.Count-1; i++) {
			hiddenPieces[i].gameObject.AddComponent<MoveToTarget>();
			hiddenPieces[i].GetComponent<MoveToTarget>().dest = hiddenPieces[i+1].transform.position;
		}
		// Closes the cycle by sending the last piece to the first one's spot.
		hiddenPieces[hiddenPieces.Count - 1].gameObject.AddComponent<MoveToTarget>();
		hiddenPieces[hiddenPieces.Count - 1].GetComponent<MoveToTarget>().dest = hiddenPieces[0].transform.position;
	}

	/// <summary>
	/// Draws up to three coloured beams (red, green, blue), each pointing at a hidden piece and, if
	/// one is still hidden, at another hidden piece of the same type.
	/// </summary>
	public static IEnumerator RainBow() {
		// Unlike Witch, this releases the pair before the delay, so play resumes at once.
		Instantiate(Resources.Load("Effects/BigRainBow"), new Vector3(2.4f, -4.2f, -5f), Quaternion.identity);
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		yield return new WaitForSeconds(0.5f);
		List<PieceController> hiddenPieces = getStatePieces(PieceController.PieceState.Hidden);
		for(int i = 0; i < 3; i++) {
			if(hiddenPieces.Count == 0) {
				break;
			}
			Color col = Color.black;
			switch (i) {
			    case 0:
					col = new Color(1f, 0f, 0f);
					break;
				case 1:
					col = new Color(0f, 1f, 0f);
					break;
                case 2:
					col = new Color(0f, 0f, 1f);
					break;
            }
			GameObject go1 = Instantiate(Resources.Load("Effects/RainBow"), new Vector3(2.4f, -4.2f, -5f), Quaternion.identity) as GameObject;
			go1.GetComponent<RainBowController>().col = col;
			go1.GetComponent<RainBowController>().dest = hiddenPieces[0].transform.position;
			// The first target is removed before the search so it cannot pair with itself.
			GameSettings.PictureType t = hiddenPieces[0].type;
			hiddenPieces.RemoveAt(0);
			int j = 0;
			while (j < hiddenPieces.Count) {
				if (hiddenPieces[j].type == t) {
					break;
                }
				j++;
            }
			// A piece with no partner left gets no second beam.
			if (j == hiddenPieces.Count) {
				continue;
			}
			GameObject go2 = Instantiate(Resources.Load("Effects/RainBow"), new Vector3(2.4f, -4.2f, -5f), Quaternion.identity) as GameObject;
			go2.GetComponent<RainBowController>().col = col;
			go2.GetComponent<RainBowController>().dest = hiddenPieces[j].transform.position;
			// Removing both targets keeps later colours off marked pieces. With hidden types [X,
			// Y, X, Z], red marks both X pieces, green marks Y alone and blue marks Z alone.
			hiddenPieces.RemoveAt(j);
		}
	}

	/// <summary>
	/// Spins every piece on the board around (2.4, -4.2) by reparenting them under a temporary
	/// container, then hands them back to the board.
	/// </summary>
	public static IEnumerator BlackHole() {
		BlackHoleCount ++;
		Instantiate(Resources.Load("Effects/BlackHole"), new Vector3(2.4f, -4.2f, -5f), Quaternion.identity);
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		// A later overlapping run waits here until earlier runs have decremented the count.
		while (BlackHoleCount > 1) {
			yield return new WaitForSeconds(0.1f);
		}
		GameObject board = GameObject.FindGameObjectWithTag("Board");
		GameObject container = new GameObject();
		container.name = "PieceContainer";
		container.transform.parent = board.transform;
		// Takes every PieceController under the board, whatever its state.
		foreach (PieceController pc in board.GetComponentsInChildren<PieceController>()) {
			pc.gameObject.transform.parent = container.transform;
		}
		// The angle per step, in degrees, starts at 0.001 and grows by 0.001 each step. Once it
		// passes 1.199 the acceleration is negated and the speed starts falling, and the loop ends
		// when it is no longer positive. Each step waits 0.01 s.
		float angvel = 0.001f;
		float angacc = 0.001f;
		while (angvel > 0f) {
			// Freezes the spin while the board is OnHold.
			while (BoardController.state == BoardController.BoardState.OnHold) {
				yield return new WaitForSeconds(0.1f);
			}
			container.transform.RotateAround(new Vector3(2.4f, -4.2f), Vector3.forward, angvel);
			angvel += angacc;
			if (angvel > 1.199f) {
				angacc = -angacc;
			}
			yield return new WaitForSeconds(0.01f);
		}
		// Only pieces still inside the container are moved back before it is destroyed.
		foreach (PieceController pc in container.GetComponentsInChildren<PieceController>()) {
			pc.gameObject.transform.parent = board.transform;
		}
		Destroy(container);
		BlackHoleCount --;
	}

	/// <summary>
	/// Fades the first two SpriteRenderers of each hidden piece to 0.3 alpha and attaches a Hubble
	/// effect to each. Six seconds after earlier runs finish, the last run restores full alpha.
	/// </summary>
	public static IEnumerator Hubble() {
		HubbleCount ++;
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		List<PieceController> pieces = getStatePieces(PieceController.PieceState.Hidden);
		foreach (PieceController pc in pieces) {
			// Each piece needs at least two SpriteRenderers in its hierarchy; indexes 0 and 1
			// follow GetComponentsInChildren order.
			Color col = pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[0].color;
			col.a = 0.3f;
			pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[0].color = col;
			col = pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[1].color;
			col.a = 0.3f;
			pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[1].color = col;
			GameObject hubbleEffect = Instantiate(Resources.Load("Effects/Hubble"), pc.transform.position, Quaternion.identity) as GameObject;
			hubbleEffect.transform.parent = pc.transform;
		}
		while (HubbleCount > 1) {
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(6);
		// Each run restores only the pieces it captured at its start, and only when no other run
		// is still counted.
		if (HubbleCount == 1) {
			foreach (PieceController pc in pieces) {
				Color col = pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[0].color;
				col.a = 1f;
				pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[0].color = col;
				col = pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[1].color;
				col.a = 1f;
				pc.gameObject.GetComponentsInChildren<SpriteRenderer>()[1].color = col;
			}
		}
		HubbleCount --;

	}

	/// <summary>
	/// Marks both matched pieces, then drives the main camera's Vignetting blur, blur spread and
	/// chromatic aberration up and back down.
	/// </summary>
	public static IEnumerator ScorpionBite() {
		ScorpionBiteCount ++;
		// Reads p1 and p2 before they are cleared, so both must be set.
		Instantiate(Resources.Load("Effects/ScorpionBite"), BoardController.p1.transform.position, Quaternion.identity);
		Instantiate(Resources.Load("Effects/ScorpionBite"), BoardController.p2.transform.position, Quaternion.identity);
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		while (ScorpionBiteCount > 1) {
			yield return new WaitForSeconds(0.1f);
		}
		Vignetting vt = Camera.main.GetComponent<Vignetting>();
		vt.enabled = true;
		vt.blur = 0.1f;
		vt.blurSpread = 0f;
		vt.chromaticAberration = 0f;
		float blurSpreadSpeed = 0.01f;
		float blurSpeed = 0.01f;
		float chromaticAberrationSpeed = 0.1f;
		// Blur starts at 0.1 and moves 0.01 per step: about 490 steps up to 5, then about 500
		// steps down to zero, when the loop ends. That takes at least ten seconds of unpaused
		// play. The other two values are left wherever they stop, because disabling the component
		// ends the effect.
		while (vt.blur > 0f) {
			while (BoardController.state == BoardController.BoardState.OnHold) {
				yield return new WaitForSeconds(0.1f);
			}
			vt.blur += blurSpeed;
			if(vt.blur >= 5f) {
				blurSpeed = -blurSpeed;
			}
			vt.chromaticAberration += chromaticAberrationSpeed;
			if(vt.chromaticAberration >= 50f) {
				chromaticAberrationSpeed = - chromaticAberrationSpeed;
			}
			vt.blurSpread += blurSpreadSpeed;
			if (vt.blurSpread >= 5f) {
				blurSpreadSpeed = -blurSpreadSpeed;
			}
			yield return new WaitForSeconds(0.01f);
		}
		vt.enabled = false;
		ScorpionBiteCount --;

	}

	/// <summary>
	/// Marks the pair, sets HourGlassActive and fades out the music. It then counts 200 ticks of
	/// 0.1 s, at least 20 seconds of unpaused play, before the last run plays the effect again,
	/// fades the music back in and clears the flag.
	/// </summary>
	public static IEnumerator HourGlass() {
		HourGlassCount ++;
		Instantiate(Resources.Load("Effects/TimeDilation"), BoardController.p1.transform.position, Quaternion.identity);
		Instantiate(Resources.Load("Effects/TimeDilation"), BoardController.p2.transform.position, Quaternion.identity);
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		HourGlassActive = true;
		// Needs an object tagged Music with an AudioSource.
		AudioSource Music = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();
		BoardController bc = FindObjectOfType<BoardController>();
		// The fade-out starts at once, even while an earlier run is still counting.
		bc.StartCoroutine(Effects.FadeOut(Music));
		while (HourGlassCount>1) {
			yield return new WaitForSeconds(0.1f);
		}
		int i = 0;
		while (i < 200) {
			// Ticks are not counted while the board is OnHold.
			while (BoardController.state == BoardController.BoardState.OnHold) {
				yield return new WaitForSeconds(0.1f);
			}
			i++;
			yield return new WaitForSeconds(0.1f);
		}
		if(HourGlassCount == 1) {
			Instantiate(Resources.Load("Effects/TimeDilation"), new Vector3(2.4f, -4.2f, -5f), Quaternion.identity);
			bc.StartCoroutine(Effects.FadeIn(Music));
			HourGlassActive = false;
		}
		HourGlassCount --;

	}

	/// <summary>
	/// Groups Flipped pieces by row, leaving out SeaSwirl pieces and the current pair. Working from
	/// row 7 down to 0, one row every half second, it hides one same-type pair per row and
	/// decrements BoardController.matches.
	/// </summary>
	public static IEnumerator SeaSwirl() {
		Instantiate(Resources.Load("Effects/Cyclone"), new Vector3(2f, -8f, -1f), Quaternion.identity);
		PieceController[] pieces = FindObjectOfType<BoardController>().gameObject.GetComponentsInChildren<PieceController>();
		// Eight rows indexed by posY; a posY outside 0–7 would throw.
		List<PieceController>[] row = new List<PieceController>[8];
		for(int i = 0; i < 8; i++) {
			row[i] = new List<PieceController>();
			row[i].Clear();
		}
		for (int i = 0; i < 40; i++) {
			if (pieces[i].state == PieceController.PieceState.Flipped && 
				pieces[i].type != GameSettings.PictureType.SeaSwirl && 
				pieces[i].gameObject != BoardController.p1 && 
				pieces[i].gameObject != BoardController.p2) {
				row[pieces[i].posY()].Add(pieces[i]);
			}
		}
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		for (int i = 7; i >= 0; i--) {
			yield return new WaitForSeconds(0.5f);
			// Stops once BoardController.matches equals 20.
			if (BoardController.matches == 20) {
				break;
			}
			// Looks for a partner of the row's first piece. If one exists and both are still
			// Flipped, the pair is hidden and the row is done. Otherwise the first piece is
			// dropped. For row types [A, B, B], A is dropped and the two B pieces are hidden.
			while (row[i].Count > 0) {
				int j = 1;
				while (j < row[i].Count) {
					if (row[i][0].type == row[i][j].type) {
						break;
					}
					j++;
				}
				if (j < row[i].Count && row[i][0].state == PieceController.PieceState.Flipped && row[i][j].state == PieceController.PieceState.Flipped) {
					row[i][0].Hide();
					row[i][j].Hide();
					BoardController.matches--;
					row[i].Remove(row[i][j]);
					break;
				}
				row[i].Remove(row[i][0]);
			}
		}
	}

	/// <summary>
	/// Marks the pair and copies it locally because the statics are cleared. A second later it
	/// collects hidden pieces among the eight neighbours of either piece and matches same-type
	/// pairs among them at random intervals.
	/// </summary>
	public static IEnumerator Siren() {
		Instantiate(Resources.Load("Effects/Siren"), BoardController.p1.transform.position, Quaternion.identity);
		Instantiate(Resources.Load("Effects/Siren"), BoardController.p2.transform.position, Quaternion.identity);
		GameObject p1 = BoardController.p1;
		GameObject p2 = BoardController.p2;
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
		yield return new WaitForSeconds(1f);
		List<PieceController> list = new List<PieceController>();
		list.Clear();
		PieceController[] pieces = FindObjectOfType<BoardController>().gameObject.GetComponentsInChildren<PieceController>();
		int x1 = p1.GetComponent<PieceController>().posX();
		int y1 = p1.GetComponent<PieceController>().posY();
		int x2 = p2.GetComponent<PieceController>().posX();
		int y2 = p2.GetComponent<PieceController>().posY();
		// Neighbours differ by at most one in x and y, with bounds checks for columns 0–4 and rows
		// 0–7. Each piece is tested once, so a piece next to both is listed once.
		for (int i = 0; i < 40; i++) {
			if (pieces[i].state == PieceController.PieceState.Hidden) {
				if ((x1 < 4 && pieces[i].posX() == x1 + 1 && pieces[i].posY() == y1) ||
					(x1 < 4 && y1 > 0 && pieces[i].posX() == x1 + 1 && pieces[i].posY() == y1 - 1) ||
					(y1 > 0 && pieces[i].posX() == x1 && pieces[i].posY() == y1 - 1) ||
					(x1 > 0 && y1 > 0 && pieces[i].posX() == x1 - 1 && pieces[i].posY() == y1 - 1) ||
					(x1 > 0 && pieces[i].posX() == x1 - 1 && pieces[i].posY() == y1) ||
					(x1 > 0 && y1 < 7 && pieces[i].posX() == x1 - 1 && pieces[i].posY() == y1 + 1) ||
					(y1 < 7 && pieces[i].posX() == x1 && pieces[i].posY() == y1 + 1) ||
					(x1 < 4 && y1 < 7 && pieces[i].posX() == x1 + 1 && pieces[i].posY() == y1 + 1) ||
					(x2 < 4 && pieces[i].posX() == x2 + 1 && pieces[i].posY() == y2) ||
					(x2 < 4 && y2 > 0 && pieces[i].posX() == x2 + 1 && pieces[i].posY() == y2 - 1) ||
					(y2 > 0 && pieces[i].posX() == x2 && pieces[i].posY() == y2 - 1) ||
					(x2 > 0 && y2 > 0 && pieces[i].posX() == x2 - 1 && pieces[i].posY() == y2 - 1) ||
					(x2 > 0 && pieces[i].posX() == x2 - 1 && pieces[i].posY() == y2) ||
					(x2 > 0 && y2 < 7 && pieces[i].posX() == x2 - 1 && pieces[i].posY() == y2 + 1) ||
					(y2 < 7 && pieces[i].posX() == x2 && pieces[i].posY() == y2 + 1) ||
					(x2 < 4 && y2 < 7 && pieces[i].posX() == x2 + 1 && pieces[i].posY() == y2 + 1)) {
					list.Add(pieces[i]);
				}
			}
		}
		// Pairs list[0] with the last same-type entry found scanning backwards. list[0] is removed
		// every pass, so the list shrinks and the loop ends.
		while (list.Count>0) {
			int j = list.Count - 1;
			while (j>0) {
				if (list[0].type == list[j].type) {
					break;
				}
				j--;
			}
			// The state checks skip pieces whose state changed during the delays.
			if (j > 0 && list[0].state==PieceController.PieceState.Hidden && list[j].state==PieceController.PieceState.Hidden) {
				Instantiate(Resources.Load("Effects/Siren"), list[0].transform.position, Quaternion.identity);
				Instantiate(Resources.Load("Effects/Siren"), list[j].transform.position, Quaternion.identity);
				BoardController.FlipAndMatch(list[0], list[j]);
				list.Remove(list[j]);
			}
			list.Remove(list[0]);
			yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));
		}
	}

	/// <summary>
	/// After 0.3 s, swaps pc's position with a random hidden piece unless either already has a
	/// MoveToTarget, then releases the pair.
	/// </summary>
	public static IEnumerator MoveBlackHole(PieceController pc) {
		yield return new WaitForSeconds(0.3f);
		Instantiate(Resources.Load("Effects/BlackHoleMove"), pc.transform.position, Quaternion.identity);
		List<PieceController> hiddenPieces = getStatePieces(PieceController.PieceState.Hidden);
		// The upper bound is exclusive, and there must be at least one hidden piece; pc may pick
		// itself, which leaves positions unchanged.
		int j = Random.Range(0, hiddenPieces.Count);
		MoveToTarget mtt1 = pc.gameObject.GetComponent<MoveToTarget>();
		MoveToTarget mtt2 = hiddenPieces[j].gameObject.GetComponent<MoveToTarget>();
		if (mtt1 == null && mtt2 == null) {
			Vector3 pos = pc.transform.position;
			pc.transform.position = hiddenPieces[j].transform.position;
			hiddenPieces[j].transform.position = pos;
		}
		BoardController.p2 = null;
		BoardController.p1 = null;
		if (BoardController.state == BoardController.BoardState.Checking) {
			BoardController.state = BoardController.BoardState.Playing;
		}
	}

	/// <summary>
	/// Returns the pieces whose state equals st, in GetComponentsInChildren order.
	/// </summary>
	private static List<PieceController> getStatePieces(PieceController.PieceState st) {
		PieceController[] pieces = FindObjectOfType<BoardController>().gameObject.GetComponentsInChildren<PieceController>();
		List<PieceController> list = new List<PieceController>();
		list.Clear();
		for (int i = 0; i < 40; i++) {
			if (pieces[i].state == st) {
				list.Add(pieces[i]);
			}
		}
		return list;
	}
}
