/*
 * A scrolling row of ColorButtons for choosing parts, models or colours. The buttons are either
 * the panel's own (SetButtons) or made from the prefab (CreateButtons); AddIcon or AddColors then
 * fill them from the front after ClearIcons. Activate lays out the filled buttons left to right
 * and re-clamps the scroll. Presses come back through OnSelected and OnBack with the button, whose
 * tag says what was chosen (-1 for the none button). SetSelected and Deactivate move or hide
 * UIManager's selection sign, which the panels share.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{
    public GameObject myGameObject;
    public Transform contentTransform;
    // copied by CreateButtons; a ColorButton whose mesh is anchored on its left
    public GameObject buttonPrefab;
    // the parts panel's own buttons in FacePart order (SetButtons); filled by CreateButtons otherwise
    public ColorButton[] buttons;
    public ColorButton noneButton;
    public ColorButton backButton;
    public ColorButton palleteButton;
    public float spacing = 10f;
    public float viewWidth;

    public event ColorButton.buttonPressed OnSelected;
    public event ColorButton.buttonPressed OnBack;

    /// <summary>
    /// Init runs from Start, SetButtons or CreateButtons, whichever comes first; the flag keeps its
    /// handlers from being added twice.
    /// </summary>
    private bool inited = false;
    /// <summary>
    /// How many buttons, counted from the front of the array, are filled; only these are laid out
    /// and searched.
    /// </summary>
    private int usedButtons;
    private float contentWidth;
    private float contentStartX;

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        if (inited)
            return;
        inited = true;

        // The content's x at this moment counts as scroll 0, so the content must be in its start
        // place when Init first runs.
        contentStartX = contentTransform.localPosition.x;
        if (noneButton != null)
        {
            noneButton.tag = -1;
            noneButton.OnPressed += button_OnPressed;
        }
        if (backButton != null)
            backButton.OnPressed += backButton_OnPressed;
        if (palleteButton != null)
            palleteButton.OnPressed += palleteButton_OnPressed;
    }

    public void SetButtons()
    {
        Init();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].tag = i;
            buttons[i].OnPressed += button_OnPressed;
        }
        usedButtons = buttons.Length;
    }

    /// <summary>
    /// The buttons start hidden, with usedButtons at 0. Their places here hold only until Activate
    /// lays out the ones in use: 0, 90 and 180 for a collider 80 wide and spacing 10.
    /// </summary>
    public void CreateButtons(int count)
    {
        Init();
        buttons = new ColorButton[count];
        for (int i = 0; i < count; i++)
        {
            buttons[i] = ((GameObject)Instantiate(buttonPrefab)).GetComponent<ColorButton>();
            buttons[i].myTransform.parent = contentTransform;
            buttons[i].myTransform.localPosition = new Vector3(i * (buttons[i].myCollider.size.x + spacing), 0, 0);
            buttons[i].myTransform.localScale = Vector3.one;
            buttons[i].name = name + " Button " + (i + 1);
            buttons[i].OnPressed += button_OnPressed;
            buttons[i].Deactivate();
        }
        usedButtons = 0;
    }

    public void ClearIcons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Deactivate();
        }
        usedButtons = 0;
    }

    /// <summary>
    /// Takes the next unfilled button, so between ClearIcons calls the icons added must not
    /// outnumber the buttons. The tag becomes the given index, not the slot.
    /// </summary>
    public void AddIcon(QuadMesh mesh, int price, Color color, int index)
    {
        ColorButton button = buttons[usedButtons++];
        button.SetIcon(mesh);
        button.SetButtonColor(color);
        button.tag = index;
        button.Lock(price);
        button.Activate();
    }

    /// <summary>
    /// Replaces the row with one button per colour of source, tagged by colour index and locked at
    /// the price ItemsInfo gives for that colour.
    /// </summary>
    public void AddColors(SourceItem source, DestinationItem dest, int partIndex, int modelIndex)
    {
        ClearIcons();
        for (int i = 0; i < source.colors.Length; i++)
        {
            ColorButton button = buttons[usedButtons++];
            button.SetColor(source.colors[i].displayColor);
            button.tag = i;
            button.Lock(ItemsInfo.Instance.GetColorPriceIfLocked(partIndex, modelIndex, i));
            button.Activate();
        }
    }

    public void Activate(bool canRemove)
    {
        myGameObject.SetActive(true);
        if (noneButton != null)
        {
            if (canRemove)
                noneButton.Activate();
            else
                noneButton.Deactivate();
        }

        // a row: "none" first, then the buttons in use
        float x = 0;
        if (noneButton != null && canRemove)
            x = Place(noneButton, x);
        for (int i = 0; i < usedButtons; i++)
        {
            x = Place(buttons[i], x);
        }
        // Drops the gap Place adds after the last button. Buttons placed at 0 and 90, ending at 80
        // and 170, leave x at 180, so the width is 170. With nothing placed the width is -spacing,
        // which ScrollTo treats as no scrolling.
        contentWidth = x - spacing;
        // Re-clamps the current scroll so a shorter row is not left scrolled past its end.
        ScrollTo(Scroll);
    }

    private float Place(ColorButton button, float x)
    {
        button.myTransform.localPosition = new Vector3(x, button.myTransform.localPosition.y, button.myTransform.localPosition.z);
        return button.RightEndX + spacing;
    }

    public void Deactivate()
    {
        // The selection sign is shared, so it is hidden only when it sits in this panel's content.
        if (UIManager.Instance.selection.myTransform.parent == contentTransform)
            UIManager.Instance.selection.Deactivate();
        myGameObject.SetActive(false);
    }

    private ColorButton FindButton(int tag)
    {
        // The none button counts only while shown. Other tags are matched among the filled
        // buttons, and null means no button has the tag.
        if (tag == -1 && noneButton != null && noneButton.myGameObject.activeSelf)
            return noneButton;
        for (int i = 0; i < usedButtons; i++)
        {
            if (buttons[i].tag == tag)
                return buttons[i];
        }
        return null;
    }

    public void SetSelected(int tag)
    {
        SelectionSign selection = UIManager.Instance.selection;
        ColorButton button = FindButton(tag);
        if (button == null)
        {
            selection.Deactivate();
            return;
        }
        if (selection.myTransform.parent != contentTransform)
            selection.Deactivate();

        Vector2 size = button.myMesh.MeshScale;
        Vector2 center = LockSign.CenterOf(size, button.myMesh.Anchor);
        // center.x - size.x / 2 is the button's left edge. A MiddleLeft mesh 80 wide has centre x
        // 40, so the sign starts at the button's origin, 80 wide, at centre height.
        selection.Activate(contentTransform, button.myTransform.localPosition + new Vector3(center.x - size.x / 2, center.y, 0), size.x);
    }

    public void SetContentPlace(int tag)
    {
        ColorButton button = FindButton(tag);
        if (button == null)
            return;

        // Scrolls the least needed to show the whole button. With scroll 0, viewWidth 300 and a
        // button from 360 to 440, scroll becomes 140.
        float scroll = Scroll;
        if (button.myTransform.localPosition.x < scroll)
            scroll = button.myTransform.localPosition.x;
        else if (button.RightEndX > scroll + viewWidth)
            scroll = button.RightEndX - viewWidth;
        ScrollTo(scroll);
    }

    // how far the content is scrolled, in its own units
    private float Scroll
    {
        // Measured in content units, undoing the scale: start x 0, content at -200 and scale 2
        // give 100.
        get { return (contentStartX - contentTransform.localPosition.x) / contentTransform.localScale.x; }
    }

    private void ScrollTo(float scroll)
    {
        // Kept between 0 and how far the row is wider than the view, so a row narrower than the
        // view never scrolls.
        scroll = Mathf.Clamp(scroll, 0, Mathf.Max(0, contentWidth - viewWidth));
        contentTransform.localPosition = new Vector3(contentStartX - scroll * contentTransform.localScale.x,
                                                     contentTransform.localPosition.y, contentTransform.localPosition.z);
    }

    public void OpenColorPallete()
    {
        UIManager.Instance.colorPallete.Open();
        palleteButton.Activate();
    }

    public void CloseCollorPallete()
    {
        UIManager.Instance.colorPallete.Close();
        palleteButton.Deactivate();
    }

    private void button_OnPressed(ColorButton button)
    {
        if (OnSelected != null)
            OnSelected(button);
    }

    private void backButton_OnPressed(ColorButton button)
    {
        if (OnBack != null)
            OnBack(button);
    }

    private void palleteButton_OnPressed(ColorButton button)
    {
        // The palette button opens the colours menu through UIManager instead of raising
        // OnSelected.
        UIManager.Instance.ShowColorsMenu();
    }

    // indices of prices from the cheapest; equal prices keep their order
    public static int[] SortArray(int[] prices, bool useFentelioAlg)
    {
        int[] indices = new int[prices.Length];
        if (useFentelioAlg)
        {
            // each place takes the first of the cheapest left
            bool[] taken = new bool[prices.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                int cheapest = -1;
                for (int j = 0; j < prices.Length; j++)
                {
                    // The strict < keeps the first of equal prices; prices [5, 2, 5, 1] give [3,
                    // 1, 0, 2] either way.
                    if (!taken[j] && (cheapest == -1 || prices[j] < prices[cheapest]))
                        cheapest = j;
                }
                taken[cheapest] = true;
                indices[i] = cheapest;
            }
        }
        else
        {
            // insertion sort of the indices
            for (int i = 0; i < indices.Length; i++)
            {
                int j = i;
                // The strict > stops before an equal price, so the later index stays behind it;
                // only entries up to i have been written.
                while (j > 0 && prices[indices[j - 1]] > prices[i])
                {
                    indices[j] = indices[j - 1];
                    j--;
                }
                indices[j] = i;
            }
        }
        return indices;
    }
}
