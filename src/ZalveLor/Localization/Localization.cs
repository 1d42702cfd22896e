/*
 * Pairs a Language with content for that language, namely game objects, a string, a sprite or an
 * image. LocalizedGameObjects can switch its whole set of objects on or off together.
 */
using System;
using UnityEngine;

namespace ZalveLor.Localization
{
    [Serializable]
    public class LocalizedGameObjects
    {
        public Language language;
        public GameObject[] gameObjects;

        public void SetGameObjectsActive(bool active)
        {
            foreach (var obj in gameObjects)
            {
                // Null slots, such as unassigned array entries, are skipped rather than throwing.
                if (obj == null) continue;
                obj.SetActive(active);
            }
        }
    }

    public class LocalizedImage
    {
        public Language language;

        public UnityEngine.Experimental.UIElements.Image image;
    }

    [Serializable]
    public class LocalizedString
    {
        public Language language;
        [TextArea(4, 10)]
        public string value;
    }

    [Serializable]
    public class LocalizedSprite
    {
        public Language language;
        public Sprite sprite;
    }
}
