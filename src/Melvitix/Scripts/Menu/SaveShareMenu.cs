/*
 * Two-step screenshot menu. The save layout shows first; pressing save writes the screenshot
 * through UIManager and switches in place to the share layout with Facebook and Twitter buttons.
 * isShareLayoutTurn carries the share step across one reactivation, so reopening right after a
 * save shows the share layout once and then resets.
 */
using UnityEngine;

public class SaveShareMenu : MenuBase
{
    public GameObject saveLayout;
    public GameObject shareLayout;
    
    public ColorButton saveButton;
    public ColorButton cancelButton;
    
    public ColorButton facebookButton;
    public ColorButton twitterButton;

    bool isShareLayoutTurn = false;

    protected override void Init()
    {
        saveButton.OnPressed += saveButton_OnPressed;
        cancelButton.OnPressed += cancelButton_OnPressed;
        
        facebookButton.OnPressed += facebookButton_OnPressed;
        twitterButton.OnPressed += twitterButton_OnPressed;
    }

    /// <summary>
    /// Runs after the menu object is active, so the layout choice overrides whichever child was
    /// last left active.
    /// </summary>
    protected override void AfterActivate()
    {
        if (!isShareLayoutTurn)
        {
            saveLayout.SetActive(true);
            shareLayout.SetActive(false);
        }
        else
        {
            isShareLayoutTurn = false;
            saveLayout.SetActive(false);
            shareLayout.SetActive(true);
        }
    }

    void saveButton_OnPressed(ColorButton button)
    {
        isShareLayoutTurn = true;

        UIManager.Instance.SaveScreenshotToDisk();

        saveLayout.SetActive(false);
        shareLayout.SetActive(true);
    }

    void cancelButton_OnPressed(ColorButton button)
    {
        Close();
    }

    void facebookButton_OnPressed(ColorButton button)
    {
        UIManager.Instance.ShareScreenshotInFacebook();
    }

    void twitterButton_OnPressed(ColorButton button)
    {
        UIManager.Instance.ShareScreenshotInTwitter();
    }
}
