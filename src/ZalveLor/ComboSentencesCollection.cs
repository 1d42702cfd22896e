/*
 * Asset of combo sentences, from which one is picked at random and returned in upper case.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Combo System/Combo Sentences Collection", fileName = "ComboSentencesCollection")]
    public class ComboSentencesCollection : ScriptableObject
    {
        public string[] sentences;

        public string GetRandomSentence()
        {
            if (sentences.Length == 0)
            {
                Debug.LogError("No sentences in combo sentences collection");
                return "ERROR!";
            }

            // Random.Range with int arguments excludes the maximum, so with three sentences the
            // index is 0, 1 or 2.
            return sentences[Random.Range(0, sentences.Length)].ToUpper();
        }
    }
}
