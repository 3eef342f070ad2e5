/*
 * One slot in the free-coins menu for a FreeCoinType. Examine reads availability from ItemsInfo
 * and picks the icon frame, texts and overlay visibility. Animate switches to the used frame and
 * grows the overlay mesh from zero to its default scale. Start records the default scales and,
 * when doesScaleAnimation is set, prepares a ping-pong pulse of the icon to 1.2 times its size.
 * Init must be called to route button presses to OnClick, which the owning menu handles.
 */
using UnityEngine;

public class FreeCoinSlot : MonoBehaviour
{
    public FreeCoinType type;

    public UVASet frames;
    public ColorButton button;
    public MeshScaleTo scaleTo;
    public MeshScaleTo iconScaleTo;

    /// <summary>
    /// Used as indices 0 to 7: even entries get the localized title and odd entries the coin
    /// amount, so at least eight are needed.
    /// </summary>
    public TextMesh[] lines;

    public bool doesScaleAnimation = false;

    Vector2 defaultScale;

    Vector2 iconDefaultScale;

    bool isActive;

    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    void Start()
    {
        scaleTo.Duration = 1;
        scaleTo.EaseMode = GalvelioEaseMode.CubicInOut;
        scaleTo.MaxPlayCount = 1;
        scaleTo.PingPongLoop = false;

        if (doesScaleAnimation)
        {
            iconDefaultScale = iconScaleTo.TargetMesh.MeshScale;
            iconScaleTo.Duration = 0.5f;
            iconScaleTo.EaseMode = GalvelioEaseMode.CubicInOut;
            // Set up with PingPongLoop; Examine stops the pulse and resets the icon, then restarts
            // the pulse only for available slots.
            iconScaleTo.MaxPlayCount = 0;
            iconScaleTo.PingPongLoop = true;
            iconScaleTo.TargetScale = iconDefaultScale * 1.2f;
        }

        defaultScale = scaleTo.TargetMesh.MeshScale;
    }

    public void Init()
    {
        button.OnPressed += button_OnPressed;
    }

    void SetTexts()
    {
        // The same title goes into four entries; a type not listed in the switch keeps its
        // previous amount text.
        lines[0].text = lines[4].text= lines[2].text = lines[6].text = Localization.Instance.GetFreeCoins(type);

        switch (type)
        {
            case FreeCoinType.Facebook:
                lines[7].text = lines[5].text = lines[3].text = lines[1].text = CoinsSettings.Instance.facebookCoins.ToString();
                break;
            case FreeCoinType.SharePicture:
                lines[7].text = lines[5].text = lines[3].text = lines[1].text = CoinsSettings.Instance.facebookShareCoins.ToString();
                break;
            case FreeCoinType.Twitter:
                lines[7].text = lines[5].text = lines[3].text = lines[1].text = CoinsSettings.Instance.rateCoins.ToString();
                break;
            case FreeCoinType.VideoAds:
                lines[7].text = lines[5].text = lines[3].text = lines[1].text = CoinsSettings.Instance.videoCoins.ToString();
                break;
            case FreeCoinType.RateOnStore:
                lines[7].text = lines[5].text = lines[3].text = lines[1].text = CoinsSettings.Instance.rateCoins.ToString();
                break;
        }

    }

    void button_OnPressed(ColorButton button)
    {
        if (OnClick != null)
            OnClick(this);
    }

    public event freecoinslotClicked OnClick;

    public delegate void freecoinslotClicked(FreeCoinSlot slot);

    public void Animate()
    {
        Debug.Log(this.name + ", type=" + type + " animate");
        // Offset 6 is the same one Examine uses for an unavailable slot; e.g. RateOnStore moves
        // from frame 3 to frame 9.
        frames.CurrentFrame = GetFrameIndex(type) + 6;
        SetTexts();
        // The overlay starts at zero scale and grows to defaultScale over the one-second tween.
        scaleTo.TargetMesh.MeshScale = Vector2.zero;
        scaleTo.TargetScale = defaultScale;
        scaleTo.TargetMesh.Visible = true;
        scaleTo.PlayFromBegining();
    }

    public void Examine()
    {
        isActive = ItemsInfo.Instance.FreeCoinIsAvailable(type);

        // The pulse is reset on every examine, so a slot that has become unavailable stops at its
        // default size.
        if (doesScaleAnimation)
        {
            iconScaleTo.Stop();
            iconScaleTo.TargetMesh.MeshScale = iconDefaultScale;
        }

        if (isActive)
        {
            frames.CurrentFrame = GetFrameIndex(type);
            SetTexts();
            // Available slots hide the overlay mesh; unavailable ones show it, except VideoAds,
            // which keeps it hidden.
            scaleTo.TargetMesh.Visible = false;

            if (doesScaleAnimation)
                iconScaleTo.PlayFromBegining();
        }
        else
        {
            frames.CurrentFrame = GetFrameIndex(type) + 6;
            SetTexts();

            scaleTo.TargetMesh.Visible = !(type == FreeCoinType.VideoAds);
        }

        // Runs on every examine, whatever the availability, so presses on the SharePicture slot
        // stop reaching OnClick.
        if(type == FreeCoinType.SharePicture)
            button.myCollider.enabled = false;
    }

    int GetFrameIndex(FreeCoinType type)
    {
        switch (type)
        {
            case FreeCoinType.SharePicture:
                return 4;
            case FreeCoinType.Facebook:
                return 0;
            case FreeCoinType.Twitter:
                return 1;
            case FreeCoinType.VideoAds:
                return 2;
            case FreeCoinType.RateOnStore:
                return 3;
            default:
                // Unlisted types give -1, which becomes 5 after the offset of 6.
                return -1;
        }
    }
}
