using UnityEngine;

/// <summary>
/// Base of each screen's controller: UIController&lt;T&gt; starts it under the game's state
/// machine, which then holds it as its UIControllerHelperObject.
/// </summary>
public abstract class UIControllerHelper<T> : FSMBase where T : UIControllerHelper<T>
{
    protected GameControllerHelper m_hParent;

    public void Startup(GameControllerHelper pParent)
    {
        m_hParent = pParent;
        m_hParent.UIControllerHelperObject = this;
    }

    /// <summary>
    /// Each screen's own set-up, run once its controller has started.
    /// </summary>
    public abstract void Init();

    protected void ChangeState(GameControllerHelper.GameState state)
    {
        GameController.ChangeState(state);
    }
}
