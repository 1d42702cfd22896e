/*
 * Drives UI pages that slide sideways: pages found among this object's children are parked off
 * screen by shifting their RectTransform offsets. Queued transitions bring them in one at a time,
 * and Update dequeues the next only after both slide coroutines of the previous one end. A history
 * list backs GoBack, and one background image fades to each entering page's color. With
 * menuIsSeparateScene set, page transitions are disabled and the menu and shop load as additive
 * scenes, whose callbacks toggle the in-game page, camera, mixer cutoffs, time scale and
 * pause-menu blocking. Awake must build the stack OnEnable pushes to, and Start must compute
 * offsets and collect pages before showing the initial page.
 */
using ZalveLor.CharacterSpecific;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Action = System.Action;
using UnityEngine.UI;
using Rewired;
using ZalveLor;

namespace ZenroNix.UI {

  public class UIManager : BaseBehaviour {
    public enum Side {
      Right,
      Left
    }

    // how much sideOffset to apply to side-elements, calculated in Start from screen-width
    public float sideOffset = 4000f;

    [Header("General Settings")]
    public bool autoDetectOffset;
    public Color backgroundDefaultColor;
    public Side exitSide;
    public Curves.CurveType pageCurve;
    public Curves.CurveType backgroundCurve;

    // how long the transition should lasts in seconds
    public float transitionDuration = 1f;

    // cached calculated sideOffset positions
    private Vector2 _outLeft;
    private Vector2 _outRight;

    // the view that is currently entered
    private UIPageCtrl _currentUIPageCtrl;

    /// <summary>
    /// Pending transitions, recreated in OnEnable; Update takes the head only while
    /// _runningCoroutines is zero, so two slides never overlap.
    /// </summary>
    private Queue<PageTransition> _transitionToQueue;

    private List<UIPageCtrl> _allPages;

    /// <summary>
    /// Pages entered through EnqueueTransitionTo, in first-entry order; a page already listed is
    /// not appended again, so with [A, B, C] entering B again leaves [A, B, C].
    /// </summary>
    private List<UIPageCtrl> _history = new List<UIPageCtrl>();

    /// <summary>
    /// Live PerformTransition coroutines; each dequeued transition starts two, so the queue stays
    /// blocked until both the entering and the exiting slide have finished.
    /// </summary>
    private int _runningCoroutines;

    public Image background;

    public float backgroundFadeDuration = 0.5f;

    public bool menuIsSeparateScene;

    public string menuSceneName;

    [Header("Defaults")]
    public string initialPageId;

    public string homePageId;

    [Header("Input")]
    public InputManager.InputAction showHomeAction;

    public AudioMixer mainMixer;

    public Texture2D cursorInGame;
    public Texture2D cursorInMenu;

    public Side enterSide = Side.Left;

    // true if this instance had been awoken at least once, this mostly is used to handle OnEnable and Awake order properly, and only change it there, not elsewhere
    private bool _awoken;
    /// <summary>
    /// Last transition taken off the queue; its page may still be sliding in, and the completion
    /// callback reads its callback field when that slide ends.
    /// </summary>
    private PageTransition _enteringPageCtrl;

    private WorldManager _wm;
    private PlayersManager _pm;
    Camera _mainCamera;
    Camera[] _allCameras;
    float _timePassed;
    bool _isInGameMode;
    CutscenesManager _cm;
    DialogueManager _dm;
    PlayMakerFSM _UIFSM;
    public static UIManager Instance { get; private set; }

    // USED TO FORBID THE LOADING OF THE PAUSE MENU, usually done in menus that don't make sense being called inside, like name selection menu during a dialogue
    public bool PreventPauseMenuLoading { get; set; }
    /// <summary>
    /// Awake pushes true, OnEnable pushes another true, LateEnableMenuToggle pushes false; pops
    /// happen when the menu or shop scene unloads and in LoadShop(false), each guarded by a Count
    /// check.
    /// </summary>
    public Stack<bool> PreventPauseMenuStack;

    // returns the current level the UI is at
    public int CurrentLevel {
      // Level of the page made current by SetTo or by a finished entering slide; during a slide
      // this is still the outgoing page.
      get { return _currentUIPageCtrl.level; }
    }

