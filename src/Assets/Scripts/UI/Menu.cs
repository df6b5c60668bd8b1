/*
 * Base class for button menus. A subclass supplies its entries through AddMenuItems, as parallel
 * icon and text lists. The first Show builds one button, icon and label per entry and stacks them
 * from startPosY in steps of buttonDistanceY. Later Shows reuse these until ResetMenuItems
 * destroys them. Update reports the index of the clicked button, or -1 on a right button. The menu
 * hides itself before calling the callback.
 */
using UnityEngine;

public abstract class Menu : MonoBehaviour {

    // items which might appear
    protected const string IMG_MENU_BUTTON = "menu_btn.png";
    protected const string IMG_MENU_BUTTON_EMPTY = "menu_btn2.png";
    protected const string IMG_MENU_ICON_DEFAULT = "menu_icon.png";

    // the real inctances of menu items
    protected Button[] button;
    protected ScreenSprite[] icon;
    protected FontBasic[] text;

    protected bool mouseClickStarted;
    protected Vector3 startTapPosition;

    protected FlexList iconList = new FlexList();
    protected FlexList textList = new FlexList();

    // for external callbacks
    protected GUICallbackDelegate callInputHandler;

    protected SystemRegistry mReg;
    protected bool flagInitialized;
    protected float startPosY;
    /// <summary>
    /// The subclass must set this, and startPosY, before the first Show, because CreateMenuItems
    /// reads them.
    /// </summary>
    protected float buttonDistanceY; // distance from top of button to the top of the neighbour one


    /// <summary>
    /// Icon and text go in at the same index, which CreateMenuItems relies on when it pairs them.
    /// </summary>
    protected void AddMenuItem (string iconFilename, string text) {
        iconList.Add(iconFilename);
        textList.Add(text);
    }

    protected abstract void AddMenuItems ();


    // called to open the menu
    public virtual void Show (SystemRegistry reg, GUICallbackDelegate callbackFunction) {
        mReg = reg;
        if (!flagInitialized) {
            CreateMenuItems();
            flagInitialized = true;
        }

        gameObject.SetActive(true);
        MouseController.Reset();

        callInputHandler = callbackFunction;
    }


    // Reuse menu item buttons after they were destroyed
    // called to avoid hundreds of static created buttons for every menu
    protected void CreateMenuItems () {
        AddMenuItems();

        // The entry count comes from the text list; the icon list is assumed to be the same
        // length.
        int anz = textList.Count;
        button = new Button[anz];
        icon = new ScreenSprite[anz];
        text = new FontBasic[anz];

        for (int i = 0;i < anz;i++) {
            button[i] = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), IMG_MENU_BUTTON, 1f);
            icon[i] = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), (string) iconList[i]);
            text[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera, 1f);
            button[i].name = "Button " + i;
            icon[i].name = "Icon " + i;
            text[i].name = "Text " + i;

            icon[i].Init(mReg, mReg.game.orthoCamera);
            text[i].Init(mReg, mReg.game.orthoCamera);

            text[i].SetText((string) textList[i]);

            button[i].transform.parent = this.gameObject.transform;
            icon[i].transform.parent = this.gameObject.transform;
            text[i].transform.parent = this.gameObject.transform;

            float posX = button[i].GetCenterX();
            // For example, with startPosY 0.2 and buttonDistanceY 0.15, button 2 sits at 0.2 + 0.3
            // = 0.5.
            float posY = startPosY + buttonDistanceY * i;

            button[i].SetPosition(posX, posY, 0f);
            // The icon goes 0.02 right of the button's x and the label 0.14 right. Both are
            // centered vertically by offsetting half the height difference.
            icon[i].SetPosition(posX + 0.02f, posY + (button[i].GetHeightInScreenSpace() - icon[i].GetHeightInScreenSpace()) / 2f, -0.5f);
            text[i].SetPosition(posX + 0.14f, posY + (button[i].GetHeightInScreenSpace() - text[i].GetHeightInScreenSpace()) / 2f, -0.5f);
        }
    }


    // delete everything to inject other options in same menu
    public void ResetMenuItems () {
        // The next Show calls AddMenuItems again and rebuilds everything, so a subclass can change
        // its entries in between. Until then the arrays still refer to the destroyed objects.
        flagInitialized = false;
        int anz = textList.Count;
        for (int i = 0;i < anz;i++) {
            button[i].Destroy();
            icon[i].Destroy();
            text[i].Destroy();
        }
        iconList.Clear();
        textList.Clear();
    }


    private void Update () {
        if (MouseController.IsButtonReleased()) {

            // if one of the buttons is hit, call game back with result and stop further processing
            for (int u = 0;u < button.Length;u++) {
                if (button[u].gameObject.activeInHierarchy && button[u].HitTest(Input.mousePosition)) {
                    ReturnResult(u);
                    return;
                }
            }

            // A right button press counts as cancel and reports -1.
            if (mReg.game.IsRightButtonPressed(Input.mousePosition)) {
                ReturnResult(-1);
            }
        }
    }

    private void ReturnResult (int result) {
        // The menu is hidden before the callback, so the callback may Show it again.
        gameObject.SetActive(false);
        callInputHandler(result);
    }

    public bool IsActive () {
        return gameObject.activeInHierarchy;
    }
}
