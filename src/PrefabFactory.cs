/*
 * Creates the game's scene objects from prefab references set in the Inspector and returns the
 * component callers use. Each new component is initialised with the shared SystemRegistry or its
 * tileGrid. Textures, character materials and range-pattern meshes are cached in dictionaries, so
 * repeated requests reuse loaded assets. GetMaterial builds on GetTexture, as do screen sprites,
 * buttons and image effects. Range and selection overlays are single cached instances that each
 * call re-initialises and reactivates, while characters, objects, fonts, buttons and effects get a
 * new instance per call. Some factories parent the new object under reg.battlefield; flags, marks,
 * hidden sprites, transparent tiles, fonts, screen sprites, buttons and effects are left where
 * Instantiate places them.
 */
using System.Collections.Generic;

using UnityEngine;

public class PrefabFactory : MonoBehaviour
{
    /// <summary>
    /// Passed to TileGrid.Init for every landscape type.
    /// </summary>
    private const int TILES_PER_GAME_OBJECT = 6;


    public GameObject gameCharacter;
    public GameObject hiddenSprite;
    public Material gameCharacterMaterial;
    public GameObject flags;
    public GameObject eliteMark;
    public GameObject cursor;

    public GameObject screenSprite;
    public GameObject button;

    public GameObject tileGrass;
    public GameObject tileCave;
    public GameObject tileTown;
    public GameObject tileDungeon;
    public GameObject tileForest;
    public GameObject tileNull;

    public GameObject objBarracks;
    public GameObject objPalisades;
    public GameObject objTreasure;
    public GameObject objMarker;
    public GameObject objMarkerEnemy;
    public GameObject objDecisionPoint;
    public GameObject objLoadGame;
    public GameObject objSaveGame;
    public GameObject objOptions;

    public GameObject fontHP;
    public GameObject fontHPLoss;
    public GameObject screenFontBasic;

    public GameObject atAffectedAttackOrSpmRange;
    public GameObject atAtkSpmRange;
    public GameObject atWalkRange;
    public GameObject atSelectedCursor;

    public GameObject transparentTile;

    public GameObject effectFrameSequence;
    public GameObject effectFrameSequence8;
    public GameObject effectScrollingImage;
    public GameObject effectScrollingText;
    public GameObject effectHPLoss;
    public GameObject effectMissile;

    /// <summary>
    /// One shared instance per overlay kind, created on first request. Later requests re-initialise
    /// the same object, so only one of each is shown at a time and earlier callers' references
    /// point to it too.
    /// </summary>
    private GridSprite cachedSpmAtkRange = null;
    private GridSprite cachedAffectedSpmAtkRange = null;
    private GridSprite cachedWalkRange = null;
    private GridSprite cachedSelectedTile = null;

    /// <summary>
    /// Keyed by the name exactly as passed, including any .png suffix.
    /// </summary>
    private Dictionary<string, Material> cacheCharacterMaterials = new Dictionary<string, Material>();
    /// <summary>
    /// Keyed by the name with .png removed. The attack and support range textures are stored here
    /// under GameConfiguration constants, not under their resource paths.
    /// </summary>
    private Dictionary<string, Texture> cacheTexture = new Dictionary<string, Texture>();
    /// <summary>
    /// Range meshes keyed by pattern type and, in the next dictionary, affected-area meshes keyed
    /// by area type; each is built once per key and reused afterwards.
    /// </summary>
    private Dictionary<int, Mesh> cacheMeshes = new Dictionary<int, Mesh>();
    private Dictionary<int, Mesh> cacheMeshesAffected = new Dictionary<int, Mesh>();
    /// <summary>
    /// Single frame index 1, applied to the outer-ring overlay.
    /// </summary>
    private static int[] FRAME_SEQ_ATK_RANGE_GREY = { 1 };

    /// <summary>
    /// Single tile-grid instance reused for every unrecognised landscape type.
    /// </summary>
    private GameObject nullLandscape;


