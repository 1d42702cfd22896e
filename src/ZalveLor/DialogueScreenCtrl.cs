/*
 * Shows a DialogueConversation page by page and handles its input. Construct shows the screen and
 * loads the first page, after which Update runs one of two modes each frame until Deconstruct
 * hides it. In one-way mode, a confirm press either completes the page being typed or advances,
 * and ends the dialogue through DialogueManager after the last page. In two-way mode, horizontal
 * input flips pages, and holding the dismiss action fills a progress ring that ends the dialogue.
 * Page text is revealed step by step by a coroutine.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RichTextSubstringHelper;
using ZalveLor.Localization;

namespace ZalveLor
{
    public class DialogueScreenCtrl : BaseBehaviour
    {
        public DialogueConversation conversation;

        public TextMeshProUGUI characterName;
        public TextMeshProUGUI pageText;
        public Image backgroundImage;
        public Image characterImage;
        public Image rightArrowImage;
        public Image leftArrowImage;
        public GameObject dismissButton;
        public Image circularProgressImage;
        public TextMeshProUGUI currentPageText;
        public GameObject nextPageText;
        /// <summary>
        /// The fill grows by increaseRate once per frame, not per second, while dismiss is held.
        /// With a rate of 0.02 and an amount of 1, dismissal takes 50 frames. fillAmount receives
        /// the raw value, so the ring reads full at 1 whatever amountToDismiss is.
        /// </summary>
        public float amountToDismiss;
        public float increaseRate;

        public InputManager.InputAction dismissAction;
        public InputManager.InputAction oneWayConfirmAction;

        private bool _initialized;

        private RectTransform _rt;

        private float _currentAmount;
        private bool _increasing;
        /// <summary>
        /// Index into the active language's pages; UpdateCurrentPage clamps it and writes it back,
        /// so it stays in range between updates.
        /// </summary>
        private int _currentPageCounter;

        private bool _isTyping;
        private string _currentPageContent;

        /// <summary>
        /// Non-null while a typing coroutine runs; GoToNextPage uses this to choose between
        /// finishing the page and moving on.
        /// </summary>
        private Coroutine _typer;
        private float _currentTypingDelay;

        private bool _currentPageCompleted;

        private LocalizationManager _lm;

        private const char StartTagChar = '<';
        private const char EndTagChar = '>';
        private int _charIncrease = 1;

        public event EventHandler DialogueFinished;

        private void Awake()
        {
            _lm = FindObjectOfType<LocalizationManager>();
            _rt = GetComponent<RectTransform>();
            circularProgressImage.fillAmount = 0;
        }

        private void Update()
        {
            // Nothing runs until Construct sets _initialized, and Deconstruct clears it again.
            if(!_initialized)
                return;

            if (conversation.type == DialogueConversation.DialogueType.OneWay)
                UpdateOneWayDialogue();
            else
                UpdateTwoWaysDialogue();
        }

        public void Construct(DialogueConversation conv)
        {
            // The object must be active before coroutines can start on it, and DialogueManager
            // hides it in OnEnable.
            gameObject.SetActive(true);
            conversation = conv;
            _initialized = true;

            if (conversation.type == DialogueConversation.DialogueType.OneWay)
            {
                rightArrowImage.enabled = false;
                leftArrowImage.enabled = false;
                circularProgressImage.gameObject.SetActive(false);
                dismissButton.SetActive(false);
            }
            else
            {
                rightArrowImage.enabled = true;
                leftArrowImage.enabled = true;
                circularProgressImage.gameObject.SetActive(true);
                dismissButton.SetActive(true);
            }
            // Every conversation opens on the first page.
            _currentPageCounter = 0;

            // Sent to this object and all its children; objects without an OnConstruct method are
            // skipped without error.
            gameObject.BroadcastMessage("OnConstruct", SendMessageOptions.DontRequireReceiver);

            UpdateCurrentPage();
        }

        private void UpdateOneWayDialogue()
        {
            if (InputManager.GetInputDown(InputManager.InputSource.Player1, oneWayConfirmAction))
                GoToNextPage();
        }

        private void UpdateTwoWaysDialogue()
        {
            UpdateDialogueDismiss();

            if (InputManager.GetInputUp(InputManager.InputSource.Player1, InputManager.InputAction.MoveHorizontal))
            {
                // Releasing right advances the counter, which may step past the last page;
                // UpdateCurrentPage clamps it back. With 3 pages, index 2 becomes 3 and is clamped
                // to 2.
                _currentPageCounter++;
                rightArrowImage.enabled = _currentPageCounter < conversation.pages.Length - 1;
                UpdateCurrentPage();
            }
            else if (InputManager.GetNegativeInputUp(InputManager.InputSource.Player1, InputManager.InputAction.MoveHorizontal))
            {
                // Releasing left from page 0 gives -1, which the clamp turns back into 0.
                _currentPageCounter--;
                leftArrowImage.enabled = _currentPageCounter > 0;
                UpdateCurrentPage();
            }
        }

        private void UpdateDialogueDismiss()
        {
            // Releasing the dismiss action resets the amount to zero, so a partial hold never
            // carries over to the next press.
            if (InputManager.GetInputDown(InputManager.InputSource.Player1, dismissAction))
                _increasing = true;
            else if (InputManager.GetInputUp(InputManager.InputSource.Player1, dismissAction))
            {
                _increasing = false;
                _currentAmount = 0;
            }

            if (_increasing)
            {
                _currentAmount += increaseRate;
                circularProgressImage.fillAmount = _currentAmount;
                // StopDialogue calls Deconstruct, which deactivates this object, so the counters
                // are reset first.
                if (_currentAmount >= amountToDismiss)
                {
                    _increasing = false;
                    _currentAmount = 0;
                    DialogueManager.Instance.StopDialogue();
                }
            }
            else
                circularProgressImage.fillAmount = 0;
        }

        private void GoToNextPage()
        {
            // While text is still typing, confirm shows the whole current page at once instead of
            // advancing.
            if (_typer != null)
            {
                StopCoroutine(_typer);
                _typer = null;

                // For languages other than English, the matching localized set is used; if there
                // is none, an error is logged and the default pages are used instead.
                var pages = _lm.CurrentLanguage == Language.English ? conversation.pages : (from p in conversation.localizedPages where p.targetLanguage == _lm.CurrentLanguage select p).SingleOrDefault()?.pages;
                if (pages == null)
                {
                    Debug.LogError(LogTag + "Failed to load page for language " + _lm.CurrentLanguage);
                    pages = conversation.pages;
                }
                
                var nextPage = Mathf.Clamp(_currentPageCounter, 0, pages.Length - 1);

                var convPage = _lm.CurrentLanguage == Language.English ? conversation.pages[nextPage] : (from p in conversation.localizedPages where p.targetLanguage == _lm.CurrentLanguage select p).SingleOrDefault()?.pages[nextPage];
                if (convPage == null)
                {
                    Debug.LogError(LogTag + "Failed to load page for language " + _lm.CurrentLanguage);
                    convPage = conversation.pages[nextPage];
                }

                pageText.text = convPage.content;
            }
            else
            {
                var pages = _lm.CurrentLanguage == Language.English ? conversation.pages : (from p in conversation.localizedPages where p.targetLanguage == _lm.CurrentLanguage select p).SingleOrDefault()?.pages;
                if (pages == null)
                {
                    Debug.LogError(LogTag + "Failed to load page for language " + _lm.CurrentLanguage);
                    pages = conversation.pages;
                }

                // On the last page, confirm ends the dialogue. With 4 pages, index 3 ends it and
                // index 2 moves to 3.
                if (_currentPageCounter >= pages.Length - 1)
                {
                    DialogueManager.Instance.StopDialogue();
                }
                else
                {
                    _currentPageCounter++;
                    UpdateCurrentPage();
                }
            }
        }
        
        /// <summary>
        /// Returns the character at the start index. If that character opens a tag, it returns the
        /// whole tag through the closing '&gt;'. For "&lt;b&gt;hi" at index 0 it returns
        /// '&lt;','b','&gt;'. A tag with no closing '&gt;' walks past the end of the array and
        /// throws.
        /// </summary>
        private char[] GetNextChars(char[] sentence, int startPointIndex)
        {
            var track = new System.Collections.Generic.List<char>();

            var currChar = sentence[startPointIndex];
            track.Add(currChar);

            if (currChar == StartTagChar)
            {
                var endTagIndex = startPointIndex + 1;
                var charToCheck = sentence[endTagIndex];
                while (charToCheck != EndTagChar)
                {
                    charToCheck = sentence[endTagIndex];
                    track.Add(charToCheck);
                    endTagIndex += 1;
                }
            }
            
            return track.ToArray();
        }

        /// <summary>
        /// Takes one step for each unit of StringExt.RichTextLength. Each step shows
        /// RichTextSubString of the content with one more unit, then waits the typing delay. At
        /// 0.019 s per step, a 100-unit page takes about 1.9 seconds.
        /// </summary>
        private IEnumerator StartTypingRTF(string pageContent)
        {
            _currentPageContent = string.Empty;
            var currentCharIndex = 0;
            _isTyping = true;

            while (currentCharIndex < StringExt.RichTextLength(pageContent))
            {
                _currentPageContent = pageContent.RichTextSubString(currentCharIndex + 1);
                pageText.text = _currentPageContent;

                // WaitForSeconds uses scaled time, so a time scale of zero stalls typing.
                yield return new WaitForSeconds(_currentTypingDelay);
                currentCharIndex ++;
            }

            _isTyping = false;
            _typer = null;
        }

        /// <summary>
        /// Plain-text version that appends one raw character per step, so any tags appear character
        /// by character.
        /// </summary>
        private IEnumerator StartTyping(string pageContent)
        {
            _currentPageContent = string.Empty;
            var arr = pageContent.ToCharArray();
            var currentCharIndex = 0;
            _isTyping = true;
            
            while (currentCharIndex < arr.Length)
            {
                _currentPageContent += arr[currentCharIndex];
                pageText.text = _currentPageContent;

                yield return new WaitForSeconds(_currentTypingDelay);
                currentCharIndex ++;
            }

            _isTyping = false;
            _typer = null;
        }

        private void UpdateCurrentPage()
        {
            var pages = _lm.CurrentLanguage == Language.English ? conversation.pages : (from p in conversation.localizedPages where p.targetLanguage == _lm.CurrentLanguage select p).SingleOrDefault()?.pages;
            if (pages == null)
            {
                Debug.LogError(LogTag + "Failed to load page for language " + _lm.CurrentLanguage);
                pages = conversation.pages;
            }
            
            var currentPage = Mathf.Clamp(_currentPageCounter, 0, pages.Length - 1);
            // Every page types at a fixed 0.019 s per step.
            _currentTypingDelay = 0.019f;

            var convPage = _lm.CurrentLanguage == Language.English ? conversation.pages[currentPage] : (from p in conversation.localizedPages where p.targetLanguage == _lm.CurrentLanguage select p).SingleOrDefault()?.pages[currentPage];
            if (convPage == null)
            {
                Debug.LogError(LogTag + "Failed to load page for language " + _lm.CurrentLanguage);
                convPage = conversation.pages[currentPage];
            }
            
            var content = convPage.content;
            // A typer still running from the previous page is stopped first.
            if (_typer != null)
                StopCoroutine(_typer);
            _typer = StartCoroutine(StartTypingRTF(content));

            var characterN = convPage.characterName;
            characterName.text = characterN;

            backgroundImage.sprite = convPage.backgroundImage;
            // A page without a sprite disables the Image so an empty sprite slot is not drawn as a
            // plain colored rectangle.
            if (backgroundImage.sprite == null)
                backgroundImage.enabled = false;
            else
                backgroundImage.enabled = true;

            characterImage.sprite = convPage.characterImage;
            if (characterImage.sprite == null)
                characterImage.enabled = false;
            else
                characterImage.enabled = true;

            // The label counts default pages. Index 1 of 5 shows "2/5".
            currentPageText.text = (currentPage + 1) + "/" + conversation.pages.Length;
            // Writing the clamped value back keeps the counter in range even after arrow input
            // overshoots.
            _currentPageCounter = currentPage;
        }

        public void Deconstruct()
        {
            // Deactivating the object also stops its running typing coroutine and its Update
            // calls.
            gameObject.SetActive(false);
            conversation = null;
            _initialized = false;
        }
    }
}