    public UIPageCtrl CurrentPage {
      // Page of the most recently dequeued transition, which may still be sliding in; before any
      // dequeue the default struct gives null.
      get { return _enteringPageCtrl.page; }
    }

    /// <summary>
    /// Raised synchronously by EnqueueTransitionTo for each accepted page, before it is queued
    /// rather than when it starts moving.
    /// </summary>
    public event EventHandler<PageEventArgs> EnqueuingTransition;
    public bool ConsoleVisible { get; set; }

    private void Awake() {
      ConsoleVisible = false;
      PreventPauseMenuLoading = true;
      PreventPauseMenuStack = new Stack<bool>();
      PreventPauseMenuStack.Push(true);
      _wm = FindObjectOfType<WorldManager>();
      _pm = FindObjectOfType<PlayersManager>();
      // Requires a CameraController with a child Camera to exist when Awake runs.
      _mainCamera = FindObjectOfType<CameraController>().GetComponentInChildren<Camera>();
      _allCameras = FindObjectsOfType<Camera>();
      GameObject _UIGo = GameObject.Find("UIFSM");
      if (_UIGo != null) _UIFSM = _UIGo.GetComponent<PlayMakerFSM>();
      if (!_awoken) {
        _awoken = true;
        // Instance is assigned only the first time Awake runs on this object.
        Instance = this;
      }
    }

    private void OnEnable() {

      // Both branches block the pause menu; only outside the LevelLoading_Game scene is it
      // unblocked again, three seconds later, by LateEnableMenuToggle.
      if (SceneManager.GetActiveScene().name == "LevelLoading_Game") {
        PreventPauseMenuLoading = true;
        PreventPauseMenuStack.Push(true);
      }
      else {
        PreventPauseMenuLoading = true;
        PreventPauseMenuStack.Push(true);
        StartCoroutine(LateEnableMenuToggle());
      }
      // Recreated on every enable, so transitions still queued at a disable are discarded.
      _transitionToQueue = new Queue<PageTransition>();
      // Scene callbacks are hooked only in separate-scene mode, so the menu and shop handling
      // below runs only then; OnDisable unhooks under the same flag.
      if (menuIsSeparateScene) {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
      }
      _isInGameMode = true;
    }

    private void OnDisable() {
      if (menuIsSeparateScene) {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
      }
    }

    IEnumerator LateEnableMenuToggle() {
      // WaitForSeconds uses scaled time, so a timeScale of zero postpones the unblocking.
      yield return new WaitForSeconds(3);
      PreventPauseMenuLoading = false;
      PreventPauseMenuStack.Push(false);
    }

    // if enbled/disabled, stract/unstack from the "PAUSE MENU" stack
    void OnSceneLoaded(Scene scene, LoadSceneMode m) {
      // Loading the menu or the shop scene takes the same steps: hide the initial in-game page,
      // make the new scene active, turn off the main camera and drop the three mixer lowpass
      // cutoffs from the 22000 restored on unload to 500.
      if (scene.name == menuSceneName) {
        _isInGameMode = false;

        // disable game pause-menu manually, because we want from scratch, without the game's tabber interference that let the menu stay open
        var curPage = GetPageById(initialPageId);
        curPage.gameObject.SetActive(false);
        var scene2 = SceneManager.GetSceneByName(menuSceneName);
        SceneManager.SetActiveScene(scene2);
        _mainCamera.gameObject.SetActive(false);

        mainMixer.SetFloat("MusicLowpassCutoff", 500);
        mainMixer.SetFloat("SfxLowpassCutoff", 500);
        mainMixer.SetFloat("AmbianceLowpassCutoff", 500);
      }
      else if (scene.name == Scenes.UI_Shop) {
        _isInGameMode = false;

        // disable game pause-menu manually, because we want from scratch, without the game's tabber interference that let the menu stay open
        var curPage = GetPageById(initialPageId);
        curPage.gameObject.SetActive(false);
        var scene2 = SceneManager.GetSceneByName(Scenes.UI_Shop);
        SceneManager.SetActiveScene(scene2);

        _mainCamera.gameObject.SetActive(false);

        mainMixer.SetFloat("MusicLowpassCutoff", 500);
        mainMixer.SetFloat("SfxLowpassCutoff", 500);
        mainMixer.SetFloat("AmbianceLowpassCutoff", 500);
      }
    }

