using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public int m_step;
    public int m_round;

    //the menu's choice: a new game, or go on with the saved one
    public bool m_startWithNewGame = true;

    bool m_locked;

    void Awake()
    {
        instance = this;
    }

    public bool isLocked()
    {
        return m_locked;
    }

    public void movingLock()
    {
        m_locked = true;
    }

    public void movingUnlock()
    {
        m_locked = false;
    }

    public bool isGameStartWithNewGame()
    {
        return m_startWithNewGame;
    }
}
