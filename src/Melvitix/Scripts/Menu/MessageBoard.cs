/*
 * Slides a two-line message banner in from its rest position, holds it, then slides it back out
 * with the same MoveTo tween. Each line has plain and shadow TextMesh copies, each in a second Fa
 * set. Each public entry point fills the texts and picks the visible renderers, then calls
 * _Activate. _Activate starts the inward move and arms a countdown by enabling the component. When
 * the inward move ends, any pending coins are added to CoinsMenu; when the outward move ends,
 * every renderer is hidden. The component stays disabled between messages so Update ticks only
 * during the hold.
 */
using UnityEngine;

public class MessageBoard : MonoBehaviour
{
    public MoveTo moveTo;
    public TextMesh line1;
    public TextMesh line1Shadow;

    public TextMesh line2;
    public TextMesh line2Shadow;

    public TextMesh line1Fa;
    public TextMesh line1FaShadow;

    public TextMesh line2Fa;
    public TextMesh line2FaShadow;

    public Transform coinSpriteTransform;

    Vector3 outPosition;
    Vector3 inPosition;

    bool comingIn;
    int coins;

    private void Start()
    {
        moveTo.Duration = 0.5f;
        moveTo.EaseMode = GalvelioEaseMode.CubicInOut;
        moveTo.MaxPlayCount = 1;
        moveTo.PingPongLoop = false;
        moveTo.OnActionEvent += moveTo_OnActionEvent;

        outPosition = moveTo.TargetTransform.localPosition;
        // The shown position is 125 units below the rest position recorded at Start.
        inPosition = outPosition + new Vector3(0, -125);

        // The banner starts hidden, and the component is disabled so Update does not count down.
        line1Renderer.enabled = shadowL2Renderer.enabled = shadowL1Renderer.enabled = line2Renderer.enabled = false;

        enabled = false;
    }

    /// <summary>
    /// comingIn tells the end of the inward slide from the outward one, since both arrive as the
    /// same OnEnded event.
    /// </summary>
    void moveTo_OnActionEvent(GalvelioActionCare act, GalvelioActionEvent e)
    {
        if (e == GalvelioActionEvent.OnEnded)
        {
            if (comingIn)
            {
                // Zero coins, as set by ShowMessage and ActivateForShareFailed, skips the reward.
                if (coins != 0)
                {
                    CoinsMenu.Instance.Add(coins);
                }
            }
            else
            {
                line1Renderer.enabled = coinRenderer.enabled = shadowL2Renderer.enabled = shadowL1Renderer.enabled = line2Renderer.enabled = false;
            }
        }
    }

    public void ActivateForShare(int coins)
    {
        this.coins = coins;
        string text = "Sharing is caring!";
        line1Shadow.text = line1.text = line1FaShadow.text = line1Fa.text = text;
        text = "You are rewarded " + coins;
        line2Shadow.text = line2.text = line2FaShadow.text = line2Fa.text = text;

        line1Renderer.enabled = coinRenderer.enabled = shadowL2Renderer.enabled = shadowL1Renderer.enabled = line2Renderer.enabled = true;

        _Activate();
    }

    public void ActivateForShareFailed()
    {
        coins = 0;
        line1.text = line1Shadow.text = "Sharing Failed!";

        line1Renderer.enabled = shadowL1Renderer.enabled = true;
        line2Renderer.enabled = coinRenderer.enabled = shadowL2Renderer.enabled = false;

        _Activate();
    }

    public void Activate(int coins)
    {
        this.coins = coins;
        string text = Localization.Instance.GetComplementaryText();
        line1Shadow.text = line1.text = line1FaShadow.text = line1Fa.text = text;
        text = Localization.Instance.GetRewardedText(coins);
        line2Shadow.text = line2.text = line2FaShadow.text = line2Fa.text = text;

        line1Renderer.enabled = coinRenderer.enabled = shadowL2Renderer.enabled = shadowL1Renderer.enabled = line2Renderer.enabled = true;

        _Activate();
    }

    public void ShowMessage(string l1, string l2)
    {
        coins = 0;
        line1.text = line1Shadow.text = line1Fa.text = line1FaShadow.text = l1;
        line2.text = line2Shadow.text = line2Fa.text = line2FaShadow.text = l2;

        line1Renderer.enabled = shadowL2Renderer.enabled = shadowL1Renderer.enabled = line2Renderer.enabled = true;
        coinRenderer.enabled = false;

        _Activate();
    }

    bool setCoinPlace;

    /// <summary>
    /// Repeats the coin-icon placement from _Activate once GoOutAfter enables the component, then
    /// clears the request so later enables leave the icon alone.
    /// </summary>
    void OnEnable()
    {
        if (setCoinPlace)
        {
            float x = line2Renderer.bounds.size.x / 2;
            coinSpriteTransform.localPosition = new Vector3(x + 5, coinSpriteTransform.localPosition.y, coinSpriteTransform.localPosition.z);
            setCoinPlace = false;
        }
    }

    public Renderer line1Renderer;
    public Renderer shadowL1Renderer;

    public Renderer shadowL2Renderer;
    public Renderer line2Renderer;

    public Renderer coinRenderer;

    void _Activate()
    {
        // The coin icon goes at half the second line's rendered width plus 5; a 100-wide line
        // gives x = 55.
        if (coinRenderer.enabled)
        {
            float x = line2Renderer.bounds.size.x / 2;
            coinSpriteTransform.localPosition = new Vector3(x + 5, coinSpriteTransform.localPosition.y, coinSpriteTransform.localPosition.z);
            setCoinPlace = true;
        }

        moveTo.Destination = inPosition;
        moveTo.PlayFromBegining();

        comingIn = true;

        // The hold counts from the start of the inward slide, so with the 0.5 s move the message
        // rests fully shown for about 2.5 s.
        GoOutAfter(3);
    }

    float time;

    /// <summary>
    /// Enabling the component starts the countdown in Update, which disables the component again on
    /// expiry.
    /// </summary>
    void GoOutAfter(float time)
    {
        this.time = time;
        enabled = true;
    }

    void Update()
    {
        time -= Time.deltaTime;

        // On expiry the banner slides back out; comingIn false makes the end event hide the
        // renderers instead of paying coins.
        if (time <= 0)
        {
            comingIn = false;

            moveTo.Destination = outPosition;
            moveTo.PlayFromBegining();

            enabled = false;
        }
    }
}