    void OnSceneUnloaded(Scene scene) {
      // Reverses OnSceneLoaded for either scene and also resets time: the pause flag is cleared
      // and one stack entry popped, camera and player input return, cutoffs go back to 22000, and
      // timeScale and fixedDeltaTime return to 1 and 0.02 so the game runs at normal speed
      // afterwards.
      if ((scene.name == menuSceneName) || (scene.name == Scenes.UI_Shop)) {

        Fader.FadeToTransparent(FadeDurations.INGAME_TRANSITION, forceStartColor: true, delay: 0, showLoadingAnimation: true);

        var curPage = GetPageById(initialPageId);
        curPage.gameObject.SetActive(true);
        PreventPauseMenuLoading = false;

        if (PreventPauseMenuStack.Count > 0) {
          PreventPauseMenuStack.Pop();
        }

        _mainCamera.gameObject.SetActive(true);

        var player = _pm.MainPlayer;
        _pm.EnablePlayersInput(true);
        // Requires the main player to carry a RhinoCtrl; its lowpass-area flag decides whether the
        // music cutoff is restored.
        var rhino = player.GetComponent<RhinoCtrl>();

        // restore orginial volume on exiting menu
        if (rhino.isInAudioLowpassArea == false) mainMixer.SetFloat("MusicLowpassCutoff", 22000);
        // Only the music cutoff above depends on the player's lowpass area; sfx and ambiance are
        // restored unconditionally.
        mainMixer.SetFloat("SfxLowpassCutoff", 22000);
        mainMixer.SetFloat("AmbianceLowpassCutoff", 22000);

        _isInGameMode = true;
        Time.timeScale = 1;
        Time.fixedDeltaTime = .02f; // .02f = physics update time ... important !!
        SlowMotionManager.Instance.SetManagedByOtherScript(false);
      }
    }

    // cache sideOffset
    private void Start() {
      // calculate sideOffset position in order to cover the entire screen
      if (autoDetectOffset) {
        sideOffset = Screen.width;
        if (debug) Debug.Log(Log + "Auto-detected offset: " + sideOffset);
      }
      // Example: sideOffset 1920 gives _outLeft (-1920, 0) and _outRight (1920, 0); these must be
      // set before SetAsideAll reads them.
      _outLeft = new Vector2(-sideOffset, 0f);
      _outRight = new Vector2(sideOffset, 0f);

      // get all pages
      InitializeAllPagesList();

      // set all aside
      SetAsideAll(Side.Left);

      // enable all pages (after they have been set aside)
      EnablePages();

      // go to the first page
      SetTo(GetPageById(initialPageId));
    }

    private void Update() {
      if(ConsoleVisible)
      {
        // The cursor stays locked in both branches; only its visibility follows ConsoleVisible,
        // and it is reapplied every frame.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = true;
      }
      else
      {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
      }

      // if there is no coroutine running and we have transition pending, get the next one
      if (_runningCoroutines == 0 && _transitionToQueue.Count > 0) {
        // DequeueTransitionTo assumes a non-empty queue, which the check above guarantees.
        DequeueTransitionTo();
      }

      if (InputManager.GetInputDown(showHomeAction)) {
      }
    }

    bool _debugUIFSM;
    public void DebugUIFSM(bool debug) {
      _debugUIFSM = debug;
    }
    /// <summary>
    /// With load true in separate-scene mode the menu scene is added only if the pause menu is not
    /// blocked, and it is blocked while open; outside that mode it navigates to homePageId in
    /// place. With load false only separate-scene mode acts, and the flag is cleared later by
    /// OnSceneUnloaded.
    /// </summary>
    public void TryLoadMainMenu(bool load) {
      if (load) {
        if (menuIsSeparateScene) {
          if(!PreventPauseMenuLoading) {
            PreventPauseMenuLoading = true;
            PreventPauseMenuStack.Push(true);
            ShowUIPrompts(false);
            // Additive so the game scene stays loaded underneath; OnSceneLoaded then hides the
            // in-game page and camera.
            SceneManager.LoadScene(menuSceneName, LoadSceneMode.Additive);
          }
          else {
            Debug.LogError("Trying to load main menu but it was forbidden!");
          }
        }
        else {
          EnqueueTransitionTo(homePageId);
        }
      }
      else {
        if (menuIsSeparateScene) {
          ShowUIPrompts(true);
          SceneManager.UnloadSceneAsync(menuSceneName);
        }
      }
    }

