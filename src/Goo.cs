/*
 * Draws the game's immediate-mode menus and overlays and connects them to in-app billing for the
 * bear unlock. OnGUI decides what to draw on each call from a set of bool flags (menu, options,
 * how-to-play, crash, rating and bear prompts) plus Ctrl.gameIsPaused. Button handlers flip those
 * flags or call into the CTRL component on the main camera. The crash screen uses the saved run
 * count to decide whether a retry starts a new run at once or goes through the rating or bear
 * prompt first. Every route back to play ends in actuallyRestartRun, which clears the flags and
 * the shared fade. Purchase results arrive through the billing manager's static events and are
 * kept in PlayerPrefs.
 */
using UnityEngine;
using System;

public class Goo : MonoBehaviour {
  CTRL Ctrl;
  public GUIStyle UI;
  public GUIStyle UIInverse;
  public GUIStyle UIPauseBtn;
  public GUIStyle UIPauseBtnInverse;
  public GUIStyle UIBlockButtonInverse;
  public GUIStyle UIRetryBtn;
  public Texture pauseBtnTexture;
  /// <summary>
  /// Screen size is cached once in Start, so the layout does not follow later resolution changes.
  /// </summary>
  int sh;
  int sw;
  string[] wiseWords;
  /// <summary>
  /// gfxInt is also written straight into QualitySettings.antiAliasing, so it doubles as the sample
  /// count: 0 turns it off, 2 uses two samples.
  /// </summary>
  int gfxInt = 2; // 2 is default
  /// <summary>
  /// Starts true so the first OnGUI call shows the main menu; the Play Game button clears it.
  /// </summary>
  bool showMainMenu = true;

  GameObject screenShadeMenu;
  bool scoresHaveLoaded = false;
  string appStoreUrl = "https://play.google.com/store/apps/details?id=com.example.game";

  void OnEnable() {
    // Static events keep handler references, so the handlers are added here and removed in
    // OnDisable; this keeps a disabled or destroyed component from receiving purchase callbacks.
    GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
    GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
  }

  void OnDisable() {
    // Remove all event handlers
    GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
  }

  Texture2D bgTexture;

