/*
 * Finds a child Text at Start and lets callers replace its contents through SetTutorialText.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUiController : MonoBehaviour
{
    public string currentTutorialText;

    private Text _text;
    
    void Start()
    {
        _text = GetComponentInChildren<Text>();
        if (_text == null)
        {
            Debug.Log("TutorialUiController - Text is null, check the children for the component.");
        }
    }
    
    /// <summary>
    /// Callers need Start to have run first, since _text is only assigned there.
    /// </summary>
    public void SetTutorialText(string newText){
        _text.text = newText;
    }
}