    /// <summary>
    /// Unlike TryLoadMainMenu, loading the shop ignores PreventPauseMenuLoading; unloading clears
    /// the flag and pops a stack entry right away, before the asynchronous unload completes.
    /// </summary>
    public void LoadShop(bool load) {
      if (load) {
        PreventPauseMenuLoading = true;
        PreventPauseMenuStack.Push(true);
        ShowUIPrompts(false);
        SceneManager.LoadScene(Scenes.UI_Shop, LoadSceneMode.Additive);
      }
      else {
        PreventPauseMenuLoading = false;
        if (PreventPauseMenuStack.Count > 0) {
          PreventPauseMenuStack.Pop();
        }
        ShowUIPrompts(true);
        SceneManager.UnloadSceneAsync(Scenes.UI_Shop);
      }
    }

    /// <summary>
    /// Forwards ev to the PlayMaker FSM found in Awake; nothing happens when no UIFSM object
    /// existed.
    /// </summary>
    public void SendUIEvent(string ev) {
      if(_UIFSM != null) _UIFSM.SendEvent(ev);
    }

    /// <summary>
    /// GetComponentsInChildren is called without includeInactive, so prompts on inactive children
    /// are not shown or hidden.
    /// </summary>
    void ShowUIPrompts(bool show) {
      var uiIGs = GetComponentsInChildren<UIInputGaugeCtrl>();
      foreach (var uiIG in uiIGs) uiIG.Show(show);
      var uiIAs = GetComponentsInChildren<UIInputActionCtrl>();
      foreach (var uiIA in uiIAs) uiIA.Show(show);
    }

    /// <summary>
    /// Each of these coroutines waits for the fade to color to finish before changing scenes, so
    /// the switch happens behind the fade.
    /// </summary>
    IEnumerator DoLoadMenuScene() {
      yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
      SceneManager.LoadScene(menuSceneName, LoadSceneMode.Additive);
    }
    IEnumerator DoUnloadMenuScene() {
      yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
      SceneManager.UnloadSceneAsync(menuSceneName);
    }
    IEnumerator DoLoadShop() {
      yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
      SceneManager.LoadScene(Scenes.UI_Shop, LoadSceneMode.Additive);
    }
    IEnumerator DoUnloadShop() {
      yield return Fader.FadeToColor(FadeDurations.INGAME_TRANSITION, true, true);
      SceneManager.UnloadSceneAsync(Scenes.UI_Shop);
    }

    // get all pages
    private void InitializeAllPagesList() {
      // Collected once in Start, so pages added under this object later are unknown to GetPageById
      // and the transition code.
      _allPages = GetComponentsInChildren<UIPageCtrl>().ToList();
    }

    /// <summary>
    /// Stretches the page over its parent, then shifts both offsets by the same vector so it keeps
    /// the parent's size but sits one sideOffset aside; with sideOffset 1920 and Side.Right both
    /// edges move 1920 to the right.
    /// </summary>
    private void SetAside(UIPageCtrl uiPageCtrl, Side side) {
      var rect = uiPageCtrl.GetComponent<RectTransform>();
      rect.anchorMax = Vector2.one;
      rect.anchorMin = Vector2.zero;

      rect.offsetMax = (side == Side.Right) ? _outRight : _outLeft;
      rect.offsetMin = (side == Side.Right) ? _outRight : _outLeft;
    }