  void Start () {
    // Every later Ctrl access assumes that an object named Main Camera with a CTRL component
    // exists when Start runs.
    Ctrl = GameObject.Find("Main Camera").GetComponent<CTRL>();
		if (Ctrl.controlsDesktop) {
      Screen.SetResolution (Screen.currentResolution.width,Screen.currentResolution.height,true);
    }
    sh = Screen.height;
    sw = Screen.width;
    print("Hey from android");
    string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    // Billing is initialised with the key before the inventory query below.
    GoogleIAB.init(key);
    string[] skus = new string[2] {
      "com.example.game",
      "thebear"
    };
    GoogleIAB.queryInventory(skus);
    print("Inventory should have been queried");
    screenShadeMenu = GameObject.Find("ScreenShadeMenu");
    bgTexture = new Texture2D(1,1);
    // Label tables indexed by musicInt, bearInt and gfxInt; gfxDisplay has three slots so the
    // gfxInt values 0 and 2 can index it directly.
    musicDisplay = new string[2] {"On","Off"};
    bearDisplay = new string[2] { "On","Off"};
    gfxDisplay = new string[3] { "Low", "n/a", "High" };
  }
  /// <summary>
  /// Shade alpha shared by the crash, rating and bear screens.
  /// </summary>
  float guiAlpha = 0;
  /// <summary>
  /// Later draw calls paint on top, so the crash screen and prompts cover the game screen, and a
  /// prompt covers the crash screen if both flags are set.
  /// </summary>
  void OnGUI(){
    if (Ctrl.gameIsPaused) {
      pauseScreen();
    }
    if (showMainMenu) {
      if (showOptionsScreen) {
        optionsScreen();
      } else if (showHowToPlayScreen) {
        howToPlayScreen();
      } else {
        mainMenu();
      }
    } else {
      gameScreen();
    }
    if (showCrashScreen) {
      crashScreen(1);
    }
    if (promptForRating) {
      promptForRatingScreen(1);
    }
    if (promptForBear) {
      promptForBearScreen(1);
    }
  }
  /// <summary>
  /// Fade progress from 0 to 1, shared by all three overlay screens and reset only in
  /// actuallyRestartRun. A rating or bear prompt that follows the crash screen therefore opens at
  /// full shade with no second fade.
  /// </summary>
  float fadeMark = 0f;
  private void crashScreen(float fadeLength) {
    screenShadeMenu.renderer.enabled = true;

    float from = 0;
    float to = 0.65f;
    // fadeMark grows by deltaTime times fadeLength on each call, so with fadeLength 1 the shade
    // reaches 0.65 after about one second of accumulated deltaTime. Mathf.Lerp clamps t, so the
    // last step lands exactly on 0.65 and guiAlpha then stays there.
    if (fadeMark < 1) { //fade bit
      fadeMark += Time.deltaTime * fadeLength;
      guiAlpha = Mathf.Lerp(from, to, fadeMark);
    }
    Color myColor = new Color(0, 0, 0, guiAlpha);
    myColor.a = guiAlpha;
    screenShadeMenu.renderer.material.color = myColor;

    GUIStyle UIInverseMenu = new GUIStyle(UIInverse);
    GUIStyle UIInverseMenuBig = new GUIStyle(UIInverse);
    UIInverseMenu.fontSize = 38;
    UIInverseMenuBig.fontSize = 48;
    int y_offset = 300;
    GUI.Label(new Rect(sw/2f-200,y_offset-50,400, 100),Ctrl.finalJourneyScore+" meters", UIInverseMenuBig);
    string line = "Personal record: ";
    GUI.Label(new Rect(sw/2f-300,y_offset+100,600, 100),line, UIInverseMenu);
    GUI.Label(new Rect(sw/2f-300,y_offset+155,600, 100),(PlayerPrefs.GetInt("LocalHighScore"))+" meters", UIInverseMenu);

    if (GUI.Button(new Rect(sw / 2f - 125 / 2f, y_offset + 400, 125, 125), "", UIRetryBtn)) {
      print("Debating the prompt " + PlayerPrefs.GetInt("RunCount")/33f);
      // Integer counts are divided by a float, so a whole result means the count is a multiple.
      // RunCount 33 gives ratingMark 1.0, which shows the rating prompt if the player has not
      // rated. RunCount 50 gives bearMark 2.0, which shows the bear prompt. RunCount 40 gives
      // neither, and the run restarts at once. The rating test runs first, so a count matching
      // both (such as 825) shows only the rating prompt.
      float ratingMark = PlayerPrefs.GetInt("RunCount") / 33f;
      float bearMark = PlayerPrefs.GetInt("RunCount") / 25f;
      int runCount = PlayerPrefs.GetInt("RunCount");
      if (PlayerPrefs.GetInt("alreadyRated") == 0 && runCount>10 && ratingMark%1==0) {
        print("lets rate!");
        showCrashScreen = false;
        promptForRating = true;
      } else if (runCount>15 && bearMark%1==0) {
        print("Unlock bear time");
        // A matching run count with the bear already owned skips the prompt and restarts directly.
        if (PlayerPrefs.GetInt("UnlockedBear")==0) {
          showCrashScreen = false;
          promptForBear = true;
        } else {
          actuallyRestartRun();
        }
      } else {
        print("Run count: "+PlayerPrefs.GetInt("RunCount"));
        print("Rating interval "+ratingMark+"| Bear interval "+bearMark);
        actuallyRestartRun();
      }
    }

  }
  /// <summary>
  /// Single exit back to play: clears every overlay flag and rewinds the fade so the next crash
  /// fades in again.
  /// </summary>
  private void actuallyRestartRun() {
    showCrashScreen = false;
    promptForRating = false;
    promptForBear = false;
    Ctrl.restartRun();
    fadeMark = 0;
    scoresHaveLoaded = false;
  }

