/*
 * Holds a lazily created settings object with a music flag, and the enum of every picture a board
 * piece can show.
 */
using UnityEngine;

public class GameSettings {

	private static GameSettings gamesettings;
	public bool Music = true;

	private GameSettings(){}

	/// <summary>
	/// Created on the first call and reused after that; the private constructor makes this the only
	/// way to get one.
	/// </summary>
	public static GameSettings Instance()
	{
		if (gamesettings == null) {
			gamesettings = new GameSettings();		
		}

		return gamesettings;
	}

	/// <summary>
	/// Undefined is 0, the default value of an unset field. CheckPieces treats BlackHole and Witch
	/// as special on a mismatch, moving them through SpecialPieces.MoveBlackHole.
	/// </summary>
	public enum PictureType
	{
			Undefined=0,
			
			BlueFish = 1,
			StarFish = 2,
			RedCrab = 3,
			SeaSwirl = 4,
			Siren = 5,
			Oyster = 6,
			SeaHorse = 7,
			BeachUmbrella = 8,
			Googles = 9,
			Octopus = 10,
			Pyramid = 11,
			HourGlass = 12,
			Pharaoh = 13,
			Horus = 14,  
			Scarab = 15,
			Ankh = 16,
			Scorpion = 17,
			Anubis = 18,
			Canope = 19,
			Cobra = 20, 
			Isis = 21,
			Glyph1 = 22,
			Glyph2 = 23,
			Glyph3 = 24,
			Glyph4 = 25, 
			Glyph5 = 26,
			Glyph6 = 27,
			Glyph7 = 28,
			Glyph8 = 29,
			Glyph9 = 30,
			Glyph10 = 31,
			Glyph11 = 32,
			Glyph12 = 33,
			Glyph13 = 34,
			Glyph14 = 35,
			Glyph15 = 36,
			Glyph16 = 37,
			Glyph17 = 38,
			Glyph18 = 39,
			Glyph19 = 40,
			Glyph20 = 41,
			Planet = 42,
			Star = 43,
			Planet2 = 44,
			Sun = 45,
			Hubble = 46, 
			BlackHole = 47,
			StarShip = 48,
			Galaxy = 49,
			Alien = 50,
			Quasar = 51,
			GalaxyPink = 52,
			GalaxyGreen = 53,
			Astronaut = 54,
			StarBase = 55,
			EnemyShip = 56,
			Comet = 57,
			Rainbow = 58,
			Dragon = 59,
			Castle = 60,
			Hat = 61,
			Auryn = 62,
			Witch = 63,
			Unicorn = 64,
			Fairy = 65,
			Cane = 66,
			Cauldron = 67,
			Potion = 68,
			Armor = 69,
			Sword = 70,
			Flower = 71,
			Treasure = 72,
			Wizard = 73,
			Ball = 74,
			Book = 75,
			Amulet = 76

	}


}