    /// <summary>
    /// Switches instantly, without a slide, the queue or history: the old page is parked left and
    /// the new one fills its parent. Nothing happens if the page is already current.
    /// </summary>
    public void SetTo(UIPageCtrl uiPageCtrl) {
      if (_currentUIPageCtrl == uiPageCtrl)
        return;

      if (_currentUIPageCtrl != null)
        SetAside(_currentUIPageCtrl, Side.Left);

      uiPageCtrl.onNavigationEnter.Invoke();

      // get the page controller
      var pageIn = uiPageCtrl.GetComponent<IPageCtrl>();
      var pageOut = _currentUIPageCtrl != null ? _currentUIPageCtrl.GetComponent<IPageCtrl>() : null;

      if (pageIn != null)
        pageIn.OnNavigateIn(pageOut);

      if (pageOut != null)
        pageOut.OnNavigateOut(pageIn);

      // Zero offsets with the full-stretch anchors set by SetAsideAll in Start make the page cover
      // its parent exactly.
      uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
      uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

      // get the page controller
      if (pageIn != null)
        pageIn.OnNavigateIn(pageOut);

      if (pageOut != null)
        pageOut.OnNavigateOut(pageIn);

      _currentUIPageCtrl = uiPageCtrl;
    }

    // set all aside
    private void SetAsideAll(Side side) {
      foreach (var child in _allPages) {
        SetAside(child, side);
      }
    }

    // enable all pages (they are enabled to get their awake/onEnable called)
    private void EnablePages() {
      foreach (var child in _allPages) {
        child.gameObject.SetActive(true);
      }
    }

    public UIPageCtrl GetPageById(string id) {
      // Returns null when no page has the id and throws InvalidOperationException when two or more
      // do.
      return _allPages.SingleOrDefault(p => p.id == id);
    }

    /// <summary>
    /// Drops the newest history entry and slides back, from the left, to the one before it, or to
    /// the initial page when none remains. A level 0 entry stops here; an empty history makes Last
    /// throw. Example: [Home, Options, Audio] becomes [Home, Options] and Options slides in without
    /// being appended again.
    /// </summary>
    public void GoBack() {
      var lastUIPageCtrl = _history.Last();

      if (lastUIPageCtrl.level == 0)
        return;

      _history.Remove(lastUIPageCtrl);

      EnqueueTransitionTo(_history.Count > 0 ? _history.Last() : GetPageById(initialPageId), Side.Left);
    }

    public void EnqueueTransitionTo(string pageId) {
      if (menuIsSeparateScene) return;
      var uiPageCtrl = GetPageById(pageId);
      EnqueueTransitionTo(uiPageCtrl);
    }

    public void EnqueueTransitionTo(string pageId, Side side) {
      if (menuIsSeparateScene) return;
      var uiPageCtrl = GetPageById(pageId);
      EnqueueTransitionTo(uiPageCtrl, side);
    }

    /// <summary>
    /// Does the bookkeeping now but defers the movement: history, sibling order, the event,
    /// onNavigationEnter and the background fade happen immediately while the slide waits in the
    /// queue. Only the current page is rejected, so a page already waiting can be queued again.
    /// </summary>
    public void EnqueueTransitionTo(UIPageCtrl enteringPageCtrl, Side side = Side.Right, Action callback = null) {
      if (menuIsSeparateScene) return;
      if (_currentUIPageCtrl == enteringPageCtrl)
        return;

      var transition = new PageTransition(enteringPageCtrl, side, callback);

      // if we entered this page, add it to the history
      if (!_history.Contains(enteringPageCtrl))
        _history.Add(enteringPageCtrl);

      // put the background above older pages only if the entering page shows it
      if (enteringPageCtrl.showBackground)
        background.transform.SetAsLastSibling();
      else
        background.transform.SetAsFirstSibling();

      // make the page on top - we can do this only here to ensure old pages will stay under new pages
      enteringPageCtrl.transform.SetAsLastSibling();

      if (EnqueuingTransition != null)
        EnqueuingTransition(this, new PageEventArgs { page = enteringPageCtrl });

      if (enteringPageCtrl.onNavigationEnter != null)
        enteringPageCtrl.onNavigationEnter.Invoke();

      _transitionToQueue.Enqueue(transition);
      // The fade is not counted in _runningCoroutines, so it neither waits for earlier queued
      // slides nor blocks later ones; fades started close together animate the same image at once.
      StartCoroutine(FadeBackground(enteringPageCtrl));
    }