  private void promptForRatingScreen(float fadeLength) {
    screenShadeMenu.renderer.enabled = true;

    float from = 0;
    float to = 0.65f;
    if (fadeMark < 1) { //fade bit
      fadeMark += Time.deltaTime * fadeLength;
      guiAlpha = Mathf.Lerp(from, to, fadeMark);
    }
    Color myColor = new Color(0, 0, 0, guiAlpha);
    myColor.a = guiAlpha;
    screenShadeMenu.renderer.material.color = myColor;

    GUIStyle UIInverseMenu = new GUIStyle(UIInverse);
    GUIStyle UIInverseMenuBig = new GUIStyle(UIInverse);
    UIInverseMenu.fontSize = 38;
    UIInverseMenuBig.fontSize = 40;
    int y_offset = 400;
    GUI.Label(new Rect(sw / 2f - 300, y_offset - 50, 600, 100), "We hope you're enjoying the mountain. Would you like to leave a review for other skiers?", UIInverseMenuBig);
    if (GUI.Button(new Rect(sw / 2f - 100 - 110, y_offset + 200, 200, 50), "Nah", UIBlockButtonInverse)) {
      actuallyRestartRun();
    }
    // Marks the player as rated before opening the store page, so later multiples of 33 skip this
    // prompt. The prompt itself stays open until Nah is pressed.
    if (GUI.Button(new Rect(sw / 2f - 100 + 110, y_offset + 200, 200, 50), "Leave a review", UIBlockButtonInverse)) {
      PlayerPrefs.SetInt("alreadyRated",1);
      Application.OpenURL(appStoreUrl);
    }
  }

  private void promptForBearScreen(float fadeLength) {
    screenShadeMenu.renderer.enabled = true;

    float from = 0;
    float to = 0.65f;
    if (fadeMark < 1) { //fade bit
      fadeMark += Time.deltaTime * fadeLength;
      guiAlpha = Mathf.Lerp(from, to, fadeMark);
    }
    Color myColor = new Color(0, 0, 0, guiAlpha);
    myColor.a = guiAlpha;
    screenShadeMenu.renderer.material.color = myColor;

    GUIStyle UIInverseMenu = new GUIStyle(UIInverse);
    GUIStyle UIInverseMenuBig = new GUIStyle(UIInverse);
    UIInverseMenu.fontSize = 38;
    UIInverseMenuBig.fontSize = 48;
    int y_offset = 400;
    GUI.Label(new Rect(sw / 2f - 200, y_offset - 50, 400, 100), "Play as a bear?", UIInverseMenuBig);
    if (GUI.Button(new Rect(sw / 2f - 100 - 110, y_offset + 200, 200, 50), "No Thanks", UIBlockButtonInverse)) {
      actuallyRestartRun();
    }
    if (GUI.Button(new Rect(sw / 2f - 100 + 110, y_offset + 200, 200, 50), "Unlock Bear", UIBlockButtonInverse)) {
      // The prompt stays up until a purchase event arrives; success and failure both end in
      // actuallyRestartRun.
      ponderBearPurchase();
    }
  }

  int musicInt = 0;
  int bearInt = 0;
  string[] musicDisplay;
  string[] bearDisplay;
  string[] gfxDisplay;

  /// <summary>
  /// Shared by the options screen and the pause screen.
  /// </summary>
  private void showSettings() {
    GUIStyle UIInverseMenu = new GUIStyle(UIInverse);
    UIInverseMenu.fontSize = 38;
    int y_offset = 200;
    int menuItemHeight = 100;//and text
    int btnHeight = 50;//and text
    GUI.Label(new Rect(sw / 2f - 200, 100 + y_offset, 400, menuItemHeight), "Audio", UIInverseMenu);
    if (GUI.Button(new Rect(sw / 2f - 100, 200 + y_offset, 200, btnHeight), musicDisplay[musicInt], UIBlockButtonInverse)) {
      actionToggleMusic();
    }
    GUI.Label(new Rect(sw / 2f - 200, 300 + y_offset, 400, menuItemHeight), "Bear?", UIInverseMenu);
    if (GUI.Button(new Rect(sw / 2f - 100, 400 + y_offset, 200, btnHeight), bearDisplay[bearInt], UIBlockButtonInverse)) {
      // If the bear is not owned, this starts a purchase and purchaseSucceededEvent switches the
      // bear on later; if it is owned, it toggles directly.
      if (PlayerPrefs.GetInt("UnlockedBear") == 0) {
        print("Bear not unlocked yet");
        Debug.Log("preparing to purchase the bear");
        GoogleIAB.purchaseProduct("thebear");
      } else {
        print("Bear unlocked!");
        actionToggleBear();
      }
    }

    if (GUI.Button(new Rect(sw / 2f - 100, 700 + y_offset, 200, btnHeight), "Main Menu", UIBlockButtonInverse)) {
      // Pausing sets timeScale to 0, so it is restored before reloading scene 0. The reload
      // rebuilds this component with its default flags.
      StopAllCoroutines();
      Time.timeScale = 1f;
      Application.LoadLevel(0);
    }

  }

