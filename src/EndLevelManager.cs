using UnityEngine;
using UnityEngine.UI;

public class EndLevelManager : MonoBehaviour
{
    public string[] randomSentences;
    public Text targetText;
    
    private string defaultSentence = "RANDOM SENTENCE";

    // Start is called before the first frame update
    void Start()
    {
        targetText.text = GetRandomSentence();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private string GetRandomSentence()
    {
        // A null or empty list falls back to the placeholder sentence.
        if (randomSentences == null || randomSentences.Length == 0)
            return defaultSentence;

        // The int overload of Random.Range excludes the max, so every index is valid.
        var r = Random.Range(0, randomSentences.Length);
        return randomSentences[r];
    }
}