    /// <summary>
    /// Removes every .png occurrence and loads textures/&lt;name&gt; from Resources as a Texture2D.
    /// A failed load is cached as null, so it is not retried, but the message is logged on each
    /// request and null is returned.
    /// </summary>
    public Texture GetTexture(string textureFileName)
    {
        string key = textureFileName.Replace(".png", "");
        Texture texture;
        if (!cacheTexture.TryGetValue(key, out texture))
        {
            texture = (Texture)Resources.Load("textures/" + key, typeof(Texture2D));
            cacheTexture[key] = texture;
        }

        if (texture == null)
        {
            Debug.Log("Texture not found: " + key);
        }

        return texture;
    }


    /// <summary>
    /// Each new name clones gameCharacterMaterial and assigns its texture. Names that differ only
    /// by the .png suffix get separate materials sharing one cached texture.
    /// </summary>
    public Material GetMaterial(string textureFileName)
    {
        string key = textureFileName;
        Material material;
        if (!cacheCharacterMaterials.TryGetValue(key, out material))
        {
            material = new Material(gameCharacterMaterial);
            material.mainTexture = GetTexture(textureFileName);
            cacheCharacterMaterials[key] = material;
        }

        return material;
    }

    /// <summary>
    /// Known landscape types get a new instance of their prefab with that landscape's walkability
    /// table. Any other value reuses the one nullLandscape instance with a single-entry table
    /// holding false, so repeated calls re-initialise and return the same grid.
    /// </summary>
    public TileGrid CreateTileGrid(SystemRegistry reg, byte landscapeType, int[,] tiles)
    {
        GameObject tileGridContainer;
        bool[] walkable;
        switch (landscapeType)
        {
            case LandscapeType.GRASS:
                tileGridContainer = (GameObject)Instantiate(tileGrass); walkable = Landscape.WALKABLE_GRASS;
                break;
            case LandscapeType.CAVE:
                tileGridContainer = (GameObject)Instantiate(tileCave); walkable = Landscape.WALKABLE_CAVE;
                break;
            case LandscapeType.TOWN:
                tileGridContainer = (GameObject)Instantiate(tileTown); walkable = Landscape.WALKABLE_TOWN;
                break;
            case LandscapeType.DUNGEON:
                tileGridContainer = (GameObject)Instantiate(tileDungeon); walkable = Landscape.WALKABLE_DUNGEON;
                break;
            case LandscapeType.FOREST:
                tileGridContainer = (GameObject)Instantiate(tileForest); walkable = Landscape.WALKABLE_FOREST;
                break;
            default:
                if (nullLandscape == null)
                {
                    nullLandscape = (GameObject)Instantiate(tileNull);
                }
                tileGridContainer = nullLandscape; walkable = new bool[1];
                break;
        }

        // Init receives the tile data, the walkability table and the tiles-per-object count before
        // the grid is moved under the battlefield.
        TileGrid tileGrid = tileGridContainer.GetComponent<TileGrid>();
        tileGrid.Init(tiles, walkable, TILES_PER_GAME_OBJECT);
        tileGrid.gameObject.transform.parent = reg.battlefield.transform;

        return tileGrid;
    }

    /// <summary>
    /// Uses reg.tileGrid, so the grid has to be in the registry before this call; the same holds
    /// for the other grid-bound factories.
    /// </summary>
    public Cursor CreateCursor(SystemRegistry reg)
    {
        Cursor tCursor = ((GameObject)Instantiate(cursor)).GetComponent<Cursor>();
        tCursor.Init(reg.tileGrid);
        tCursor.gameObject.transform.parent = reg.battlefield.transform;

        return tCursor;
    }

    /// <summary>
    /// The material comes from GetMaterial, so characters made from the same texture name share one
    /// Material instance.
    /// </summary>
    public GridSpriteChar CreateCharacter(SystemRegistry reg, string textureFilename)
    {
        GameObject instance = (GameObject)Instantiate(gameCharacter);
        GridSpriteChar character = instance.GetComponent<GridSpriteChar>();
        character.Init(reg.tileGrid, GetMaterial(textureFilename));
        character.gameObject.transform.parent = reg.battlefield.transform;

        return character;
    }