  private void ponderBearPurchase() {
      if (PlayerPrefs.GetInt("UnlockedBear") == 0) {
        print("Bear not unlocked yet");
        Debug.Log("preparing to purchase the bear");
        GoogleIAB.purchaseProduct("thebear");
      } 
  }

  /// <summary>
  /// Alternates anti-aliasing between 0 and 2 samples.
  /// </summary>
  private void actionToggleGfx() {
    if (gfxInt==2) {
      gfxInt = 0;
    } else {
      gfxInt = 2;
    }
    QualitySettings.antiAliasing = gfxInt;
  }

  private void actionToggleMusic() {
    if (musicInt == 1) {
      musicInt = 0;
    } else {
      musicInt = 1;
    }
    // Each source flips its own mute flag, so the two stay in step only if they started in step.
    GameObject.Find("Music").GetComponent<AudioSource>().mute = !GameObject.Find("Music").GetComponent<AudioSource>().mute;
    GameObject.Find("SoundFX").GetComponent<AudioSource>().mute = !GameObject.Find("SoundFX").GetComponent<AudioSource>().mute;
  }

  public void actionToggleBear() {
    Ctrl.playAsBEAR = !Ctrl.playAsBEAR;
    if (Ctrl.playAsBEAR) { bearInt = 1; } else { bearInt = 0; }
    Ctrl.THEBEAR.active = Ctrl.playAsBEAR;
    Ctrl.awakeBear(Ctrl.playAsBEAR);
    // Saved as 1 or 0 to match Ctrl.playAsBEAR after the flip.
    PlayerPrefs.SetInt("PlayingAsBear",bearInt);
  }

  private void mainMenu() {
    if (GUI.Button(new Rect(sw/2f-100, sh*0.53f, 200, 50),"Play Game", UI)) {
      showMainMenu = false;
      print("Play game pressed");
      StartCoroutine(Ctrl.startGame(false));
    }
    if (GUI.Button(new Rect(sw/2f-100, sh*0.63f, 200, 50),"How to Play", UI)) {
      showHowToPlayScreen = true;
      // The shade is toggled rather than set, and the Back button toggles it again, so opening and
      // closing must stay paired.
      screenShadeMenu.renderer.enabled = !screenShadeMenu.renderer.enabled;
    }
    if (GUI.Button(new Rect(sw/2f-100, sh*0.73f, 200, 50),"Options", UI)) {
      showOptionsScreen = true;
      screenShadeMenu.renderer.enabled = !screenShadeMenu.renderer.enabled;
    }
	}

  bool showOptionsScreen = false;
  bool showHowToPlayScreen = false;
  bool showCrashScreen = false;
  bool promptForRating = false;
  bool promptForBear = false;
  bool neverRateAgain = false;

  void optionsScreen() {
    // Fixed shade of 0.75 instead of the fade the overlay screens use.
    Color myColor = new Color(0, 0, 0, 0.75f);
    screenShadeMenu.renderer.material.color = myColor;

    GUIStyle UIInverseMenu = new GUIStyle(UIInverse);
    UIInverseMenu.fontSize = 32;
    UIInverseMenu.alignment = TextAnchor.UpperLeft;
    if (GUI.Button(new Rect(30, 30, 125, 125), "Back", UIInverseMenu)) {
      screenShadeMenu.renderer.enabled = !screenShadeMenu.renderer.enabled;
      showOptionsScreen = false;
    }
    showSettings();
  }