    // transitions to the next uiPageCtrl
    public void DequeueTransitionTo() {
      if (menuIsSeparateScene) return;

      _enteringPageCtrl = _transitionToQueue.Dequeue();
      // A queued duplicate of the current page is dropped here, before onNavigationLeave fires
      // and the page is moved to first sibling.
      if (_enteringPageCtrl.page == _currentUIPageCtrl) return;

      // Requires a current page, which Start's SetTo provides; moving it to first sibling keeps it
      // beneath the entering page during the slide.
      _currentUIPageCtrl.onNavigationLeave.Invoke();
      _currentUIPageCtrl.transform.SetAsFirstSibling();

      if (debug)
        Debug.Log(Log + "Transition from " + _currentUIPageCtrl.gameObject.name + " to " + _enteringPageCtrl.page.gameObject.name + " started");

      // get the page controller
      var pageIn = _enteringPageCtrl.page.GetComponent<IPageCtrl>();
      var pageOut = _currentUIPageCtrl.GetComponent<IPageCtrl>();

      if (pageIn != null)
        pageIn.OnNavigateIn(pageOut);

      if (pageOut != null)
        pageOut.OnNavigateOut(pageIn);

      // put the entering page aside
      SetAside(_enteringPageCtrl.page, _enteringPageCtrl.side);

      // tween entering page to center
      StartCoroutine(PerformTransition(_enteringPageCtrl.page, Vector2.zero, uiPageCtrl => {
        // The current page changes only when the entering slide ends, so CurrentLevel lags
        // CurrentPage during the slide.
        _currentUIPageCtrl = uiPageCtrl;
        if (debug)
          Debug.Log(Log + "Transition completed");

        if (_enteringPageCtrl.callback != null) {
          _enteringPageCtrl.callback();
          if (debug) Debug.Log(Log + "callback perform transition: " + _enteringPageCtrl.callback.GetType().Name);
        }

        if (pageIn != null)
          pageIn.OnNavigatedIn(pageOut);
      }));

      // The old page leaves opposite to the entering side: a page entering from Right, the
      // default, starts at +sideOffset and slides to zero while the old one slides to -sideOffset.
      var exitPosition = (_enteringPageCtrl.side == Side.Left) ? _outRight : _outLeft;

      // Both slides run together with the same duration and curve; _currentUIPageCtrl is read
      // here, before the callback above reassigns it, so this moves the outgoing page.
      StartCoroutine(PerformTransition(_currentUIPageCtrl, exitPosition, pageCtrl => {
        if (pageOut != null)
          pageOut.OnNavigatedOut(pageIn);
      }));
    }

    // performs the transition, changing the offsets from the current position to the final position
    private IEnumerator PerformTransition(UIPageCtrl uiPageCtrl, Vector2 to, Action<UIPageCtrl> callback = null) {
      // Incremented before the first yield, which StartCoroutine runs synchronously, so Update
      // sees the transition as busy in the very frame it was dequeued.
      _runningCoroutines++;

      // Start offsets are captured once, so every frame lerps from where the page stood when the
      // slide began.
      var fromMin = uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin;
      var fromMax = uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax;

      yield return Curves.Animate(0f, transitionDuration, GetCurve(pageCurve),
        t => {
          // Vector2.Lerp clamps t to 0..1, so overshooting curves such as Spring, EaseOutBack or
          // the elastic ones stop at the target instead of passing it.
          uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.Lerp(fromMax, to, t);
          uiPageCtrl.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.Lerp(fromMin, to, t);
        });

      if (callback != null)
        callback(uiPageCtrl);

      // Back at zero, Update can dequeue the next transition on a later frame.
      _runningCoroutines--;
    }

    IEnumerator FadeBackground(UIPageCtrl page) {
      // Starts from the image's present color, so a fade begun during another continues from
      // wherever that one had reached.
      var startColor = background.color;

      // The hue comes from the page only when it overrides, but the alpha always comes from the
      // page's backgroundColor; default (0, 0, 0, 1), no override, page alpha 0.6 and
      // showBackground give (0, 0, 0, 0.6), and without showBackground the alpha is 0.
      var bgColor = page.overrideBackgroundColor ? page.backgroundColor : backgroundDefaultColor;
      var targetAlpha = page.showBackground ? page.backgroundColor.a : 0;

      var targetColor = new Color(bgColor.r, bgColor.g, bgColor.b, targetAlpha);

      yield return Curves.Animate(0f, backgroundFadeDuration, GetCurve(backgroundCurve),
        t => {
          // Color.Lerp clamps t the same way as the page slides.
          background.color = Color.Lerp(startColor, targetColor, t);
        });
    }

