/*
 * Builds the main menu's seven entries once and, on each Show, hides the entries that do not apply
 * and stacks every entry vertically by its index. AddMenuItems sets the layout spacing and
 * registers each label and icon. Show creates the items on its first call only, toggles the
 * continue, buy and restore entries, and then positions all buttons, icons and texts. The ITEM_
 * constants are indexes into the button, text and icon arrays, so they must follow the order of
 * the AddMenuItem calls.
 */
using UnityEngine;
using System.Text.RegularExpressions;

// Everything from Player Manu, New, Continue, Load and more.
public class PanelMainMenu : Menu
{
    // Menu item constants.
    public const int ITEM_CONTINUE = 0;
    /// <summary>
    /// Each value is the position of the matching AddMenuItem call, so reordering those calls means
    /// renumbering these constants.
    /// </summary>
    public const int ITEM_NEW_CAMPAIGN = 1;
    public const int ITEM_LOAD = 2;
    public const int ITEM_OPTIONS = 3;
    public const int ITEM_TUTORIAL = 4;
	public const int ITEM_BUY_FULL_VERSION = 5;
	public const int ITEM_RESTORE_PURCHASE = 6;

    // ************************************************************************
    // Panel lifetime management.
    // ************************************************************************

    public PanelMainMenu()
    {
    }

    // ************************************************************************
    // Initialize methods.
    // ************************************************************************

    protected override void AddMenuItems()
    {
        // startPosY is the screen-space Y of item 0 and buttonDistanceY the step between items;
        // Show recomputes startPosY, so this value only matters before the first Show.
        startPosY = 0.17f;
        buttonDistanceY = 0.115f;

        // Every label literal below goes through this regex, which removes all digits; only the
        // remaining characters end up as the item text.
        Regex regex = new Regex(@"[0-9]");
        AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace(@"15523C3464o2334n354t364i363n62u3264e634", ""));
        AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace(@"215N47e8w58 568c586a584m548p3543a699i473457g34n", ""));
        AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace(@"234552L67o677a3453d546", ""));
        AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace(@"34646O234pt224i46o354n345s3453", ""));
        AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace(@"25M26a24n4u35a24l2 (858v253i63d5747e463o36 14&36 437p342d67813f4754216)23", ""));
        // The last two entries use their own icon file instead of IMG_MENU_ICON_DEFAULT.
        AddMenuItem("menu_icon_dev.png", regex.Replace(@"624166B2263u686y5865 356f1u7415l47l568 35v2424e63456r557s8536i25253o4633n475547", ""));
        AddMenuItem("menu_icon_dev.png", regex.Replace(@"2342R1154e34654s73547t56856o24234r634e343 234p4574u6979679r7577c2352h232532a34632s25e12124", ""));
    }

    // ************************************************************************
    // General methods.
    // ************************************************************************
    public void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction)
    {
        mReg = reg;

        // The first Show creates the items from AddMenuItems; later calls reuse the same objects
        // and only toggle and reposition them.
        if (!flagInitialized)
        {
            CreateMenuItems();
            flagInitialized = true;
        }

        // Continue item, check if continue is allowed
        if (mReg.game.ExistsAutomaticGameSave())
        {
            button[ITEM_CONTINUE].SetActive(true);
            text[ITEM_CONTINUE].SetActive(true);
            icon[ITEM_CONTINUE].SetActive(true);
            // With a saved game the continue entry occupies slot 0 at the normal start height.
            startPosY = 0.17f;
        }
        else
        {
            button[ITEM_CONTINUE].SetActive(false);
            text[ITEM_CONTINUE].SetActive(false);
            icon[ITEM_CONTINUE].SetActive(false);
            // The hidden continue entry still takes slot 0 in the positioning loop, so the start
            // moves up one step: 0.17 - 0.115 = 0.055, which puts item 1 at 0.055 + 0.115 = 0.17,
            // the place item 0 would have used.
            startPosY = 0.17f - buttonDistanceY;
        }

		// Buy item, check if full version is already purchased
		if (!mReg.game.IsHighscore() && !mReg.iap.IsFullVersion())
		{
			// Buy and restore are shown or hidden together, only when both IsHighscore and
			// IsFullVersion return false; as the last two indexes, hiding them leaves no gap.
			button[ITEM_BUY_FULL_VERSION].SetActive(true);
			text[ITEM_BUY_FULL_VERSION].SetActive(true);
			icon[ITEM_BUY_FULL_VERSION].SetActive(true);
			button[ITEM_RESTORE_PURCHASE].SetActive(true);
			text[ITEM_RESTORE_PURCHASE].SetActive(true);
			icon[ITEM_RESTORE_PURCHASE].SetActive(true);
		}
		else
		{
			button[ITEM_BUY_FULL_VERSION].SetActive(false);
			text[ITEM_BUY_FULL_VERSION].SetActive(false);
			icon[ITEM_BUY_FULL_VERSION].SetActive(false);
			button[ITEM_RESTORE_PURCHASE].SetActive(false);
			text[ITEM_RESTORE_PURCHASE].SetActive(false);
			icon[ITEM_RESTORE_PURCHASE].SetActive(false);
		}

        // Reposition menu items.
        int size = textList.Count;
        // Every item is positioned, hidden ones included, so only hiding the first or the trailing
        // items keeps the visible list gap-free.
        for (int i = 0; i < size; i++)
        {
            float posY = startPosY + buttonDistanceY * i;
            float posX = button[i].GetCenterX();
            button[i].SetPosition(posX, posY, 0.0f);
            // Icon and text are indented 0.02 and 0.14 from the button and centred vertically; for
            // a 0.10-high button and a 0.06-high icon the offset is (0.10 - 0.06) / 2 = 0.02.
            icon[i].SetPosition(posX + 0.02f, posY + (button[i].GetHeightInScreenSpace() - icon[i].GetHeightInScreenSpace()) / 2, -0.5f);
            text[i].SetPosition(posX + 0.14f, posY + (button[i].GetHeightInScreenSpace() - text[i].GetHeightInScreenSpace()) / 2, -0.5f);
        }

        gameObject.SetActive(true);

        // Tap and click state is reset so a press begun on the previous screen is not treated as a
        // menu selection.
        startTapPosition = new Vector3();
        callInputHandler = callbackFunction;
        mouseClickStarted = false;
    }
}
