/*
 * Shows the results screen after a pit stop: a modal window that slides up from below the screen,
 * the round times of a multi-pit race, a saved top-score board with name entry, and Facebook and
 * Twitter share buttons. Start reads the round state from PlayerPrefs, adds the current PitTimer
 * time, picks the rating text, lays out the window and, when a single pit or a whole race is done,
 * merges the time into the board. OnGUI draws through DoModalWindow each frame. Update drives
 * touch scrolling of the board. Share requests run as coroutines that poll the listener flags
 * until they report success or failure.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class ModalWindowControl : MonoBehaviour
{
	public GUISkin skin;

	public GUITexture modal_bg;

	public Texture popupTexture;

	public Texture standingsTexture;

	public Texture enterNameTexture;

	public Texture playAgainTexture;

	public Texture mainMenuTexture;

	public Texture continueTexture;

	public Texture fbTexture;

	public Texture twitterTexture;

	public Texture checkTexture;

	public Texture gcTexture;

	/// <summary>
	/// Rounds finished, counting the current one. Start loads it as the stored count plus one.
	/// </summary>
	public int pitCount ;

	public int pitTotal ;

	public string lastNameString ;

	public string currentNameString ;

	public float currentPitTime ;

	public string currentPitTime_S ;

	/// <summary>
	/// 0 shows the round summary of a multi-pit race. 1 shows the standings board.
	/// </summary>
	public int windowIndex ;

	private bool nameEntered ;

	private bool viewFinal ;

	private bool isLocal ;

	/// <summary>
	/// One name per board row. The standings loop in DoModalWindow reads 25 entries, so this and
	/// timeString need at least that many.
	/// </summary>
	public string[] nameString ;

	public string[] timeString ;

	public string[] roundTimes_S ;

	public float[] roundTimes ;

	public float timesTotal ;

	public float roundAverage ;

	public string timesTotal_S ;

	public string lbString ;

	public PitTimer PitTimer;

	public Tutorial Tutorial ;

	/// <summary>
	/// Prefix for the PlayerPrefs board keys: empty for a single pit, so each race length keeps its
	/// own board.
	/// </summary>
	private string modeString ;

	private bool endOfRace ;

	private string shareString ;

	private string linkString ;

	public GameObject pitShotOBJ ;

	public bool hasNetwork ;

	private int bWidth ;

	private int bHeight ;

	private Rect standingsButtonRect ;

	private Rect outerWinRect ;

	private Rect innerWinRect ;

	private Rect modalWinRect ;

	private Rect enterNameRect ;

	private Rect playAgainRect ;

	private Rect mainMenuRect ;

	private Rect textRect ;

	private Rect roundTimeRect ;

	private Rect indexRect ;

	private Rect fbRect ;

	private Rect tweetRect ;

	public Rect[] timeRect ;

	public Rect[] nameRect ;

	private Rect scrollRect ;

	/// <summary>
	/// Resting y of the modal window. SetScreen parks the window below the screen and
	/// SlideModalWindow moves it up to this value.
	/// </summary>
	private int yTarget ;

	private Rect tutorialTextRect ;

	private Rect tutorialMainRect ;

	private Rect tutorialPlayRect ;

	private Rect lbRect ;

	public Rect[] checkRect ;

	private Rect gcRect ;

	/// <summary>
	/// Width of a formatted time in style 7 plus half a button, so names start to the right of the
	/// time column.
	/// </summary>
	private float nameRectX ;

	private Rect postStatusRect ;

	public GUIContent timeContent ;

	private bool slid ;

	private float slideF ;

	public int modalWindowID ;

	private Vector2 scrollPos ;

	private TouchScreenKeyboard keyboard ;

	private bool keyboardUP ;

	private bool showTutorial ;

	/// <summary>
	/// While true, OnGUI skips the main window. It is set when a scene load starts or a share is in
	/// progress.
	/// </summary>
	private bool loading ;

	public GameObject loadScreenPFB ;

	private bool canPost;

	private bool canTweet;

	public Facebook Facebook;

	public FacebookEventListener FacebookEventListener;
	
	public TwitterAndroidEventListener TwitterAndroidEventListener ;
	
	public string tweetString ;

	public GameObject pSobj ;

	public PitShotControl PitShotControl;

	private bool showPostCompleted ;

	private bool showPostFailed ;
	 
	private bool showTweetCompleted ;

	private bool showTweetFailed ;
	
	public TimeText TimeText;
	
	public string ratingText ;

	/// <summary>
	/// Board as loaded from PlayerPrefs; a 0 entry marks an empty slot. newRecords and newNames
	/// hold the board after the new time is inserted.
	/// </summary>
	public float[] oldRecords ;

	public float[] newRecords ;

	public string[] newNames ;

	/// <summary>
	/// Number of filled board rows, used to size the scroll content.
	/// </summary>
	private int timesCount ;

	public float mytime ;

	public string mytime_S ;

	/// <summary>
	/// Set once the new time has found its slot while walking the board in checkRecords.
	/// </summary>
	public bool lower ;

	/// <summary>
	/// Board row of the new time, or 100 when it did not place. Row 100 matches no drawn row, so no
	/// row is highlighted.
	/// </summary>
	public int myRank;

	/// <summary>
	/// Loop index and touch state are kept as fields and shared between StatsScrolling and Reset.
	/// </summary>
	private int i ;

	private Touch touch ;

	private int count ;

	private bool selected ;

	private bool dragging ;

	private bool switched ;

	private float scrollStart ;

	private float scrollTarget;

	private float touchDelta ;

	private float touchStart ;

	public virtual void Start()
	{
		canPost = true ;
		canTweet = true ;
		TouchScreenKeyboard.hideInput = false ;
		// Missing keys read back as 0 or an empty string, so a first run starts at pitCount 1 with
		// no saved name.
		PlayerPrefs.SetInt("Tutorial", 0);
		hasNetwork = CheckNetwork();
		pitCount = PlayerPrefs.GetInt("pitCount") + 1;
		pitTotal = PlayerPrefs.GetInt("pitTotal");
		lastNameString = PlayerPrefs.GetString("lastNameString");
		currentNameString = lastNameString;
		currentPitTime = PitTimer.currentTime;
		currentPitTime_S = PitTimer.s_timetext;
		// A single pit has no round summary, so the window opens straight on the standings.
		if(pitTotal == 1)
		{
			lbString = "Single Pit";
			modeString = string.Empty;
			viewFinal = true;
			ChangeWindowIndex();
		}
		else if(pitTotal == 3)
		{
			lbString = "3 Pit Race";
			modeString = "threePit_";
		}
		else if(pitTotal == 5)
		{
			lbString = "5 Pit Race";
			modeString = "fivePit_";
		}
		// Only the round at the stored count gets the current time; the others come from
		// PlayerPrefs. For example, with pitTotal 3 and a stored count of 1, slot 1 takes this
		// pit's time and slots 0 and 2 are loaded. Deleted slots read as 0 and add nothing to the
		// total.
		for(int i = 0; i < pitTotal; i++)
		{
			if(PlayerPrefs.GetInt("pitCount") == i)
			{
				roundTimes_S[i] = currentPitTime_S;
				PlayerPrefs.SetString("roundTimes_S" + i, currentPitTime_S);
				roundTimes[i] = currentPitTime;
				PlayerPrefs.SetFloat("roundTimes" + i, currentPitTime);
			}
			else
			{
				roundTimes_S[i] = PlayerPrefs.GetString("roundTimes_S" + i);
				roundTimes[i] = PlayerPrefs.GetFloat("roundTimes" + i);
			}
			timesTotal += roundTimes[i];
		}
		timesTotal_S = outReadableTime(timesTotal);
		isLocal = true;
		if(Tutorial.tutON == 0)
		{
			GetText(false);
			showTutorial = false;
		}
		else
		{
			GetText(true);
			showTutorial = true;
		}
		// SetScreen has to run before getOldRecords, because it rebuilds innerWinRect and sets
		// bHeight, and getOldRecords then sizes the scroll content from both.
		SetScreen();
		if(modeString == string.Empty)
			getOldRecords(currentPitTime, currentPitTime_S);
		else
		{
			// In a multi-pit race the board gets only the race total, and only after the last
			// round.
			if(pitCount >= pitTotal)
			{
				endOfRace = true;
				getOldRecords(timesTotal, timesTotal_S);
			}
		}
		// The share text depends on the saved car choice and on the race length. SpawnPostObject
		// appends linkString to the Facebook text.
		if(PlayerPrefs.GetInt("carIndex") == 0)
		{
			if(pitTotal == 1)
			{
				shareString = " I finished a pit stop in the Breast Cancer Awareness car in " + currentPitTime_S + " seconds!  Learn more about @NationalBreastCancer at www.NBCF.org.";
				tweetString = "Finished a @GalviRioPCT pit stop in the Breast Cancer  Awareness Car! www.NBCF.org  #GalviRioChallenge #BreastCancer @NBCF ";
			}
			else if(pitTotal == 3)
			{
				shareString = " I finished 3 pit stops in the Breast Cancer Awareness car in " + timesTotal_S + " seconds!  Learn more about @NationalBreastCancer at www.NBCF.org.";
				tweetString = "Finished 3 @GalviRioPCT pit stops in the Breast Cancer  Awareness Car! www.NBCF.org  #GalviRioChallenge #BreastCancer @NBCF";
			}
			else if(pitTotal == 5)
			{
				shareString = " I finished 5 pit stops in the Breast Cancer Awareness car in " + timesTotal_S + " seconds!  Learn more about @NationalBreastCancer at www.NBCF.org.";
				tweetString = "Finished 5 @GalviRioPCT pit stops in the Breast Cancer  Awareness Car! www.NBCF.org  #GalviRioChallenge #BreastCancer @NBCF";
			}
			linkString = "http://www.facebook.com/GalviRioPCT";
		}
		else
		{
			if(pitTotal == 1)
			{
				shareString = " I finished a pit stop in " + currentPitTime_S + " seconds!  Can you finish faster or will you just stall?";
				tweetString = "Finished a @GalviRioPCT pit stop in " + currentPitTime_S + " seconds! Can you beat that?\n" + "http://bit.ly/O4ZGMy #GalviRioChallenge";
			}
			else if(pitTotal == 3)
			{
				shareString = " I finished 3 pit stops in " + timesTotal_S + " seconds!  Can you finish faster or will you just stall?";
				tweetString = "Finished 3 @GalviRioPCT pit stops in " + timesTotal_S + " seconds! Can you beat that?\n" + "http://bit.ly/O4ZGMy #GalviRioChallenge";
			}
			else if(pitTotal == 5)
			{
				shareString = " I finished 5 pit stops in " + timesTotal_S + " seconds!  Can you finish faster or will you just stall?";
				tweetString = "Finished 5 @GalviRioPCT pit stops in " + timesTotal_S + " seconds! Can you beat that?\n" + "http://bit.ly/O4ZGMy #GalviRioChallenge";
			}
			linkString = "http://www.facebook.com/GalviRioPCT";
		}
	}

	public virtual bool CheckNetwork()
	{
		// Any reachability, carrier or local network, counts. The result is read once in Start and
		// gates the share buttons.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public virtual void SetScreen()
	{
		// Every layout size is a multiple of an eighth of the screen. The integer division drops
		// any remainder.
		bWidth = Screen.width/8;
		bHeight = Screen.height/8;
		timeContent.text = "0:00:000";
		Rect inset = modal_bg.pixelInset;
		inset.y = 0;
		inset.height = Screen.height;
		// The background fills the full height at 1.7778 times that width and is centred, so on a
		// 1920x1080 screen it is 1920 wide at x 0.
		inset.width = Screen.height * 1.7778f;
		inset.x = Screen.width/2 - inset.width/2;
		modal_bg.pixelInset = inset;
		nameRectX = skin.customStyles[7].CalcSize (timeContent).x + bWidth/2;
		// The window is bHeight*7.6 tall and 1.294 times as wide, centred horizontally. On
		// 1920x1080, bHeight is 135, so it is about 1327.6 by 1026 at x about 296.2.
		modalWinRect = new Rect(Screen.width/2 - bHeight*3.8f*1.294f, bHeight*0.4f, bHeight*7.6f*1.294f, bHeight*7.6f);
		tutorialTextRect = new Rect(bHeight/2, 0, bHeight*8.8344f, bHeight*5);
		yTarget = (int) modalWinRect.y;
		// Parks the window below the screen so the slide starts off-screen.
		modalWinRect.y = Screen.height + bHeight*7.6f;
		outerWinRect = new Rect(bHeight*0.125f, bHeight*1.5f, bWidth*3, bHeight*4);
		innerWinRect = new Rect(0, 0, bWidth*3, bHeight*12.5f);
		scrollRect = new Rect(modalWinRect.x + outerWinRect.x, bHeight*3.1f, bWidth*3, bHeight*4);
		standingsButtonRect = new Rect(bHeight*0.375f, bHeight/4, bHeight*3, bHeight*0.75f);
		lbRect = new Rect(bHeight*0.5f, bHeight*1, bHeight*3, bHeight*1);
		for(int i = 0; i < timeRect.Length; i++)
		{
			// Rows are half a button tall. Rect i sits i rows down inside the scroll view, so the
			// row count is limited by the length of these arrays.
			timeRect[i] = new Rect(bWidth*0.625f, (bHeight/2)*i, 0, (bHeight/2));
			nameRect[i] = new Rect(((bWidth*0.625f)+nameRectX), (bHeight/2)*i, bWidth*3, bHeight/2);
		}
		indexRect = new Rect(bHeight/4, 0, bWidth/4, bHeight/2);
		enterNameRect = new Rect(bWidth*0.5f, bHeight*6, bHeight*3.459f, bHeight*0.75f); 
		playAgainRect = new Rect(bHeight*5.125f, bHeight*4.75f, bHeight*3.459f, bHeight*0.75f);
		mainMenuRect = new Rect(bHeight*5.125f, bHeight*5.75f, bHeight*3.459f, bHeight*0.75f);
		tutorialPlayRect = new Rect(bHeight*3.1672f, bHeight*4.75f, bHeight*3.459f, bHeight*0.75f);
		tutorialMainRect = new Rect(bHeight*3.1672f, bHeight*5.75f, bHeight*3.459f, bHeight*0.75f);
		roundTimeRect = new Rect(bHeight*5.125f, bHeight*1f, bHeight*3.459f, bHeight*1);
		gcRect = new Rect((standingsButtonRect.x+standingsButtonRect.width+bHeight*0.125f), standingsButtonRect.y, bHeight*0.75f, bHeight*0.75f);
		fbRect = new Rect(modalWinRect.width-bHeight*1.125f, bHeight*1.125f, bHeight*0.75f, bHeight*0.75f);
		checkRect[0] = new Rect(fbRect.x + fbRect.width*0.75f, fbRect.y + fbRect.height*0.25f, bHeight*0.375f, bHeight*0.375f);
		tweetRect = new Rect(modalWinRect.width-bHeight*1.125f, bHeight*2.125f, bHeight*0.75f, bHeight*0.75f);
		checkRect[1] = new Rect(tweetRect.x + tweetRect.width*0.75f, tweetRect.y + tweetRect.height*0.25f, bHeight*0.375f, bHeight*0.375f);
		textRect = new Rect(bHeight*5.125f, bHeight*2.75f, bHeight*3.459f, bHeight*1);
		postStatusRect = new Rect(0, 0, modalWinRect.width, modalWinRect.height);
		// The window style background is the popup texture. OnGUI assigns this skin before every
		// window is drawn.
		skin.window.normal.background = popupTexture as Texture2D ;
		modal_bg.enabled = true;
		StartCoroutine(SlideModalWindow());
	}

	/// <summary>
	/// Each pass lerps from the current y, not from the start, with a factor that grows by 16 times
	/// the frame time. The window eases in and reaches its target in roughly a sixteenth of a
	/// second. At slideF 1 it snaps to yTarget and the loop ends.
	/// </summary>
	public virtual IEnumerator SlideModalWindow()
	{
		while(!slid){
			if(slideF < 1){
				slideF += Time.deltaTime*16;
			}
			else{
				slideF = 1;
				slid = true;
				modalWinRect.y = yTarget;
			}
			modalWinRect.y = Mathf.Lerp(modalWinRect.y,yTarget,slideF);
			yield return new WaitForSeconds(Time.deltaTime/8);
			yield return null;
		}
	}

	public virtual void completionHandler(string error, object result)
	{
		// Reports a failure to the log, or otherwise passes the result to ResultLogger.
		if(error != null)
			Debug.LogError(error);
		else
			ResultLogger.logObject(result);
	}

	public virtual void OnGUI()
	{
		GUI.skin = skin ;
		// GUI.Window returns the rect it drew, and storing it keeps the slide position current.
		if(!loading)
			modalWinRect = GUI.Window(modalWindowID, modalWinRect, DoModalWindow, string.Empty);
		// The status window reuses the main rect and is drawn even while loading, because a failed
		// share sets loading.
		if(showPostFailed || showTweetFailed)
			GUI.Window(1, modalWinRect, DoModalWindow, string.Empty);
	}

	public virtual void ChangeWindowIndex()
	{
		windowIndex = 1 ;
	}

	public virtual void DoModalWindow(int windowID)
	{
		if(windowID == 0)
		{
			if(showTutorial)
			{
				GUI.Label(tutorialTextRect, ratingText, skin.customStyles[9]);
				// Style 5 is shared by every image button. Its background is swapped just before
				// each button, so each button draws with the texture set right above it.
				skin.customStyles[5].normal.background = playAgainTexture as Texture2D;
				if(GUI.Button(tutorialPlayRect, string.Empty, skin.customStyles[5]))
				{
					loading = true;
					Instantiate(loadScreenPFB, new Vector3(0, 0, 2), Quaternion.identity);
					Application.LoadLevel("Level_Arcade");
				}
				skin.customStyles[5].normal.background = mainMenuTexture as Texture2D;
				if(GUI.Button(tutorialMainRect, string.Empty, skin.customStyles[5]))
				{
					loading = true;
					Instantiate(loadScreenPFB, new Vector3(0, 0, 2), Quaternion.identity);
					Application.LoadLevel("MainMenu");
				}
				// Updated after drawing, so a change to the tutorial text shows on the next GUI
				// pass.
				ratingText = Tutorial.htext;
			}
			else
			{
				GUI.DrawTexture(standingsButtonRect, standingsTexture);
				GUI.Label(lbRect, lbString, skin.customStyles[11]);
				if(windowIndex == 1)
				{
					scrollPos = GUI.BeginScrollView(outerWinRect, scrollPos, innerWinRect);
					for(int i = 0; i < 25; i++)
					{
						if(i == myRank)
						{
							// Styles 7 and 8 are shared, so the colour is set for every row and
							// restored after the loop. Otherwise red would carry over to later
							// labels.
							skin.customStyles[7].normal.textColor = Color.red;
							skin.customStyles[8].normal.textColor = Color.red;
						}
						else
						{
							skin.customStyles[7].normal.textColor = Color.white;
							skin.customStyles[8].normal.textColor = Color.white;
						}
						indexRect.y = (bHeight/2)*i;
						GUI.Label(indexRect, (i+1) + ":", skin.customStyles[8]);
						GUI.Label(nameRect[i], nameString[i] , skin.customStyles[7]);
						GUI.Label(timeRect[i], timeString[i], skin.customStyles[7]);
					}
					skin.customStyles[7].normal.textColor = Color.white;
					skin.customStyles[8].normal.textColor = Color.white;
					GUI.EndScrollView();
					// A time that missed the board (myRank 100) has no row to name.
					if(!nameEntered && myRank < nameString.Length)
					{
						if(keyboard == null)
						{
							// Cleared while no keyboard is open, so the commit on close below only
							// fires after the newly opened keyboard has actually been shown.
							keyboardUP = false;
							skin.customStyles[5].normal.background = enterNameTexture as Texture2D;
							if(GUI.Button(enterNameRect, string.Empty, skin.customStyles[5]))
							{
								keyboard = TouchScreenKeyboard.Open(currentNameString, TouchScreenKeyboardType.ASCIICapable, false, false, false, false, lastNameString);
								keyboard.text = currentNameString ;
							}
						}
						else
						{
							// The name is committed either when the keyboard reports done or when
							// it closes after having been shown (keyboardUP). The rank's slot is
							// then saved under the mode key.
							if(TouchScreenKeyboard.visible)
							{
								keyboardUP = true;
								currentNameString = keyboard.text ;
								// Copies the typed text into the row on each pass, so the board
								// shows the name as it is typed.
								nameString[myRank] = currentNameString;
								if(keyboard.done == true)
								{
									keyboard = null;
									nameEntered = true;
									PlayerPrefs.SetString("lastNameString", currentNameString);
									nameString[myRank] = currentNameString ;
									PlayerPrefs.SetString(modeString + "nameString" + myRank, currentNameString);
								}							
							}
							else
							{
								if(keyboardUP)
								{
									keyboard = null;
									nameEntered = true;
									PlayerPrefs.SetString("lastNameString", currentNameString);
									nameString[myRank] = currentNameString ;
									PlayerPrefs.SetString(modeString + "nameString" + myRank, currentNameString);
								}
							}
						}
					}
					// hasNetwork is checked only in Start, so a connection gained later does not
					// bring the share buttons back.
					if(hasNetwork)
					{
						if(canPost)
						{
							// The check mark is drawn over the corner of the button once the
							// listener reports a completed share.
							if(FacebookEventListener.didPost)
								GUI.DrawTexture(checkRect[0], checkTexture);
							skin.customStyles[5].normal.background = fbTexture as Texture2D;
							if(GUI.Button(fbRect, string.Empty, skin.customStyles[5]))
								CheckFBsession();
						}
						if(canTweet)
						{
							if(TwitterAndroidEventListener.didTweet)
								GUI.DrawTexture(checkRect[1], checkTexture);
							skin.customStyles[5].normal.background = twitterTexture as Texture2D;
							if(GUI.Button(tweetRect, string.Empty, skin.customStyles[5]))
							{
								// Hides the button right away so repeated taps cannot queue more
								// tweets. WaitForTweet turns it back on after a failure.
								canTweet = false;
								CheckTwitterLogged();
							}
						}
					}
					skin.customStyles[5].normal.background = playAgainTexture as Texture2D;
					if(GUI.Button(playAgainRect, string.Empty, skin.customStyles[5]))
					{
						// The count and round times are cleared so the next Start begins a new
						// race. The board itself is kept.
						PlayerPrefs.SetInt("pitCount", 0);
						ResetRoundTimes();
						loading = true;
						Instantiate(loadScreenPFB, new Vector3(0, 0, 2), Quaternion.identity);
						Application.LoadLevel("Level_Arcade");
					}
					skin.customStyles[5].normal.background = mainMenuTexture as Texture2D;
					if(GUI.Button(mainMenuRect, string.Empty, skin.customStyles[5]))
					{
						loading = true;
						Instantiate(loadScreenPFB, new Vector3(0, 0, 2), Quaternion.identity);
						Application.LoadLevel("MainMenu");
					}
					if(pitTotal == 1)
						GUI.Label(roundTimeRect, currentPitTime_S , skin.customStyles[10]);
					else
						GUI.Label (roundTimeRect, timesTotal_S, skin.customStyles[10]);
					GUI.Label(textRect, ratingText, skin.customStyles[9]);
				}
				else
				{
					scrollPos = GUI.BeginScrollView(outerWinRect, scrollPos, innerWinRect);
					// Lists only the rounds done so far. The total goes in row 6, so timeRect
					// needs at least seven entries.
					for(int i = 0; i < pitCount; i++)
					{
						indexRect.y = (bHeight/2)*i;
						GUI.Label(indexRect, (i+1) + ":", skin.customStyles[7]);
						GUI.Label(timeRect[i], roundTimes_S[i], skin.customStyles[7]);
					}
					indexRect.y = bHeight*3;
					GUI.Label (timeRect[6], "Total: " + timesTotal_S, skin.customStyles[7]);
					GUI.EndScrollView();
					skin.customStyles[5].normal.background = continueTexture as Texture2D;
					if(GUI.Button(playAgainRect, string.Empty, skin.customStyles[5]))
					{
						// Stores this round's count, which the next Start reads and raises by one.
						// For example, after the first of three pits it stores 1, and the next
						// Start records its time in slot 1. After the last round the board has
						// already been merged in Start, so the button just switches to the
						// standings.
						if(!endOfRace)
						{
							loading = true;
							PlayerPrefs.SetInt("pitCount", pitCount);
							Instantiate(loadScreenPFB, new Vector3(0, 0, 2), Quaternion.identity);
							Application.LoadLevel("Level_Arcade");
						}
						else
							ChangeWindowIndex();
					}
					skin.customStyles[5].normal.background = mainMenuTexture as Texture2D;
					if(GUI.Button(mainMenuRect, string.Empty, skin.customStyles[5]))
					{
						loading = true;
						Instantiate(loadScreenPFB, new Vector3(0, 0, 2), Quaternion.identity);
						Application.LoadLevel("MainMenu");
					}
					GUI.Label (roundTimeRect, timesTotal_S, skin.customStyles[10]);
					if(pitCount < pitTotal)
						GUI.Label(textRect, "Ready for the next pit?", skin.customStyles[9]);
					else
						GUI.Label(textRect, "You finished the race!", skin.customStyles[9]);
				}
			}
		}
		// Window ID 1 only draws status messages. OnGUI opens it while a failed share is shown.
		if(windowID == 1)
		{
			if(showPostCompleted)
				GUI.Label(postStatusRect, "Your time has been posted!\nThanks for sharing!", skin.customStyles[14]);
			if(showTweetCompleted)
				GUI.Label(postStatusRect, "Your time has been tweeted!\nThanks for sharing!", skin.customStyles[14]);
			if(showPostFailed)
				GUI.Label(postStatusRect, "Your post was unsuccessful.\nPlease try again.", skin.customStyles[14]);
			if(showTweetFailed)
				GUI.Label(postStatusRect, "Your tweet was unsuccessful.\nPlease try again.", skin.customStyles[14]);
		}
	}

	public virtual void CheckTwitterLogged()
	{
		// WaitForTweet is started before the post, so it is already polling when the listener
		// flags change.
		if(TwitterAndroid.isLoggedIn())
		{
			canTweet = false;
			StartCoroutine(WaitForTweet());
			TwitterAndroid.postUpdate(tweetString);
		}
		else
		{
			// After the login dialog, the post goes out from the coroutine once the listener
			// reports login.
			StartCoroutine(WaitForTwitterLogin());
			TwitterAndroid.showLoginDialog();
		}
	}

	public virtual IEnumerator WaitForTwitterLogin()
	{
		while(!TwitterAndroidEventListener.didLogin)
			yield return null;
		StartCoroutine(WaitForTweet());
		TwitterAndroid.postUpdate(tweetString);
	}

	public virtual void CheckFBsession()
	{
		if(FacebookAndroid.isSessionValid())
			SpawnPostObject(false);
		else
		{
			// Requests only the publish_stream permission.
			string[] perms = { "publish_stream" };
			// Cleared first so a login flag left from an earlier session does not end
			// WaitForFBLogin at once.
			FacebookEventListener.didLogin = false ;
			FacebookAndroid.loginWithRequestedPermissions(perms);
			StartCoroutine(WaitForFBLogin());
		}
	}

	/// <summary>
	/// isTweet selects Twitter (true) or Facebook (false). The listener's fail and success flags are
	/// reset before waiting, so stale results from a previous share do not end the wait early.
	/// </summary>
	public virtual void SpawnPostObject(bool isTweet)
	{
		// Hides the main window while the shot object handles the post.
		loading = true;
		if(isTweet == false)
		{
			FacebookEventListener.didFail = false;
			FacebookEventListener.didPost = false;
			canPost = false ;
		}
		else
		{
			TwitterAndroidEventListener.didFail = false ;
			TwitterAndroidEventListener.didTweet = false ;
			canTweet = false ;
			StartCoroutine (WaitForTweet());
		}
		// The spawned object gets the share text, the time to show (single pit time or race total)
		// and the target network.
		pSobj = Instantiate(pitShotOBJ, Vector3.zero, Quaternion.identity) as GameObject;
		PitShotControl = pSobj.GetComponent("PitShotControl") as PitShotControl;
		PitShotControl.postString = shareString + "\n" + linkString;
		if(pitTotal == 1)
			PitShotControl.pitTime_S = currentPitTime_S;
		else
			PitShotControl.pitTime_S = timesTotal_S;
		PitShotControl.isTweet = isTweet;
		if(isTweet == false)
			StartCoroutine(WaitForPost());
	}

	public virtual IEnumerator WaitForPost()
	{
		// A destroyed object compares equal to null in Unity, so the loop ends when the shot
		// object removes itself. Leaving without a fail flag counts as a successful post.
		while(pSobj != null)
		{
			if(FacebookEventListener.didFail)
			{
				// The failure message shows for two seconds, then the window and the button come
				// back so the user can retry.
				showPostFailed = true;
				yield return new WaitForSeconds(2);
				showPostFailed = false;
				loading = false;
				canPost = true;
				yield break;
			}
			yield return null;
		}
		ratingText = "Your time has been posted!\nThanks for sharing!";
		loading = false;
	}

	public virtual IEnumerator WaitForTweet()
	{
		// Ends on the listener's tweet flag. On failure it clears the listener's fail flag itself,
		// so a retry does not fail at once on the old value.
		while(!TwitterAndroidEventListener.didTweet)
		{
			if(TwitterAndroidEventListener.didFail)
			{
				showTweetFailed = true;
				yield return new WaitForSeconds(2);
				showTweetFailed = false;
				loading = false;
				canTweet = true;
				TwitterAndroidEventListener.didFail = false;
				yield break;
			}
			yield return null;
		}
		ratingText = "Your time has been tweeted!\nThanks for sharing!";
		loading = false;
	}

	public virtual IEnumerator WaitForFBLogin()
	{
		while(!FacebookEventListener.didLogin)
			yield return null;
		SpawnPostObject(false);
	}

	public virtual void ResetRoundTimes()
	{
		// Five slots cover the longest race, so every stored round is removed whatever the race
		// length.
		for(int i = 0; i < 5; i++)
		{
			PlayerPrefs.DeleteKey("roundTimes_S" + i);
			PlayerPrefs.DeleteKey("roundTimes" + i);
		}
	}

	public virtual void GetText(bool isTutorial)
	{
		// Range with int bounds excludes the maximum, giving 0 to 4, so each TimeText array needs
		// five entries.
		int rand = UnityEngine.Random.Range(0, 5);
		if(!isTutorial)
		{
			textRect = new Rect(bWidth*4, bWidth/2, bWidth*2.5f, bWidth*2);
			// Thresholds scale by pit count, so they apply to average time per pit. For example, 3
			// pits totalling 32.1 seconds fall under 33 (11 × 3) and use the "eleven" texts.
			if(timesTotal < 10.5f*pitTotal)
				ratingText = TimeText.tenFive[rand];
			else if(timesTotal < 11*pitTotal)
				ratingText = TimeText.eleven[rand];
			else if(timesTotal < 12*pitTotal)
				ratingText = TimeText.twelve[rand];
			else if(timesTotal < 13*pitTotal)
				ratingText = "Congratulations!\nYou are a true Pit Crew Titan!";
			else if(timesTotal < 14*pitTotal)
			{
				if(pitTotal == 1)
					ratingText = "Great pit!";
				else
					ratingText = "Great pitting!";
			}
			else if(timesTotal < 16*pitTotal)
			{
				if(pitTotal == 1)
					ratingText = "Good pit.  See if you can shave off another second or two.";
				else
					ratingText = "Good pits.  See if you can shave off another second or two.";
			}
			else if(timesTotal < 18*pitTotal)
				ratingText = "Not bad.  The driver should be able to make up for the lost time.";
			else if(timesTotal < 22*pitTotal)
				ratingText = "Not bad for a beginner.\n\nKeep practicing.";
			else if(timesTotal < 25*pitTotal)
			{
				if(pitTotal == 1)
					ratingText = "A pit time like that probably won't cost you the race.\n\nIt won't win it for you either.";
				else
					ratingText = "Pit times like those probably won't cost you the race.\n\nThey won't win it for you either.";
			}
			else if(timesTotal < 30*pitTotal)
			{
				if(pitTotal == 1)
					ratingText = "Did you fall asleep during that pit stop?";
				else
					ratingText = "Did you fall asleep during that pit race?";
			}
			else if(timesTotal < 45*pitTotal)
				ratingText = "It might be time to consider a different line of work.  \n\nMaybe something not so fast-paced.";
			else if(timesTotal < 60*pitTotal)
				ratingText = "Sorry, I must have dozed off.  \n\nAre you finished yet?";
			else
				ratingText = "Well you finished the pit stop... \n\nUnfortunately the race is over and everyone else already went home.";
		}
		else
			ratingText = Tutorial.htext;
	}

	/// <summary>
	/// Loads the board for the current mode and counts filled rows before the insert. For example,
	/// stored times 10.2, 11.5 and then 0 give timesCount 2.
	/// </summary>
	public virtual void getOldRecords(float checkTime, string checkTime_S)
	{
		bool zeroFound = false ;
		// A full board has no empty slot: the new entry pushes the last one off, so the list keeps
		// its oldRecords.Length rows.
		timesCount = oldRecords.Length - 1;
		for(int i = 0; i < oldRecords.Length; i++)
		{
			oldRecords[i] = PlayerPrefs.GetFloat(modeString + "ftime" + i);
			nameString[i] = PlayerPrefs.GetString(modeString + "nameString" + i);
			if(!zeroFound)
			{
				if(oldRecords[i] == 0)
				{
					// Only the first zero sets the count, so filled rows must form a block at the
					// top, as setRecords leaves them.
					timesCount = i;
					zeroFound = true;
				}
			}
		}
		// Two filled rows make the content one button tall. checkRecords then adds one row for the
		// new entry.
		innerWinRect.height = (bHeight/2)*(timesCount);
		checkRecords(checkTime, checkTime_S);
	}

	/// <summary>
	/// Builds the new board in one pass. Slots before the insert copy straight across, the first
	/// slot whose time is slower or empty takes the new time, and every later slot takes the
	/// previous old entry, so the last old entry drops off. For example, old 10, 12, 15, 0 with
	/// time 11 give 10, 11, 12, 15 and myRank 1.
	/// </summary>
	public virtual void checkRecords(float checkTime, string checkTime_S)
	{
		 bool overZero = false ;

		mytime = checkTime;
		mytime_S = checkTime_S;
		for(int i = 0; i < oldRecords.Length; i++)
		{
			if(!lower)
			{
				if(mytime < oldRecords[i] || oldRecords[i] == 0)
				{
					lower = true ;
					newRecords[i] = mytime;
					newNames[i] = currentNameString;
					myRank = i;
				}
				else
				{
					newRecords[i] = oldRecords[i];
					newNames[i] = nameString[i];
				}
			}
			else
			{
				if(i > 0)
				{
					newRecords[i] = oldRecords[i-1];
					newNames[i] = nameString[i-1];
				}
				else
				{
					overZero = true ;
					newRecords[i] = oldRecords[0];
					newNames[i] = nameString[0];
				}
			}
			if(!overZero)
				innerWinRect.height = (bHeight/2)*((timesCount)+1);
		}

		if(!lower)
			myRank = 100;

		// The board is saved only outside the tutorial. In the tutorial timeString stays unfilled
		// and the board is not changed.
		if(Tutorial.tutON == 0)
			setRecords();
	}

	/// <summary>
	/// Writes every row back under the mode's keys and fills the display strings. Empty slots show
	/// a dash placeholder instead of 0.
	/// </summary>
	public virtual void setRecords()
	{
		for(int i = 0; i < oldRecords.Length; i++)
		{
			PlayerPrefs.SetFloat(modeString + "ftime" + i, newRecords[i]);
			PlayerPrefs.SetString(modeString + "nameString" + i, newNames[i]);
			if(newRecords[i] > 0)
				timeString[i] = outReadableTime(newRecords[i]);
			else
				timeString[i] = "-:--:--" ;
			nameString[i] = newNames[i];
		}
	}

	/// <summary>
	/// Unity also calls a method named Reset in the editor when the component is reset. Here it
	/// only clears the drag, and scrollTarget keeps its last value so the view settles there.
	/// </summary>
	public virtual void Reset()
	{
		dragging = false;
		touchDelta = 0;
	}

	public virtual void Update()
	{
		StatsScrolling();
	}

	public virtual void StatsScrolling()
	{
		count = Input.touchCount ;
		if(count == 0 && dragging)
			Reset() ;
		// A touch counts only if it began inside scrollRect. Its vertical travel times 1.5 moves
		// the scroll position from where it was at touch start.
		for(i = 0; i < count; i++)
		{
			touch = Input.GetTouch(i) ;
			if(touch.phase == TouchPhase.Began && scrollRect.Contains(touch.position))
			{
				touchStart = touch.position.y;
				touchDelta = 0 ;
				scrollStart = scrollPos.y;
			}
			if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				if(scrollRect.Contains(touch.position))
				{
					touchDelta = touch.position.y - touchStart;
					dragging = true ;
				}
			}
		}
		if(dragging)
		{
			// Screen y grows upward and scroll y grows downward, so pushing a finger up shows
			// lower rows. For example, a start of 0 with a 100-pixel upward drag gives a target of
			// 150, clamped to the content height.
			scrollTarget = Mathf.Clamp(scrollStart + (touchDelta * 1.5f), 0, innerWinRect.height);
		}
		// Smooths toward the target every frame, including after release.
		scrollPos.y = Mathf.Lerp(scrollPos.y, scrollTarget, (Time.deltaTime * 8));
	}

	/// <summary>
	/// Formats seconds as minutes:seconds:fraction. Minutes are not padded and seconds are padded
	/// to two digits. Under ten minutes the fraction has three digits, so 75.5 gives "1:15:500".
	/// From ten minutes on it has two digits, so 612.25 gives "10:12:25".
	/// </summary>
	public virtual string outReadableTime(float fl_time_fp)
	{
		float fp_time_cen;
		string fp_time_sec_S;
		string milsec;
		float fp_time_sec = Mathf.FloorToInt(fl_time_fp);
		float fp_time_min = Mathf.FloorToInt(fp_time_sec/60);
		float fp_time_sec2 = fp_time_sec - (fp_time_min*60);
		if(fp_time_sec2 < 10)
			fp_time_sec_S = "0" + fp_time_sec2;
		else
			fp_time_sec_S = string.Empty + fp_time_sec2;
		if(fp_time_min < 10)
		{
			// The fraction is floored rather than rounded, so a time never shows faster than it
			// was.
			fp_time_cen = (fl_time_fp - fp_time_sec)*1000;
			fp_time_cen = Mathf.FloorToInt(fp_time_cen);
			if(fp_time_cen < 10)
				milsec = "00" + fp_time_cen;
			else if(fp_time_cen < 100)
				milsec = "0" + fp_time_cen;
			else if(fp_time_cen < 1000)
				milsec = string.Empty + fp_time_cen;
			else
				milsec = "000";
		}
		else
		{
			fp_time_cen = (fl_time_fp - fp_time_sec)*100;
			fp_time_cen = Mathf.FloorToInt(fp_time_cen);
			if(fp_time_cen < 10)
				milsec = "0" + fp_time_cen;
			else if(fp_time_cen < 100)
				milsec = string.Empty + fp_time_cen;
			else
				milsec = "00";
		}
		return fp_time_min + ":" + fp_time_sec_S + ":" + milsec;
	}

	public virtual void Main()
	{
	}
}