    // returns the curve function to be used for a certain curve type
    private Func<float, float, float, float> GetCurve(Curves.CurveType type) {
      // Maps each listed curve type to its Curves function; a type with no case yields null, which
      // is then passed on to Curves.Animate.
      switch (type) {
        case Curves.CurveType.Spring: return Curves.Spring;
        case Curves.CurveType.EaseOutExpo: return Curves.EaseOutExpo;
        case Curves.CurveType.Clerp: return Curves.Clerp;
        case Curves.CurveType.Linear: return Curves.Linear;
        case Curves.CurveType.EaseOutQuart: return Curves.EaseOutQuart;

        case Curves.CurveType.EaseInBack: return Curves.EaseInBack;
        case Curves.CurveType.EaseInBounce: return Curves.EaseInBounce;
        case Curves.CurveType.EaseInCirc: return Curves.EaseInCirc;
        case Curves.CurveType.EaseInCubic: return Curves.EaseInCubic;
        case Curves.CurveType.EaseInElastic: return Curves.EaseInElastic;
        case Curves.CurveType.EaseInExpo: return Curves.EaseInExpo;
        case Curves.CurveType.EaseInQuad: return Curves.EaseInQuad;
        case Curves.CurveType.EaseInQuart: return Curves.EaseInQuart;
        case Curves.CurveType.EaseInQuint: return Curves.EaseInQuint;
        case Curves.CurveType.EaseInSine: return Curves.EaseInSine;

        case Curves.CurveType.EaseOutBack: return Curves.EaseOutBack;
        case Curves.CurveType.EaseOutBounce: return Curves.EaseOutBounce;
        case Curves.CurveType.EaseOutCirc: return Curves.EaseOutCirc;
        case Curves.CurveType.EaseOutCubic: return Curves.EaseOutCubic;
        case Curves.CurveType.EaseOutElastic: return Curves.EaseOutElastic;
        case Curves.CurveType.EaseOutQuad: return Curves.EaseOutQuad;
        case Curves.CurveType.EaseOutQuint: return Curves.EaseOutQuint;
        case Curves.CurveType.EaseOutSine: return Curves.EaseOutSine;

        case Curves.CurveType.EaseInOutBack: return Curves.EaseInOutBack;
        case Curves.CurveType.EaseInOutBounce: return Curves.EaseInOutBounce;
        case Curves.CurveType.EaseInOutCirc: return Curves.EaseInOutCirc;
        case Curves.CurveType.EaseInOutCubic: return Curves.EaseInOutCubic;
        case Curves.CurveType.EaseInOutElastic: return Curves.EaseInOutElastic;
        case Curves.CurveType.EaseInOutExpo: return Curves.EaseInOutExpo;
        case Curves.CurveType.EaseInOutQuad: return Curves.EaseInOutQuad;
        case Curves.CurveType.EaseInOutQuart: return Curves.EaseInOutQuart;
        case Curves.CurveType.EaseInOutQuint: return Curves.EaseInOutQuint;
        case Curves.CurveType.EaseInOutSine: return Curves.EaseInOutSine;
      }

      return null;
    }

    private static string Log {
      get {
        // Rich-text prefix for console messages, coloring the class name blue through its hex
        // code.
        return "<color=#" + ColorUtility.ToHtmlStringRGB(Color.blue) + ">UIManager</color>";
      }
    }


    /// <summary>
    /// Carries the page an EnqueuingTransition is about to queue.
    /// </summary>
    public class PageEventArgs : EventArgs {
      public UIPageCtrl page;
    }

    /// <summary>
    /// One queued slide: the page to show, the side it enters from, and an optional action run once
    /// its entering slide completes.
    /// </summary>
    public struct PageTransition {
      public UIPageCtrl page;
      public Side side;
      public Action callback;

      public PageTransition(UIPageCtrl p, Side s, Action c = null) {
        this.page = p;
        this.side = s;
        this.callback = c;
      }
    }
  }
}
