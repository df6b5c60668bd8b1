using System;

/// <summary>
/// Holds game-wide settings. Only CHAR_MAX_LVL is per instance; everything else is static or const.
/// GameController keeps one instance in the registry as cfg.
/// </summary>
public class GameConfiguration {

	// whether to log exceptions and debug statements
	public static bool IS_LOG_ON = false;

	// whether the game version is lite (only 1 league unlocked and can only save the 1. campaign save slot)
	public static bool IS_LITE_VERSION = true;
	public int CHAR_MAX_LVL = 99;


	// file export and import folder settings
	public const string EXPORT_IMPORT_FOLDER = "/kingturn";
	public const string DROPBOX_PREFIX = "kingturn_";


	
	// game version; A B C (e.g. 1 3 2)
	// A = major release, e.g. a new game that is opposed incompatible to previous version
	// B = large feature extension, changes of the gameplay
	// C = bug fixes or minor changes, e.g. new maps, new chars, all backward compatible
	public const string GAME_VERSION = "3.2";


	// unique game identifier
	public const string GAME_ID = "K2A";


	public const bool AGGRESSIVE_PLAYSTYLE = true;


	public const float CHAR_SCALE = 1.0f;
		

	// global font scale: int a unity context font scale = 1.0 is typically quite small; here we change it to a more
	// beautiful value of 1.06, which is a compromise to have space enough for text widgets in most cases ... otherwise
	// the text will be truncated at the right, ... option would be text font resizing, but that would look horrible;
	// alternatively we coould change text within all panels from 2 to 3 or 4 lines
	public const float GLOBAL_FONT_BASIC_SCALE = 1.06f;


	// hp text colors
 	public const int COLOR_HP_WHITE = 0;
	/// <summary>
	/// The HP color ids overlap numerically with the general colors below: 3 is HP text here but
	/// red there. Values from the two sets must not be mixed.
	/// </summary>
	public const int COLOR_HP_BLUE = 1;
	public const int COLOR_HP_RED = 2;
	public const int COLOR_HP_TEXT = 3;

	// colors
    public const int COLOR_WHITE = 0;
    public const int COLOR_BLUE = 1;
	public const int COLOR_BLACK = 2;
	public const int COLOR_RED = 3;
	public const int COLOR_TEXT = 4;
	public const int COLOR_GREY = 5;
	public const int COLOR_GREEN = 6;
	public const int COLOR_PURPLE = 7;

	// character class identifiers (file names!)
	public const Byte CLASS_PRIEST = 26;
	/// <summary>
	/// These ids are not contiguous and must stay unique. Per the note above, they double as file
	/// names, so changing a value changes what gets looked up.
	/// </summary>
	public const Byte CLASS_SUMMONER = 28;
	public const Byte CLASS_GRIFFIN = 102;
	public const Byte CLASS_ZOMBIE = 60;
	public const Byte CLASS_WOLF = 100;
	public const Byte CLASS_ASSASSIN = 22;
	public const Byte CLASS_MURDERER = 126;
	public const Byte CLASS_RANGER = 19;
	public const Byte CLASS_THIEF = 127;
	public const Byte CLASS_TRICKSTER = 20;


	// simulate flash movie speed
    public const float CHAR_MOVE_SPEED = 0.16f;
	// the half step speed is used, if a char is transfered from a terr field 
	// like castle mediae or barracks; this speedup effect is implemented
	// to reduce the tedious duration of the transfer moves
	public const float CHAR_HALF_STEP_SPEED = 0.3f;
	public const float CHAR_CHARGE_SPEED = 0.03f;

    public const float CURSOR_MOVE_SPEED = 0.105f;

	// saved games format
	public const Byte DEF_SAVE_GAME_FORMAT = 7;
	// for unity version cross platform support
	public const Byte SAVE_GAME_FORMAT_UNITY = 7;

	public const int DEF_MAX_CHAR_POOL_SIZE = 45;

	public const int DEF_SCENARIO_CAMP = 0;

	public const string IMG_WORLD_MAP = "map.png";

	public const int SELL_PER_CENT = 30;

	// sounds
	public const String SOUND_GAME_MUSIC_DIALOG = "/game_music_dialog.mp3";
	public const String SOUND_GAME_MUSIC_BATTLE1 = "/game_music_battle1.mp3";
	public const String SOUND_GAME_MUSIC_BATTLE2 = "/game_music_battle2.mp3";

	/// <summary>
	/// Sound ids run from 0 to 20 without gaps, and 0 means no sound. GameController plays
	/// SOUND_BTN_CLICK by this id.
	/// </summary>
	public const Byte SOUND_NONE = 0;
	public const Byte SOUND_SLASH = 1;
	public const Byte SOUND_ARROW = 2;
	public const Byte SOUND_THUNDER = 3;
	public const Byte SOUND_FIRE = 4;
	public const Byte SOUND_HEAL = 5;
	public const Byte SOUND_BLOW = 6;
	public const Byte SOUND_SKULL = 7;
	public const Byte SOUND_SPEAR = 8;
	public const Byte SOUND_CASH_REGISTER = 9;
	public const Byte SOUND_STAFF_MISSILE = 10;
	public const Byte SOUND_BEWITCH = 11;
	public const Byte SOUND_BTN_CLICK = 12;
	public const Byte SOUND_EXPLODE = 13;
	public const Byte SOUND_DEATH = 14;
	public const Byte SOUND_ANIMAL_GROWL = 15;
	public const Byte SOUND_TELEPORT = 16;
	public const Byte SOUND_WAR_CRY = 17;
	public const Byte SOUND_VANISH = 18;
	public const Byte SOUND_SHIELD = 19;
	public const Byte SOUND_FAILURE = 20;

	// tile images
	public const string IMG_RANGE_TILE_ATTACK = "ra2";
	/// <summary>
	/// Range tile names carry no extension and no leading slash.
	/// </summary>
	public const string IMG_RANGE_TILE_SUPPORT = "ra3";
	public const string IMG_RANGE_TILE_ATTACK_AFFECTED = "ra4";
	public const string IMG_RANGE_TILE_SUPPORT_AFFECTED = "ra5";
	/// <summary>
	/// These names carry both a leading slash and an extension, like the music paths above. Keep
	/// each new entry in its group's format.
	/// </summary>
	public const string IMG_FLAGS = "/flags.png";
	public const string IMG_ELITE = "/elite.png";
	public const string IMG_TRANSPARENT_TILE = "/tt1.png";

	// effects
	public const string IMG_EFFECT_TELEPORT = "ef1.png";
	/// <summary>
	/// Effect names carry an extension but no leading slash.
	/// </summary>
	public const string IMG_EFFECT_THUNDER = "ef3.png";
	public const string IMG_EFFECT_FIRE = "ef4.png";
	public const string IMG_EFFECT_ARROW = "ef5.png";
	public const string IMG_EFFECT_SHIELD = "ef6.png";
	public const string IMG_EFFECT_BLUNT = "ef7.png";
	public const string IMG_EFFECT_DISTRACT = "ef8.png";
	public const string IMG_HIT_SPLASH = "ef9.png";
	public const string IMG_EFFECT_HEAL = "ef10.png";
	public const string IMG_EFFECT_SKULL = "ef11.png";
	public const string IMG_EFFECT_STAFF = "ef12.png";
	public const string IMG_EFFECT_CURE = "ef13.png";
	public const string IMG_EFFECT_WEAKEN = "ef14.png";
	public const string IMG_EFFECT_FIRE_HOLY = "ef15.png";
}