    public Flag CreateFlag(SystemRegistry reg)
    {
        Flag flag = ((GameObject)Instantiate(flags)).GetComponent<Flag>();
        flag.Init(reg.tileGrid);

        return flag;
    }

    public GridSprite CreateEliteMark(SystemRegistry reg)
    {
        GridSprite enemyMark = ((GameObject)Instantiate(eliteMark)).GetComponent<GridSprite>();
        enemyMark.Init(reg.tileGrid);

        return enemyMark;
    }

    public GridSprite CreateHiddenSprite(SystemRegistry reg)
    {
        GridSprite sprite = ((GameObject)Instantiate(hiddenSprite)).GetComponent<GridSprite>();
        sprite.Init(reg.tileGrid);

        return sprite;
    }

    /// <summary>
    /// Recruitment posts and message points share the barracks prefab, and both palisade kinds
    /// share the palisade prefab. An objType outside these cases leaves instance null, so the
    /// GetComponent call below throws a NullReferenceException.
    /// </summary>
    public GridSprite CreateObject(SystemRegistry reg, byte objType)
    {
        GameObject instance = null;
        switch (objType)
        {
            case GOType.TREASURE: instance = (GameObject)Instantiate(objTreasure); break;
            case GOType.RECRUITMENT_POST:
            case GOType.MESSAGE_POINT: instance = (GameObject)Instantiate(objBarracks); break;
            case GOType.PALISADE:
            case GOType.PALISADE_NO_PASS: instance = (GameObject)Instantiate(objPalisades); break;
            case GOType.MARKER: instance = (GameObject)Instantiate(objMarker); break;
            case GOType.MARKER_ENEMY: instance = (GameObject)Instantiate(objMarkerEnemy); break;
            case GOType.DECISION_POINT: instance = (GameObject)Instantiate(objDecisionPoint); break;
            case GOType.LOAD_GAME: instance = (GameObject)Instantiate(objLoadGame); break;
            case GOType.SAVE_GAME: instance = (GameObject)Instantiate(objSaveGame); break;
            case GOType.OPTIONS: instance = (GameObject)Instantiate(objOptions); break;
        }

        GridSprite gridSprite = instance.GetComponent<GridSprite>();
        gridSprite.Init(reg.tileGrid);
        gridSprite.gameObject.transform.parent = reg.battlefield.transform;

        return gridSprite;
    }

    /// <summary>
    /// Each call instantiates a new label; this method and CreateFontHPLoss differ only in the
    /// prefab used.
    /// </summary>
    public FontHP CreateFontHP(SystemRegistry reg)
    {
        FontHP fontHP = ((GameObject)Instantiate(this.fontHP)).GetComponent<FontHP>();
        fontHP.Init(reg);

        return fontHP;
    }

    public FontHP CreateFontHPLoss(SystemRegistry reg)
    {
        FontHP fontHPLoss = ((GameObject)Instantiate(this.fontHPLoss)).GetComponent<FontHP>();
        fontHPLoss.Init(reg);

        return fontHPLoss;
    }

    public FontBasic CreateScreenFont(SystemRegistry reg, Camera usedCamera)
    {
        return CreateScreenFont(reg, usedCamera, 1f);
    }

    /// <summary>
    /// The object takes the camera's layer so it sits with the camera that draws it, and scale is
    /// assigned before Init runs.
    /// </summary>
    public FontBasic CreateScreenFont(SystemRegistry reg, Camera usedCamera, float scale)
    {
        FontBasic font = ((GameObject)Instantiate(screenFontBasic)).GetComponent<FontBasic>();
        font.gameObject.layer = usedCamera.gameObject.layer;
        font.scale = scale;
        font.Init(reg, usedCamera);

        return font;
    }