  void howToPlayScreen() {
    Color myColor = new Color(0, 0, 0, 0.75f);
    screenShadeMenu.renderer.material.color = myColor;
    GUIStyle UIInverseMenu = new GUIStyle(UIInverse);
    UIInverseMenu.fontSize = 32;
    UIInverseMenu.alignment = TextAnchor.UpperLeft;
    if (GUI.Button(new Rect(30,30,125,125),"Back",UIInverseMenu)) {
      screenShadeMenu.renderer.enabled = !screenShadeMenu.renderer.enabled;
      showOptionsScreen = false;
      showHowToPlayScreen = false;
    }
    GUIStyle UIInverseMenuBig = new GUIStyle(UIInverse);
    UIInverseMenuBig.fontSize = 38;
    int y_offset = 250;
    GUI.Label(new Rect(sw/2f-200,y_offset,400, 100),"Tap left or right to carve", UIInverseMenuBig);
    GUI.Label(new Rect(sw/2f-200,y_offset+200,400, 100),"Hold taps to carve harder", UIInverseMenuBig);
    GUI.Label(new Rect(sw/2f-200,y_offset+400,400, 100),"Double tap to jump", UIInverseMenuBig);

  }

  void pauseScreen() {
    
    Color myColor = new Color(0, 0, 0, 0.75f);
    screenShadeMenu.renderer.material.color = myColor;
    GUI.Label(new Rect(sw / 2f - 100, 100, 200, 50),"Paused", UIInverse);
    
    showSettings();
  }

  void gameScreen ()	{
    GUIStyle myStyle = UIPauseBtn;
    if (Ctrl.gameIsPaused) {
      myStyle = UIPauseBtnInverse;
    }
    // There is no pause button while crashing, so the game cannot be paused over a crash.
    if (!Ctrl.crashing && GUI.Button(new Rect(0,0,125,125),string.Empty, myStyle)) {
			Time.timeScale = 0f;
			screenShadeMenu.renderer.enabled = !screenShadeMenu.renderer.enabled;
			Ctrl.gameIsPaused = !Ctrl.gameIsPaused;
      Ctrl.pauseToggle(Ctrl.gameIsPaused);
    }
	}

	/// <summary>
	/// Entry point for other code: sets the flag that OnGUI reads to show the crash screen.
	/// </summary>
	public void crashTimeGUI() {
    showCrashScreen = true;
  }

  #region bear
  /// <summary>
  /// Bools are stored as int 1 or 0.
  /// </summary>
  static void SetBool(string name, bool value) {
    PlayerPrefs.SetInt(name, value ? 1 : 0);
  }
  static bool GetBool(string name) {
    return PlayerPrefs.GetInt(name) == 1 ? true : false;
  }

  /// <summary>
  /// HasKey tells a missing key apart from a stored false, since GetInt returns 0 for both.
  /// </summary>
  static bool GetBool(string name, bool defaultValue) {
    if ( PlayerPrefs.HasKey(name) ) {
      return GetBool(name);
    }
    return defaultValue;
  }

  void billingSupportedEvent() {
    Debug.Log("billingSupportedEvent");
  }

  void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
    Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
  }

  void purchaseSucceededEvent(GooglePurchase purchase) {
      Debug.Log("purchaseSucceededEvent: " + purchase);
      // The unlock is saved first and the bear is toggled next. If the purchase came from the
      // crash-time prompt, the run also restarts; otherwise the current screen stays.
      PlayerPrefs.SetInt("UnlockedBear",1);
      actionToggleBear();
      if (promptForBear) {
        actuallyRestartRun();
      }
  }

  void purchaseFailedEvent(string error, int response) {
    Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
    // Any failure restarts the run, whichever screen started the purchase.
    actuallyRestartRun();
  }
  #endregion
}
