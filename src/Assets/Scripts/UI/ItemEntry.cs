/*
 * One row of a scrollable item list: an item icon, a name, an attribute line and a price. All four
 * are parented to a shared object and drawn with the scroll-list camera. Create builds the
 * elements once, places the row by its index and fills it through Assign. Assign can be called
 * again to show another item in the same elements. The shop mode changes the price shown and the
 * coloring.
 */
using UnityEngine;

public class ItemEntry {

    private SystemRegistry mReg;
    private GameObject parent;
    private int entryIndex;
    private ScreenSprite spriteItem;
    private FontBasic fontName;
    private FontBasic fontAttributes;
    private FontBasic fontPrice;

    private float COL_1 = 0.02f;
    private float COL_2 = 0.18f;
    private float COL_3 = 0.84f;

    /// <summary>
    /// The same scale is passed to the icon and to all three fonts, so they stay in proportion.
    /// </summary>
    private float localScale = 1.3f;

    public ItemEntry (SystemRegistry reg, GameObject _parent) {
        mReg = reg;
        parent = _parent;
    }


    public void Create (int _entryIndex, Item item, byte shopMode = 0) {
        entryIndex = _entryIndex;

        spriteItem = mReg.factory.CreateScreenSprite(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), 4, 10, "items.png", localScale);
        spriteItem.transform.parent = parent.transform;

        fontName = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontName.transform.parent = parent.transform;
        fontName.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontAttributes = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontAttributes.transform.parent = parent.transform;

        fontPrice = mReg.factory.CreateScreenFont(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
        fontPrice.transform.parent = parent.transform;
        fontPrice.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        // The row's y is its index times the fixed row height; index 3 gives 3 × 0.164 = 0.492.
        SetPosition(entryIndex * GetHeight());
        Assign(item, shopMode);
    }

    public void SetPosition (float yPos) {
        // Offsets within the row: icon at +0.023, name and price on one line at +0.035, attributes
        // below at +0.087.
        spriteItem.SetPosition(COL_1, yPos + 0.023f, -2f);
        fontName.SetPosition(COL_2, yPos + 0.035f, -2f);
        fontPrice.SetPosition(COL_3, yPos + 0.035f, -2f);
        fontAttributes.SetPosition(COL_2, yPos + 0.087f, -2f);
    }

    public void Assign (Item item, byte shopMode = 0) {
        // A null item keeps whatever the row showed before.
        if (item == null) {
            return;
        }
        spriteItem.ReplaceFirstFrame(ItemSpec.GetFrameForItemType(item.type));
        fontName.SetText(item.name);
        fontAttributes.SetText(mReg.items.GetItemInfo(item));

        // price
        int price = item.price;
        if (shopMode == PanelItemMerchant.MODE_SELL) {
            // In sell mode the price is 30% of the item price, using integer division, so 95
            // becomes 2850 / 100 = 28.
            price = price * 30 / 100;
        }
        fontPrice.SetText(price + string.Empty);

        // gray font if not affordable for player when buying
        if (shopMode == PanelItemMerchant.MODE_BUY && item.price > Char.GetGold()) {
            fontName.SetColorMaterial(GameConfiguration.COLOR_GREY);
            fontPrice.SetColorMaterial(GameConfiguration.COLOR_GREY);
            fontAttributes.SetColorMaterial(GameConfiguration.COLOR_GREY);
        } else {
            fontPrice.SetColorMaterial(GameConfiguration.COLOR_TEXT);
            fontAttributes.SetColorMaterial(GameConfiguration.COLOR_WHITE);
            fontName.SetColorMaterial(item.GetColor());
        }
    }

    public static float GetHeight () {
        // This fixed height spaces the rows, both here in Create and for any caller that positions
        // rows itself.
        return 0.164f;
    }

    public void DisablePrice () {
        fontPrice.SetActive(false);
    }
}
