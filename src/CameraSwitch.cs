/*
 * NextCamera activates the next object in the array, deactivates the rest and shows the active
 * one's name in the UI text. LevelReset reloads the active scene by name when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    public Text text;

    // default to the first one
    private int m_CurrentActiveObject = 0;

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    public void NextCamera()
    {
        // Set the next one active and the rest inactive
        var next = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;
        // Indices wrap, so with three objects the active one goes 0, 1, 2, 0. Any object other
        // than next is switched off.
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == next);
        }

        // Remember the active one
        m_CurrentActiveObject = next;
        text.text = objects[m_CurrentActiveObject].name;
    }
}

public class LevelReset : MonoBehaviour, IPointerClickHandler
{

    public void OnPointerClick(PointerEventData data)
    {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }
}
