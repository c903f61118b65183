/*
 * Runs an in-game conversation on a UI canvas. Init freezes game time and calls Next, which walks
 * a fragment's outgoing connections. Player-spoken fragments become answer buttons, and other
 * speakers' fragments become history balloons. Picking an answer through DialogueOption.Say calls
 * AnswersDownAnimation, which slides the answers away and adds the choice to the history, while
 * SkipText finishes the running typewriter effect or advances from currentDialogueFragment. The
 * static currentVariables dictionary holds the conversation state; its "trust" entry, parsed as a
 * float, ends the dialogue at zero or below and picks the phrase shown on closing. It also spawns
 * timed speech balloons that follow world objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExpressionParser.Functions;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DialogueManager : MonoBehaviour
{
    public float trustTextEffectTime = 2;

    #region Singleton

    private static DialogueManager instance;

    private DialogueManager()
    {
    }

    /// <summary>
    /// Resolves lazily: the first read searches the scene with FindObjectOfType and caches the
    /// result; if none is found it stays null and the next read searches again.
    /// </summary>
    public static DialogueManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DialogueManager>();
            }

            return instance;
        }
    }

    public Fragment dialogue;
    public Person activePlayer;
    public GameObject balloonPrefab;
    public GameObject dialogueOptionPrefab;
    public Material avatarMat;

    [Space] public ScrollRect scrollRect;
    public Transform historyTransform;
    [Space] public CanvasGroup answersCanvasGroup;
    public CanvasGroup skipButtonCanvasGroup;
    public Button skipButton;
    public GameObject backgroundImage;
    public Image[] answerBar;
    public Image timerBackground;
    public Image avatar;
    public Transform answersTransform;
    public DialogueTable dialogueTable;

    [Sirenix.OdinInspector.ShowInInspector]
    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.OneLine, IsReadOnly = true, KeyLabel = "Key", ValueLabel = "Variable")]
    public static Dictionary<string, DialogueVariableData> currentVariables;

    /// <summary>
    /// Options built by the latest Next call; SayDefaultAnswer searches it when the countdown runs
    /// out.
    /// </summary>
    private List<DialogueOption> dialogueOptions = new List<DialogueOption>();
    public Coroutine balloonTimer;
    /// <summary>
    /// Countdown started by Next when several answers appear; DialogueOption.Say stops it so a
    /// chosen answer is not followed by the default one.
    /// </summary>
    public Coroutine answeringTimer;
    /// <summary>
    /// The fragment the conversation continues from; SkipText passes it to Next, and it is set to
    /// the last fragment placed in history or chosen.
    /// </summary>
    public DialogueFragment currentDialogueFragment;
    /// <summary>
    /// Trust value at the start of the latest Init; compared with the current value at closing to
    /// tell whether trust moved into another phrase range.
    /// </summary>
    private float lastTrustValue = 100;

    public DialogueManagerTapDetection detector;

    /// <summary>
    /// Name of the parser variable that marks tutorial mode; tested with "==true" here and set with
    /// "=false" by DialogueOption.
    /// </summary>
    [HideInInspector] public const string tutorialVariable = "isTutorial";
    public TutorialDialogue tutorial;
    
    /// <summary>
    /// Queue of tutorial messages; ShowTutorial shows and removes the first one each time answers
    /// appear in tutorial mode.
    /// </summary>
    public List<MessageData> messages;
    
    public TextMeshProUGUI trustText;
     public Button trustContinueButton, scrollContinueButton;

    #endregion

    /// <summary>
    /// Raised when the dialogue closes, after time is resumed; static, so subscribers need no
    /// reference to the instance.
    /// </summary>
    public static event System.Action DialogueFinished;
    /// <summary>
    /// Raised by Read when a world balloon's reading time ends.
    /// </summary>
    public event System.Action WorldBalloonFinished;

    private void Start()
    {
        // Ratio of actual screen width to the canvas reference width, e.g. 1080 / 540 = 2;
        // AnswersAnimation uses it to turn canvas units into pixels before dividing by
        // Screen.height.
        heightFactor = Screen.width / GetComponentInParent<CanvasScaler>().referenceResolution.x;
    }

    [HideInInspector]
    private bool meetingDialogue;

    private float originalTimeScale;

    private Animator animator;

    private void OnEnable()
    {
        // Both shader times are reset so the avatar effect starts from zero each time the panel
        // opens.
        avatarMat.SetFloat("_TimeEnd", 0);
        avatarMat.SetFloat("_TimeUnscaled", 0);

        animator = GetComponent<Animator>();

        // Both continue buttons close the dialogue through ButtonClicked; OnDisable removes the
        // listeners, so repeated enables do not add duplicates.
        trustContinueButton.onClick.AddListener(ButtonClicked);
        scrollContinueButton.onClick.AddListener(ButtonClicked);
    }

    private void OnDisable()
    {
        avatarMat.SetFloat("_TimeUnscaled", 0);
        avatarMat.SetFloat("_TimeEnd", 0);

        trustContinueButton.onClick.RemoveListener(ButtonClicked);
        scrollContinueButton.onClick.RemoveListener(ButtonClicked);
    }

    private void Update()
    {
        // Fed unscaled time because Time.timeScale is 0 while a dialogue is open, which would
        // freeze scaled time.
        avatarMat.SetFloat("_TimeUnscaled", Time.unscaledTime);
        if (DebugSettings.Instance.dialogueAvatarMaterial) Debug.Log("Time Unscaled " + avatarMat.GetFloat("_TimeUnscaled") + " - Time End " + avatarMat.GetFloat("_TimeEnd"));
    }
    
    public static void CleanCurrentVariables()
    {
        currentVariables = new Dictionary<string, DialogueVariableData>();
    }

    #region Next Methods

    /// <summary>
    /// Advances the conversation one step from fragment. Player fragments, matched by name ignoring
    /// case or by the generic active player, become answer buttons. With two or more, a countdown
    /// and slide-in start; with exactly one, it goes straight to history; with none, the answers
    /// are hidden. Separately, the first fragment from any other speaker is added to history and
    /// becomes current. When nothing follows, or trust is at or below 0, the continue button slides
    /// in and tap detection is turned off.
    /// </summary>
    private void Next(Fragment fragment)
    {
        if (float.Parse(currentVariables["trust"].value) <= 0)
        {
            // The continue button's holder is moved to the end of its parent so it appears after
            // the last balloon.
            scrollContinueButton.transform.parent.parent.SetAsLastSibling();
            ContinueButtonSlide();
            detector.enabled = false;
            return;
        }

        SetScrollHeight(0);
        backgroundImage.SetActive(true);

        // Destroy is deferred to the end of the frame, so childCount and the indices stay stable
        // while iterating.
        for (int childIndex = 0; childIndex < answersTransform.childCount; childIndex++)
        {
            Destroy(answersTransform.GetChild(childIndex).gameObject);
        }

        dialogueOptions.Clear();

        var listGenerated = new List<DialogueFragment>();

        GetConnectedDialogueFragment(fragment, listGenerated);

        var list = listGenerated.FindAll(x =>
            string.Equals(x.speaker.name, activePlayer.name, StringComparison.CurrentCultureIgnoreCase) ||
            x.speaker == DialogueSettings.Instance.genericActivePlayerPerson);

        foreach (var node in list)
        {
            var dialogueButton = Instantiate(dialogueOptionPrefab, answersTransform).GetComponent<DialogueOption>();
            dialogueButton.Set(node);
            dialogueOptions.Add(dialogueButton);
        }

        if (list.Count > 1)
        {
            detector.enabled = false;

            // The avatar shows the icon of the first option's speaker.
            avatar.sprite = list[0].speaker.icon;

            ShowAnswers(); //active the buttons

            if (!tutorial.isActiveAndEnabled)
            {
                // The answering time depends on the number of options; no countdown runs during
                // the tutorial.
                answeringTimer = StartCoroutine(AnsweringCountdown(DialogueSettings.Instance.GetTimeForAnswers(list.Count)));
            }
            
            // Layout is forced before and after Calculate, so the options have sizes to arrange
            // and the arranged sizes are the ones read below.
            Canvas.ForceUpdateCanvases();

            answersTransform.GetComponent<DialogueOptionsLayout>()?.Calculate();

            Canvas.ForceUpdateCanvases();

            var answersRect = answersTransform.GetComponent<RectTransform>();

            float timerYPos;
            // In tutorial mode the tutorial box sits directly above the answers, and the timer
            // position is taken above it but the timer is hidden; otherwise the timer sits
            // directly on top of the answers.
            if (tutorial.isActiveAndEnabled)
            {
                var tutorialRect = tutorial.GetComponent<RectTransform>();
                tutorialRect.anchoredPosition = new Vector2(tutorialRect.anchoredPosition.x, answersRect.anchoredPosition.y + answersRect.sizeDelta.y);
                timerYPos = tutorialRect.anchoredPosition.y + tutorialRect.sizeDelta.y;
                timerBackground.gameObject.SetActive(false);
            }
            else
            {
                timerYPos = answersRect.anchoredPosition.y + answersRect.sizeDelta.y;
                timerBackground.gameObject.SetActive(true);
            }

            timerBackground.GetComponent<RectTransform>().anchoredPosition = 
                new Vector2(timerBackground.GetComponent<RectTransform>().anchoredPosition.x, timerYPos);

            var answersGroupRect = answersCanvasGroup.GetComponent<RectTransform>();

            // The group is pushed down by the timer's y, plus half the timer's height when the
            // timer is visible: a timer at 300 with height 40 gives y = -320. AnswersAnimation
            // then lifts it to 0 over 0.3 s.
            var y = -(timerBackground.GetComponent<RectTransform>().anchoredPosition.y + (tutorial.isActiveAndEnabled ? 0 : timerBackground.GetComponent<RectTransform>().sizeDelta.y / 2));

            answersGroupRect.anchoredPosition = new Vector2(answersGroupRect.anchoredPosition.x, y); 
            
            // Kept so AnswersDownAnimation can slide the group back to the same place.
            lastAnswersStartPosition = new Vector2(0, answersGroupRect.anchoredPosition.y);
            
            StartCoroutine(SlideAnimation(historyTransform.GetComponent<RectTransform>(), 0));

            StartCoroutine(AnswersAnimation(0.3f, lastAnswersStartPosition, Vector2.zero, answersGroupRect));
        }
        else if (list.Count == 1)
        {
            // A single player line needs no choice and is added to history directly.
            AddToHistory(list[0]);
            currentDialogueFragment = list[0];
        }
        else
        {
            HideAnswers();
        }

        //the list is to define if we have another speak before the users answer
        var preList = listGenerated.FindAll(x =>
            !(string.Equals(x.speaker.name, activePlayer.name, StringComparison.CurrentCultureIgnoreCase) ||
              x.speaker == DialogueSettings.Instance.genericActivePlayerPerson));

        // The break stops after the first non-player fragment, so at most one other line is added
        // per step, and it replaces any current fragment set above.
        foreach (var node in preList)
        {
            AddToHistory(node);
            currentDialogueFragment = node;
            break;
        }

        // Neither an answer nor another line follows, which ends the dialogue.
        if (preList.Count == 0 && list.Count == 0)
        {
            scrollContinueButton.transform.parent.parent.SetAsLastSibling();
            ContinueButtonSlide();
            detector.enabled = false;
        }
    }

    /// <summary>
    /// Picks the first trust phrase whose range contains the current trust, bounds included. Its
    /// text comes in the selected language, falling back to the default language when that is null
    /// or empty. No match gives an empty string.
    /// </summary>
    private string GetCurrentTrustText()
    {
        foreach (var phrase in CharacterSettings.Instance.trustPhrases)
        {
            if (phrase.range.Within(GetTrustValue(), true))
            {
                var fallBackText = phrase.phrase.text.Get(DialogueSettings.Instance.language);

                if (string.IsNullOrEmpty(fallBackText))
                    fallBackText = phrase.phrase.text.Get(DialogueSettings.Instance.defaultLanguage);

                return fallBackText;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Same lookup for an arbitrary value; SetLastTrustText uses it with the trust recorded at
    /// Init.
    /// </summary>
    private string GetTrustText(float value)
    {
        foreach (var phrase in CharacterSettings.Instance.trustPhrases)
        {
            if (phrase.range.Within(value, true))
            {
                var fallBackText = phrase.phrase.text.Get(DialogueSettings.Instance.language);

                if (string.IsNullOrEmpty(fallBackText))
                    fallBackText = phrase.phrase.text.Get(DialogueSettings.Instance.defaultLanguage);

                return fallBackText;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Sets the animator flag IsTrustTextDifferent when the phrase for the current trust differs
    /// from the text now displayed, such as the one SetLastTrustText wrote.
    /// </summary>
    public void CheckTrustTextDifference()
    {
        Debug.Log(GetCurrentTrustText() + " = currentText, " + trustText.text + " = previousText");
        animator.SetBool("IsTrustTextDifferent", GetCurrentTrustText() != trustText.text);
    }

    /// <summary>
    /// Index of the first phrase range containing value, or -1 when none does, so two values
    /// outside every range compare equal.
    /// </summary>
    private int GetTrustRangeIndex(float value)
    {
        var index = 0;
        foreach (var phrase in CharacterSettings.Instance.trustPhrases)
        {
            if (phrase.range.Within(value, true))
                return index;

            index++;
        }

        return -1;
    }

    /// <summary>
    /// True only when trust changed since Init and the old and new values fall in different phrase
    /// ranges; moving from 70 to 65 inside one 50–80 range gives false.
    /// </summary>
    public bool CheckTrustRangeDifference()
    {
        var currentTrustValue = GetTrustValue();

        if (currentTrustValue != lastTrustValue)
        {
            var lastTrustIndex = GetTrustRangeIndex(lastTrustValue);
            var currentTrustIndex = GetTrustRangeIndex(currentTrustValue);

            return lastTrustIndex != currentTrustIndex;

        }

        return false;
    }

    public void SetCurrentTrustText()
    {
        if (trustText != null)
            trustText.SetText(GetCurrentTrustText());
    }

    private void SetLastTrustText()
    {
        if (trustText != null)
            trustText.SetText(GetTrustText(lastTrustValue));
    }

    /// <summary>
    /// Throws if the "trust" key is missing or its value is not a valid float.
    /// </summary>
    private float GetTrustValue()
    {
        return float.Parse(currentVariables["trust"].value);
    }

    /// <summary>
    /// Waits 1.3 s plus 40 ms per character: a 50-character line gives (50*40 + 1300)/1000 = 3.3 s,
    /// divided by the multiplier in fast-time debug mode. WaitForSeconds uses scaled time, so the
    /// wait pauses while Time.timeScale is 0. It then triggers the balloon's Deactivated animation
    /// and raises WorldBalloonFinished; with no balloon it only waits.
    /// </summary>
    public IEnumerator Read(DialogueFragment dialogueFragment, GameObject balloon = null)
    {
        var text = dialogueFragment.text.Get(DialogueSettings.Instance.language);
        // Only an exactly empty string triggers the default-language fallback.
        if (text == string.Empty)
        {
            text = dialogueFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
        }
        var readingTime = ((text.Length * 40f) + 1300f) /
                          1000f;

        if (DebugSettings.Instance.fastTimeMode)
            readingTime /= DebugSettings.Instance.fastTimeMultiplier;

        yield return new WaitForSeconds(readingTime);

        if (balloon)
        {
            var anim = balloon.GetComponent<Animator>();
            anim.SetTrigger("Deactivated");

            WorldBalloonFinished?.Invoke();
        }
    }

    #endregion

    #region History

    /// <summary>
    /// Lerps answersRect from start to target over time seconds. Each frame it moves the scroll
    /// view's bottom anchor by the distance travelled, as a fraction of screen height: with
    /// heightFactor 2 on a 1920-pixel screen, rising from -400 to 0 raises anchorMin.y by 800/1920
    /// ≈ 0.42. Afterwards it optionally hides the answers, then waits waitBeforeInvokeOnComplete
    /// real seconds before calling onComplete.
    /// </summary>
    private IEnumerator AnswersAnimation(float time, Vector2 startAnswerRectPosition, Vector2 targetAnswerRectPosition, RectTransform answersRect,
        bool hideAnswers = false, Action onComplete = null, float waitBeforeInvokeOnComplete = 0)
    {
        var timePassed = 0f;
        var startScrollAnchorY = scrollRect.GetComponent<RectTransform>().anchorMin.y;

        while (timePassed <= time)
        {
            answersRect.anchoredPosition = Vector2.Lerp(startAnswerRectPosition, targetAnswerRectPosition, timePassed / time);

            SetScrollHeight(startScrollAnchorY - (startAnswerRectPosition.y * heightFactor - answersRect.anchoredPosition.y * heightFactor) / Screen.height);

            // Unscaled delta is used because game time is frozen during dialogue.
            timePassed += Time.unscaledDeltaTime;
            
            yield return null;
        }

        if (hideAnswers)
        {
            HideAnswers();
        }

        if (onComplete != null)
        {
            yield return new WaitForSecondsRealtime(waitBeforeInvokeOnComplete);
            onComplete();
        }
    }

    private Vector2 lastAnswersStartPosition;
    /// <summary>
    /// Called by DialogueOption.Say: records the choice, slides the answers down in 0.1 s, hides
    /// them, and after 0.3 s adds the choice to history.
    /// </summary>
    public void AnswersDownAnimation(DialogueFragment dialogueFragment)
    {
        currentDialogueFragment = dialogueFragment;
        StartCoroutine(AnswersAnimation(0.1f, Vector2.zero, lastAnswersStartPosition, answersCanvasGroup.GetComponent<RectTransform>(),
            true, FinishedAnswersDownAnimation, 0.3f));
    }

    /// <summary>
    /// Re-enables the tap detection that Next turned off while answers were shown.
    /// </summary>
    private void FinishedAnswersDownAnimation()
    {
        AddToHistory(currentDialogueFragment);
        detector.enabled = true;
    }

    /// <summary>
    /// Only the bottom anchor moves; resetting offsetMin.y to 0 keeps the bottom edge exactly on
    /// the anchor. heightPerc is a 0–1 fraction of the parent's height.
    /// </summary>
    public void SetScrollHeight(float heightPerc)
    {
        var scrollRectRT = scrollRect.GetComponent<RectTransform>();
        scrollRectRT.anchorMin = new Vector2(0, heightPerc);
        scrollRectRT.offsetMin = new Vector2(scrollRectRT.offsetMin.x, 0);
    }

    /// <summary>
    /// The skip button is shown and usable whenever the answers are hidden, and the reverse holds
    /// in ShowAnswers.
    /// </summary>
    public void HideAnswers()
    {
        answersCanvasGroup.alpha = 0;
        ActivateButtons(false);
        skipButtonCanvasGroup.alpha = 1;
        skipButton.interactable = true;
    }

    /// <summary>
    /// blocksRaycasts is turned back on here because SetHistory turns it off.
    /// </summary>
    public void ShowAnswers()
    {
        answersCanvasGroup.blocksRaycasts = true;
        answersCanvasGroup.alpha = 1;
        ActivateButtons();
        skipButtonCanvasGroup.alpha = 0;
        skipButton.interactable = false;
        ShowTutorial();
    }

    /// <summary>
    /// Toggles enabled rather than interactable, so the tutorial lock set by DialogueOption.Set is
    /// left as it is.
    /// </summary>
    private void ActivateButtons(bool enableButtons = true)
    {
        var buttons = answersCanvasGroup.GetComponentsInChildren<Button>();

        foreach (var button in buttons)
        {
            button.enabled = enableButtons;
        }
    }
    
    #region Balloon

    /// <summary>
    /// Creates a speech balloon in the world-balloon layer that follows target. As the first
    /// sibling it is drawn beneath later ones, and Read removes it after its reading time.
    /// </summary>
    public void SpawnBalloon(DialogueFragment fragment, GameObject target)
    {
        var balloonFollower = Instantiate(DialogueSettings.Instance.inGameBaloonPrefab, UIManager.instance.worldBalloonsTransform);
        balloonFollower.transform.SetAsFirstSibling();

        var text = fragment.text.Get(DialogueSettings.Instance.language);
        if (text == string.Empty)
        {
            text = fragment.text.Get(DialogueSettings.Instance.defaultLanguage);
        }
        balloonFollower.GetComponentInChildren<TextMeshProUGUI>().text = text;
        balloonFollower.GetComponentInChildren<TextAdjuster>().Rebuild(null);

        balloonFollower.GetComponent<FollowUITarget>().target = target;
        balloonFollower.GetComponent<Animator>().SetTrigger("Activated");

        StartCoroutine(Read(fragment, balloonFollower.gameObject));
    }

    /// <summary>
    /// Same as the other overload, but also sets the follow offset to customOffset.
    /// </summary>
    public void SpawnBalloon(DialogueFragment fragment, GameObject target, Vector3 customOffset)
    {
        var balloonFollower = Instantiate(DialogueSettings.Instance.inGameBaloonPrefab, UIManager.instance.worldBalloonsTransform);

        balloonFollower.GetComponent<FollowUITarget>().offset = customOffset;

        balloonFollower.transform.SetAsFirstSibling();

        var text = fragment.text.Get(DialogueSettings.Instance.language);
        if (text == string.Empty)
        {
            text = fragment.text.Get(DialogueSettings.Instance.defaultLanguage);
        }
        balloonFollower.GetComponentInChildren<TextMeshProUGUI>().text = text;
        balloonFollower.GetComponentInChildren<TextAdjuster>().Rebuild(null);

        balloonFollower.GetComponent<FollowUITarget>().target = target;
        balloonFollower.GetComponent<Animator>().SetTrigger("Activated");

        StartCoroutine(Read(fragment, balloonFollower.gameObject));
    }

    private float heightFactor;

    /// <summary>
    /// Runs as a coroutine so the history slide finishes before the new balloon appears.
    /// </summary>
    public void AddToHistory(DialogueFragment dialogueFragment)
    {
        StartCoroutine(AddToHistorySequence(historyTransform.GetComponent<RectTransform>(), dialogueFragment));
    }

    /// <summary>
    /// Builds the balloon and keeps it inactive after a forced layout pass, so its height is known
    /// but it stays hidden during the slide. It also blocks input on the answers, evaluates the
    /// fragment's output expression through the parser, and closes the tutorial box if it is open.
    /// </summary>
    private Balloon SetHistory(DialogueFragment dialogueFragment)
    {
        answersCanvasGroup.blocksRaycasts = false;
        var balloon = Instantiate(balloonPrefab, historyTransform).GetComponent<Balloon>();
        balloon.Set(dialogueFragment);
        Canvas.ForceUpdateCanvases();

        balloon.gameObject.SetActive(false);

        ParserUtility.ParseString(dialogueFragment.outputExpression);

        if (tutorial.isActiveAndEnabled)
        {
            tutorial.ResetCanvas();
            tutorial.gameObject.SetActive(false);
        }

        return balloon;
    }

    private IEnumerator AddToHistorySequence(RectTransform container, DialogueFragment dialogueFragment)
    {
        // Unrestricted movement lets SlideAnimation move the container without the scroll view
        // pulling it back; Clamped is restored at the end.
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

        var balloon = SetHistory(dialogueFragment);

        // Pushes the history up by the new balloon's height plus the layout spacing, e.g. 120 + 10
        // = 130.
        yield return StartCoroutine(SlideAnimation(container, balloon.GetComponent<RectTransform>().rect.height +
                                                              historyTransform.GetComponent<VerticalLayoutGroup>().spacing));

        balloon.gameObject.SetActive(true);
        var balloonRect = balloon.GetComponent<RectTransform>();
        // Pins the balloon to the bottom-left corner of the container.
        balloonRect.pivot = new Vector2(0, 0);
        balloonRect.anchorMin = Vector2.zero;
        balloonRect.anchorMax = Vector2.zero;
        balloonRect.anchoredPosition = new Vector2(0, 0);

        // Keeps the full text so SkipText can show it at once if the typewriter is stopped.
        lastText = balloon.text.text;
        lastBalloon = balloon;
        lastTypeFX = TypewriterFX.Init(this, balloon.text, balloon.text.text);
        
        scrollRect.movementType = ScrollRect.MovementType.Clamped;
    }

    /// <summary>
    /// Lerps the container's y from its current value to targetY over duration seconds of unscaled
    /// time, keeping x. Scroll velocity is zeroed at the end so no inertia moves it afterwards.
    /// </summary>
    private IEnumerator SlideAnimation(RectTransform container, float targetY, float duration = 0.2f)
    {
        var time = 0f;
        Debug.Log(targetY);
        var containerStart = container.anchoredPosition;
        while (time < duration)
        {
            time += Time.unscaledDeltaTime;
            container.anchoredPosition =
                new Vector2(containerStart.x, Mathf.Lerp(containerStart.y, targetY, time / duration));
            yield return null;
        }

        scrollRect.velocity = Vector3.zero;
    }

    /// <summary>
    /// Destroys every history child except the continue button's holder, which is reused across
    /// dialogues, then scrolls to the bottom.
    /// </summary>
    public void ClearHistory()
    {
        foreach (Transform t in historyTransform)
        {
            if (t != scrollContinueButton.transform.parent.parent) Destroy(t.gameObject);
        }

        Canvas.ForceUpdateCanvases();

        scrollRect.verticalNormalizedPosition = 0;
    }

    private Coroutine lastTypeFX;

    string lastText;
    Balloon lastBalloon;

    /// <summary>
    /// Clearing the reference makes the next SkipText advance the dialogue rather than stop the
    /// effect.
    /// </summary>
    public void CleanTypeFX()
    {
        lastTypeFX = null;
    }

    /// <summary>
    /// Shown only when the tutorial variable is true and a message remains; Init is told whether
    /// more messages follow.
    /// </summary>
    private void ShowTutorial()
    {
        var isTutorial = ParserUtility.ParseString(tutorialVariable + "==true");
        if (isTutorial && messages.Count > 0)
        {
            tutorial.gameObject.SetActive(true);
            tutorial.SetData(messages[0]);
            tutorial.Init(messages.Count > 1);
            messages.RemoveAt(0);
        }
    }
    

    #endregion

    #endregion

    #region Helpers

    /// <summary>
    /// Collects the dialogue fragments reachable from fragment, depth first and in connection
    /// order. A connection whose expression is non-empty and evaluates false is skipped along with
    /// everything behind it. Hub and FlowFragment destinations are searched recursively.
    /// </summary>
    private void GetConnectedDialogueFragment(Fragment fragment, List<DialogueFragment> connectedFragments)
    {
        if (fragment == null) return;

        foreach (var connection in fragment.connections)
        {
            
            var dialogueFragment = connection.destination as DialogueFragment;

            if (!string.IsNullOrEmpty(connection.expression))
            {
                if (!ParserUtility.ParseString(connection.expression))
                    continue;
            }


            if (dialogueFragment != null)
            {
                connectedFragments.Add(dialogueFragment);
            }

            if (connection.destination is Hub)
            {
                GetConnectedDialogueFragment(connection.destination, connectedFragments);
            }

            if (connection.destination is Dialogue)
            {
                GetConnectedDialogueFragment(null, connectedFragments);
            }
            
            if (connection.destination is FlowFragment)
            {
                GetConnectedDialogueFragment(connection.destination, connectedFragments);
            }
        }
    }

    #endregion

    #region External Play

    /// <summary>
    /// Drains the answer bars from 1 to below 0 at 1/timeForAnswering per real second, so a 5 s
    /// limit loses 0.2 per second. It then empties them and picks the default answer.
    /// </summary>
    private IEnumerator AnsweringCountdown(float timeForAnswering)
    {
        var progress = 1f;
        foreach (var bar in answerBar)
            bar.fillAmount = progress;

        while (progress >= 0)
        {
            foreach (var bar in answerBar) 
                bar.fillAmount = progress;

            yield return new WaitForEndOfFrame();
            progress -= (Time.unscaledDeltaTime) / timeForAnswering;
        }

        foreach (var bar in answerBar)
            bar.fillAmount = 0;

        SayDefaultAnswer();
    }

    /// <summary>
    /// Every option marked default is said; if none is marked, nothing happens and the answers stay
    /// up.
    /// </summary>
    private void SayDefaultAnswer()
    {
        foreach (var dialogueOption in dialogueOptions)
        {
            if (dialogueOption.IsDefault)
            {
                dialogueOption.Say();
            }
        }
    }

    /// <summary>
    /// Copies the table's entries into a new dictionary, so adding or removing keys during play
    /// leaves the table's own dictionary unchanged.
    /// </summary>
    public void LoadTableData()
    {
        currentVariables = new Dictionary<string, DialogueVariableData>(dialogueTable.table);
    }

    /// <summary>
    /// Starts a conversation: records trust for the closing comparison, hides the continue button
    /// and the inventory message canvases, freezes time and shows the first step. Passing null
    /// keeps the dialogue already assigned. The meeting flag decides whether ButtonClicked shows
    /// the trust screen. currentVariables must already hold "trust".
    /// </summary>
    [Sirenix.OdinInspector.Button]
    public void Init(Fragment newDialogue = null, bool meeting = false)
    {
        lastTrustValue = GetTrustValue();
        FXManager.Instance.Play(null, "Talk", Vector3.zero, 0);
        scrollContinueButton.transform.parent.parent.gameObject.SetActive(false);

        var inventory = UIManager.instance.GetComponentInChildren<CharacterInventoryUI>();
        if (inventory != null)
        {
            inventory.tutorialPanel.DisableMessageCanvas();
            inventory.messagePanel.DisableMessageCanvas();
        }

        animator.SetTrigger("Idle");
        detector.enabled = true;

        meetingDialogue = meeting;

        dialogue = newDialogue == null ? dialogue : newDialogue;

        var eventName = "dialogue_open";
        AnalyticsEvent.Custom(eventName, new Dictionary<string, object>()
        {
            {"dialogue", dialogue.name}
        });

        StopTime();
        canTap = true;
        Next(dialogue);
    }

    /// <summary>
    /// Saves the previous scale so ResumeTime can restore it.
    /// </summary>
    public void StopTime()
    {
        originalTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }
    public void ResumeTime()
    {
        Time.timeScale = originalTimeScale;
    }

    /// <summary>
    /// While typing, a tap shows the full text; otherwise it advances from currentDialogueFragment,
    /// which is nulled first. Either way, taps are then blocked for WaitForTap's interval.
    /// </summary>
    public void SkipText()
    {
        Debug.Log(canTap);
        if (canTap)
        {
            if (lastTypeFX != null)
            {
                StopCoroutine(lastTypeFX);
                lastBalloon.text.text = lastText;
                lastTypeFX = null;
            }
            else
            {
                var lastCurrentFragment = currentDialogueFragment;
                currentDialogueFragment = null;
                Next(lastCurrentFragment);
            }

            StartCoroutine(WaitForTap());
        }

    }

    /// <summary>
    /// Closes the dialogue. For a meeting with positive trust it first shows the trust screen, with
    /// the old phrase text and a flag for a range change, and clears meetingDialogue so the next
    /// click really closes.
    /// </summary>
    public void ButtonClicked()
    {
        var eventName = "dialogue_close";
        AnalyticsEvent.Custom(eventName, new Dictionary<string, object>()
        {
            {"dialogue", dialogue.name},
            {"trust", float.Parse(currentVariables["trust"].value)}
        });
        
        if (GetTrustValue() > 0)
        {
            if (meetingDialogue)
            {
                AnalyticsEvent.ScreenVisit("TrustScreen");
                SetLastTrustText();
                animator.SetBool("IsTrustDifferent", CheckTrustRangeDifference());
                animator.SetTrigger("TrustScreen");
                meetingDialogue = false;
            }
            else
            {
                ClearHistory();
                ResumeTime();
                backgroundImage.SetActive(false);
                DialogueFinished?.Invoke();
            }
        }
        else
        {
            ClearHistory();
            ResumeTime();
            backgroundImage.SetActive(false);
            DialogueFinished?.Invoke();
        }
    }

    public void ContinueButtonSlide()
    {
        StartCoroutine(ContinueButtonSlideCoroutine());
    }

    /// <summary>
    /// Enables the button's holder for one forced layout pass to get its size, then hides it again.
    /// It grows the content by the button height plus spacing, slides the history up by that
    /// amount, and finally shows the button.
    /// </summary>
    public IEnumerator ContinueButtonSlideCoroutine()
    {
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        scrollContinueButton.transform.parent.parent.gameObject.SetActive(true);
        Canvas.ForceUpdateCanvases();
        scrollContinueButton.transform.parent.parent.gameObject.SetActive(false);
        scrollRect.content.sizeDelta += Vector2.up *
                                        (scrollContinueButton.GetComponent<RectTransform>().sizeDelta.y +
                                         historyTransform.GetComponent<VerticalLayoutGroup>().spacing);
        yield return StartCoroutine(SlideAnimation(historyTransform.GetComponent<RectTransform>(),
            scrollContinueButton.GetComponent<RectTransform>().sizeDelta.y +
            historyTransform.GetComponent<VerticalLayoutGroup>().spacing));

        scrollContinueButton.transform.parent.parent.gameObject.SetActive(true);
        scrollRect.movementType = ScrollRect.MovementType.Clamped;
    }

    private bool canTap;

    private IEnumerator WaitForTap()
    {
        canTap = false;
        // Blocks taps for 1/tapsPerSecond real seconds, so 4 taps per second gives 0.25 s; a
        // setting of 0 is treated as 0.1, giving 10 s.
        yield return new WaitForSecondsRealtime(1 / (DialogueSettings.Instance.tapsPerSecond == 0 ? 0.1f : DialogueSettings.Instance.tapsPerSecond));
        canTap = true;
    }

    #endregion
}