    public ScreenSprite CreateScreenSprite(SystemRegistry reg, Camera usedCamera, string textureName)
    {
        return CreateScreenSprite(reg, usedCamera, 1, 1, textureName);
    }

    /// <summary>
    /// These shorter overloads fill in one column, one row and a scale of 1.
    /// </summary>
    public ScreenSprite CreateScreenSprite(SystemRegistry reg, Camera usedCamera, int noOfCols, int noOfRows, string textureName)
    {
        return CreateScreenSprite(reg, usedCamera, noOfCols, noOfRows, textureName, 1f);
    }

    /// <summary>
    /// Columns, rows and the cached texture are passed to ScreenSprite.Init; layer and scale are
    /// set first, as in CreateScreenFont.
    /// </summary>
    public ScreenSprite CreateScreenSprite(SystemRegistry reg, Camera usedCamera, int noOfCols, int noOfRows, string textureName, float scale)
    {
        Texture texture = GetTexture(textureName);

        ScreenSprite sprite = ((GameObject)Instantiate(screenSprite)).GetComponent<ScreenSprite>();
        sprite.gameObject.layer = usedCamera.gameObject.layer;
        sprite.scale = scale;
        sprite.Init(reg, usedCamera, noOfCols, noOfRows, texture);

        return sprite;
    }

    /// <summary>
    /// The button texture is passed as one column by two rows, and the frame sequence is a
    /// one-element array holding 0, the first frame.
    /// </summary>
    public Button CreateButton(SystemRegistry reg, Camera usedCamera, string textureName, float scale = 1f)
    {
        Texture texture = GetTexture(textureName);

        Button button = ((GameObject)Instantiate(this.button)).GetComponent<Button>();
        button.gameObject.layer = usedCamera.gameObject.layer;
        button.scale = scale;
        button.Init(reg, usedCamera, 1, 2, texture);
        button.SetFrameSequence(new int[1]);

        return button;
    }

    /// <summary>
    /// The mesh is rebuilt from walkableList on every call rather than cached, and Init is given a
    /// null texture.
    /// </summary>
    public GridSprite CreateWalkRangeTiles(SystemRegistry reg, CoordList walkableList)
    {
        if (cachedWalkRange == null)
        {
            GameObject instance = (GameObject)Instantiate(atWalkRange);
            cachedWalkRange = instance.GetComponent<GridSprite>();
        }

        Mesh mesh = GridMeshMaker.CreatePatternMesh(reg.tileGrid, walkableList);
        cachedWalkRange.Init(reg.tileGrid, null, mesh);
        cachedWalkRange.gameObject.SetActive(true);

        return cachedWalkRange;
    }

    public GridSprite CreateSelectedTile(SystemRegistry reg)
    {
        if (cachedSelectedTile == null)
        {
            GameObject instance = (GameObject)Instantiate(atSelectedCursor);
            cachedSelectedTile = instance.GetComponent<GridSprite>();
        }

        cachedSelectedTile.Init(reg.tileGrid);
        cachedSelectedTile.gameObject.SetActive(true);

        return cachedSelectedTile;
    }

    /// <summary>
    /// The texture is picked by flagAttack through GetTexture. The mesh is cached by aoeType alone,
    /// so later calls reuse the mesh built against the grid of the first call for that type.
    /// </summary>
    public GridSprite CreateAffectedAttackOrSPMRangeTiles(SystemRegistry reg, int aoeType, bool flagAttack)
    {
        Texture spmAtkTexture = null;

        if (cachedAffectedSpmAtkRange == null)
        {
            GameObject instance = (GameObject)Instantiate(atAffectedAttackOrSpmRange);
            cachedAffectedSpmAtkRange = instance.GetComponent<GridSprite>();
        }
        if (flagAttack)
        {
            spmAtkTexture = GetTexture(GameConfiguration.IMG_RANGE_TILE_ATTACK_AFFECTED);
        }
        else
        {
            spmAtkTexture = GetTexture(GameConfiguration.IMG_RANGE_TILE_SUPPORT_AFFECTED);
        }

        Mesh mesh = null;
        if (!cacheMeshesAffected.TryGetValue(aoeType, out mesh))
        {
            mesh = GridMeshMaker.CreatePatternMesh(reg.tileGrid, AoE.GetPattern(aoeType));
            cacheMeshesAffected.Add(aoeType, mesh);
        }

        cachedAffectedSpmAtkRange.Init(reg.tileGrid, spmAtkTexture, mesh);
        cachedAffectedSpmAtkRange.gameObject.SetActive(true);

        return cachedAffectedSpmAtkRange;
    }

