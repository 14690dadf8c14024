/*
 * Shows the stored score on lblScore; addScore adds to the stored score, refreshes the label, then
 * asks the matrix controller to check the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontsManager : MonoBehaviour
{
    public Text lblScore;
    public CubeMatrixController m_cubeMatrixController;

    public void update_lblScore()
    {
        lblScore.text = DataManager.instance.getNowScore().ToString();
    }

    public void addScore(int value, GameObject cube)
    {
        DataManager.instance.setNowScore(DataManager.instance.getNowScore() + value);
        update_lblScore();
        m_cubeMatrixController.levelCheckTime();
    }
}
