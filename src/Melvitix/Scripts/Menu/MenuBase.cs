/*
 * Base behaviour for menus. Subclasses override the Init, BeforeActivate, AfterActivate and
 * ApplicationGotFocus hooks, while Activate and Deactivate toggle the menu object and switch
 * UIManager's touch culling between the menu and gameplay layers. Initialization runs once, either
 * from Start or from the first Activate, whichever comes first. Close deactivates the menu before
 * raising OnClosed, so listeners see it already hidden. A close button, when assigned, is wired to
 * Close in Start.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour
{
    public GameObject myGameObject;

    public Transform myTransform;

    /// <summary>
    /// Set by Initialize so Init runs at most once, even when Activate is called before Start.
    /// </summary>
    private bool inited = false;

    public event closed OnClosed;

    public delegate void closed(MenuBase menu);

    public bool IsActive
    {
        get
        {
            return myGameObject.activeInHierarchy;
        }
    }

    public ColorButton closeButton;
    
    // not a full screen layout, but not only a POP-UP
    public bool usesGameplayLayer = false;

    private void Start()
    {
        Initialize();

        Debug.Log("name=" + name + ", close button");
        if (closeButton != null)
        {
            Debug.Log("name=" + name + ", close button");
            closeButton.OnPressed += closeButton_OnPressed;
        }
    }

    void closeButton_OnPressed(ColorButton button)
    {
        Close();
    }

    public virtual void Close()
    {
        Deactivate();

        // Raised after Deactivate, so handlers run with touch routing already returned to the
        // gameplay layer.
        if (OnClosed != null)
            OnClosed(this);
    }

    private void Initialize()
    {
        if (inited)
            return;
        inited = true;

        Init();
    }

    protected virtual void Init()
    {

    }

    protected virtual void BeforeActivate()
    {
	}

    protected virtual void AfterActivate()
    {

    }

    public void Deactivate()
    {
        // Deactivation always sends touches back to the gameplay layer, whatever usesGameplayLayer
        // is, and leaves the second-camera agent only on the "secondcam" layer.
        myGameObject.SetActive(false);

        UIManager.Instance.touchAgent.Culling = UIManager.Instance.gameplayLayer;

        // TouchAgent
        UIManager.Instance.secondCameraTouchAgent.TurnOffExcept(LayerMask.NameToLayer("secondcam"));
    }

    public void Activate()
    {
        if (!inited)
            Initialize();

        // BeforeActivate runs while the object is still inactive; AfterActivate runs after
        // SetActive(true), so it can rely on children being active.
        BeforeActivate();

        myGameObject.SetActive(true);

        AfterActivate();

        // Menus flagged usesGameplayLayer keep touches on the gameplay layer; all others capture
        // them on the menu layer.
        if (usesGameplayLayer)
        {
            UIManager.Instance.touchAgent.Culling = UIManager.Instance.gameplayLayer;
        }
        else
        {
            UIManager.Instance.touchAgent.Culling = UIManager.Instance.menuLayer;
        }

        // TouchAgent
        UIManager.Instance.secondCameraTouchAgent.TurnOffExcept(LayerMask.NameToLayer("menu"));
    }

    /// <summary>
    /// Unity calls this with paused false when the application resumes; subclasses get
    /// ApplicationGotFocus only on that path.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            ApplicationGotFocus();
        }
    }

    protected virtual void ApplicationGotFocus()
    {

    }
}