    public GridSprite CreateAttackOrSPMRangeTiles(SystemRegistry reg, int patternType, bool flagAttack)
    {
        Texture spmAtkTexture = null;

        // The first call to this method or CreateAttackOuterRing creates the shared overlay and
        // adds both range textures to cacheTexture. Dictionary.Add throws on an existing key, and
        // the null check keeps this block to a single pass.
        if (cachedSpmAtkRange == null)
        {
            GameObject instance = (GameObject)Instantiate(atAtkSpmRange);
            cachedSpmAtkRange = instance.GetComponent<GridSprite>();
            // Cache both textures
            spmAtkTexture = (Texture)Resources.Load("textures/ra2", typeof(Texture2D));
            cacheTexture.Add(GameConfiguration.IMG_RANGE_TILE_ATTACK, spmAtkTexture);
            spmAtkTexture = (Texture)Resources.Load("textures/ra3", typeof(Texture2D));
            cacheTexture.Add(GameConfiguration.IMG_RANGE_TILE_SUPPORT, spmAtkTexture);
        }

        // Read straight from the dictionary, so these keys must already have been stored by the
        // block above.
        if (flagAttack)
        {
            spmAtkTexture = cacheTexture[GameConfiguration.IMG_RANGE_TILE_ATTACK];
        }
        else
        {
            spmAtkTexture = cacheTexture[GameConfiguration.IMG_RANGE_TILE_SUPPORT];
        }

        Mesh mesh = null;
        if (!cacheMeshes.TryGetValue(patternType, out mesh))
        {
            // ActRng supplies the coordinate pattern for patternType, and the resulting mesh is
            // kept for later calls with the same type.
            mesh = GridMeshMaker.CreatePatternMesh(reg.tileGrid, ActRng.GetRangePattern(patternType));
            cacheMeshes.Add(patternType, mesh);
        }

        cachedSpmAtkRange.Init(reg.tileGrid, spmAtkTexture, mesh);
        cachedSpmAtkRange.gameObject.SetActive(true);

        return cachedSpmAtkRange;
    }

    /// <summary>
    /// Shares the cached overlay and attack texture with CreateAttackOrSPMRangeTiles, so showing
    /// the outer ring replaces any range shown there. Its mesh is built fresh from coords on each
    /// call, and it is drawn with frame index 1.
    /// </summary>
    public GridSprite CreateAttackOuterRing(SystemRegistry reg, CoordList coords)
    {
        Texture spmAtkTexture = null;

        if (cachedSpmAtkRange == null)
        {
            GameObject instance = (GameObject)Instantiate(atAtkSpmRange);
            cachedSpmAtkRange = instance.GetComponent<GridSprite>();
            // Cache both textures
            spmAtkTexture = (Texture)Resources.Load("textures/ra2", typeof(Texture2D));
            cacheTexture.Add(GameConfiguration.IMG_RANGE_TILE_ATTACK, spmAtkTexture);
            spmAtkTexture = (Texture)Resources.Load("textures/ra3", typeof(Texture2D));
            cacheTexture.Add(GameConfiguration.IMG_RANGE_TILE_SUPPORT, spmAtkTexture);
        }

        spmAtkTexture = cacheTexture[GameConfiguration.IMG_RANGE_TILE_ATTACK];

        Mesh mesh = GridMeshMaker.CreatePatternMesh(reg.tileGrid, coords);

        cachedSpmAtkRange.Init(reg.tileGrid, spmAtkTexture, mesh);
        cachedSpmAtkRange.gameObject.SetActive(true);
        cachedSpmAtkRange.SetFrameSequence(FRAME_SEQ_ATK_RANGE_GREY);

        return cachedSpmAtkRange;
    }

