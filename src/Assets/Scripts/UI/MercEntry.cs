/*
 * One row of a scrollable list of characters with a price: a list number, a portrait with an
 * optional elite mark, name, class, price, attack or power, level and movement. Init creates every
 * element under a shared parent with the scroll-list camera, fills it with Assign and places it by
 * index. Assign can refill the same elements for another character, and SetPosition can move the
 * row.
 */
using UnityEngine;

public class MercEntry {

    private SystemRegistry mReg;
    private GameObject parent;
    private int entryIndex;

    private FontBasic fontNumber;
    private ScreenSprite spriteCharacter;
    private ScreenSprite goEliteMark;
    private FontBasic fontName;
    private FontBasic fontPrice;
    private FontBasic fontClass;
    private FontBasic fontAtk;
    private FontBasic fontLvl;
    private FontBasic fontMov;

    private float COL_1 = 0.02f;
    private float COL_2 = 0.27f;
    private float COL_3 = 0.67f;

    private float localScale = 1.2f;

    public MercEntry (SystemRegistry reg, GameObject _parent) {
        mReg = reg;
        parent = _parent;
    }

    /// <summary>
    /// Assign runs before SetPosition. Init builds new objects on every call, so it belongs once
    /// per entry.
    /// </summary>
    public void Init (int _entryIndex, Char chr, int price) {
        entryIndex = _entryIndex;

        fontNumber = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontNumber.transform.parent = parent.transform;
        fontNumber.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        // A null character gets the peasant image. Assign then returns early, so every text
        // element stays empty.
        if (chr == null) {
            spriteCharacter = mReg.factory.CreateScreenSprite(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), 4, 4, "ch_peasant.png", localScale * 1f);
        } else {
            spriteCharacter = mReg.factory.CreateScreenSprite(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), 4, 4, CharFactory.GetCharClassSpecification(mReg, chr.GetClassId()).classImageName, localScale * 1f);
        }
        // The portrait always shows one fixed frame of its sheet.
        spriteCharacter.SetFrameSequence(new int[] { 7 });
        spriteCharacter.transform.parent = parent.transform;

        // The elite mark's sheet has two frames, chosen in Assign.
        goEliteMark = mReg.factory.CreateScreenSprite(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), 2, 1, "elite.png", localScale);
        goEliteMark.transform.parent = parent.transform;

        fontName = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontName.transform.parent = parent.transform;

        fontPrice = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontPrice.transform.parent = parent.transform;
        fontPrice.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontClass = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontClass.transform.parent = parent.transform;
        fontClass.SetColorMaterial(GameConfiguration.COLOR_GREEN);

        fontAtk = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontAtk.transform.parent = parent.transform;
        fontLvl = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontLvl.transform.parent = parent.transform;
        fontMov = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontMov.transform.parent = parent.transform;

        Assign(chr, entryIndex, price);
        SetPosition(entryIndex * GetHeight());
    }

    public void SetPosition (float yPos) {
        // Offsets within the row: three lines at +0.02, +0.06 and +0.1. The first column holds the
        // number and portrait, the other two hold labels and values.
        fontNumber.SetPosition(COL_1, yPos + 0.02f, -2f);
        spriteCharacter.SetPosition(COL_1, yPos, -2f);
        goEliteMark.SetPosition(COL_1, yPos, -2.4f); // z must be smaller than portrait-z, otherwise it will get cut off
        fontName.SetPosition(COL_2, yPos + 0.02f, -2f);
        fontPrice.SetPosition(COL_3, yPos + 0.02f, -2f);
        fontClass.SetPosition(COL_2, yPos + 0.06f, -2f);
        fontAtk.SetPosition(COL_3, yPos + 0.06f, -2f);
        fontLvl.SetPosition(COL_2, yPos + 0.1f, -2f);
        fontMov.SetPosition(COL_3, yPos + 0.1f, -2f);
    }

    public void Assign (Char chr, int listIndex, int price) {
        if (chr == null) {
            return;
        }
        // The shown number is one-based: list index 0 shows as "1".
        fontNumber.SetText((listIndex + 1) + string.Empty);
        // The portrait material is swapped to the character's class image, so a refilled row shows
        // the new class.
        spriteCharacter.ChangeMaterial(mReg.factory.GetMaterial(CharFactory.GetCharClassSpecification(mReg, chr.GetClassId()).classImageName));

        // An elite level of 0 or less hides the mark. Levels up to TOP_ELITE_LVL use frame 0, and
        // higher levels use frame 1.
        if (chr.GetEliteLvl() > 0) {
            goEliteMark.SetActive(true);
            if (chr.GetEliteLvl() > Char.TOP_ELITE_LVL) {
                goEliteMark.SetFrameSequence(new int[] { 1 });
            } else {
                goEliteMark.SetFrameSequence(new int[] { 0 });
            }
        } else {
            goEliteMark.SetActive(false);
        }

        fontName.SetText(chr.GetFirstName());
        fontPrice.SetText("Gold: " + price);
        fontClass.SetText(chr.GetClassName());
        // Characters whose damage attribute is POW show their Pow value; all others show Atk.
        if (chr.GetDamageAttrib() == Attributes.POW) {
            fontAtk.SetText("Pow " + chr.GetPow());
        } else {
            fontAtk.SetText("Atk " + chr.GetAtk());
        }
        fontLvl.SetText("Lv." + chr.GetLvl());
        fontMov.SetText("Mov " + chr.GetMovRange());
    }

    // return height of one entry
    public static float GetHeight () {
        // Row y is the index times this value; index 2 gives 0.333.
        return 0.1665f;
    }
}
