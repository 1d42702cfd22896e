/*
 * Asset for one conversation: a one-way or both-ways type, a start index, default pages and page
 * sets per language. Each page holds optional background and character sprites, a speaker name,
 * body text and a typing delay.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Dialogues/Conversation", fileName = "NewDialogueConversation")]
    public class DialogueConversation : ScriptableObject
    {
        public int startPageIndex;

        public enum DialogueType
        {
            OneWay,
            BothWays
        }

        public DialogueType type;
        
        [Serializable]
        public class ConversationPage
        {
            public Sprite backgroundImage;
            public Sprite characterImage;
            public string characterName;
            [TextArea(4, 10)] public string content;
            public float typingDelay;
        }
        
        [Serializable]
        public class LocalizedConversationPage
        {
            /// <summary>
            /// When the language is not English, DialogueScreenCtrl picks the set matching the
            /// current language with SingleOrDefault. Two sets for the same language therefore make
            /// that lookup throw.
            /// </summary>
            public Language targetLanguage;
            public ConversationPage[] pages;
        }

        public ConversationPage[] pages;
        public LocalizedConversationPage[] localizedPages;
    }
}