    public GridSprite CreateTransparentTile(SystemRegistry reg)
    {
        GridSprite tile = ((GameObject)Instantiate(transparentTile)).GetComponent<GridSprite>();
        tile.Init(reg.tileGrid);

        return tile;
    }

    /// <summary>
    /// Each effect gets a new instance; the texture comes through GetTexture's cache, and the sound
    /// code is passed on to Init.
    /// </summary>
    public EffectFrameSequence CreateEffectFrameSequence(SystemRegistry reg, string textureFileName, byte sound)
    {
        GameObject instance = (GameObject)Instantiate(effectFrameSequence);
        EffectFrameSequence effect = instance.GetComponent<EffectFrameSequence>();
        Texture texture = GetTexture(textureFileName);
        effect.Init(reg, texture, sound);

        return effect;
    }

    /// <summary>
    /// frameColsCount is assigned before Init, so it is already set when Init runs; positions,
    /// speed, texture, sound and the arc flag go to Init.
    /// </summary>
    public EffectMissile CreateEffectMissile(SystemRegistry reg, int frameCols, Coord fromPos, Coord toPos, float moveSpeed, string textureFileName, byte sound, bool flagArc)
    {
        GameObject instance = (GameObject)Instantiate(effectMissile);
        EffectMissile effect = instance.GetComponent<EffectMissile>();
        effect.frameColsCount = frameCols;
        Texture texture = GetTexture(textureFileName);
        effect.Init(reg, fromPos, toPos, moveSpeed, texture, sound, flagArc);

        return effect;
    }

    /// <summary>
    /// Same steps as CreateEffectFrameSequence, but using the effectFrameSequence8 prefab, whose
    /// component is also read as EffectFrameSequence.
    /// </summary>
    public EffectFrameSequence CreateEffectFrameSequence8(SystemRegistry reg, string textureFileName, byte sound)
    {
        GameObject instance = (GameObject)Instantiate(effectFrameSequence8);
        EffectFrameSequence effect = instance.GetComponent<EffectFrameSequence>();
        Texture texture = GetTexture(textureFileName);
        effect.Init(reg, texture, sound);

        return effect;
    }

    public EffectScrollingImage CreateEffectScrollingImage(SystemRegistry reg, string textureFileName, byte sound)
    {
        GameObject instance = (GameObject)Instantiate(effectScrollingImage);
        EffectScrollingImage effect = instance.GetComponent<EffectScrollingImage>();
        Texture texture = GetTexture(textureFileName);
        effect.Init(reg, texture, sound);

        return effect;
    }

    /// <summary>
    /// Needs no texture; the text, colour code and sound go straight to Init.
    /// </summary>
    public EffectScrollingText CreateEffectScrollingText(SystemRegistry reg, string text, byte color, byte sound)
    {
        GameObject instance = (GameObject)Instantiate(effectScrollingText);
        EffectScrollingText effect = instance.GetComponent<EffectScrollingText>();
        effect.Init(reg, text, color, sound);

        return effect;
    }

    /// <summary>
    /// Uses the fixed ef9.png texture, loaded through GetTexture's cache, together with the
    /// critical flag and HP amount.
    /// </summary>
    public EffectHPLoss CreateEffectHPLoss(SystemRegistry reg, bool flagCritical, int hpLoss)
    {
        GameObject instance = (GameObject)Instantiate(effectHPLoss);
        EffectHPLoss effect = instance.GetComponent<EffectHPLoss>();
        Texture texture = GetTexture("ef9.png");
        effect.Init(reg, texture, flagCritical, hpLoss);

        return effect;
    }
}
