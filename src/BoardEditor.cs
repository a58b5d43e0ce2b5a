/*
 * Runs a level editor for a tile board, kept as one static instance. Clicks on the focused tab
 * apply the active tool, which a toolbar button picks through SetOperation. Every physics step
 * FixedUpdate counts the board's visible tabs and obstacles into Board.board.Info and refreshes
 * the labels and star thresholds. The button handlers change level settings in that same Info,
 * save it through BoardSaveLoad, or move to the next or prior saved level. A Level of -1 marks a
 * board that has never been saved, so saving, browsing and playing it open the Save As dialog
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoardEditor : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. SetAvailableTokens, EditorNew and SaveOk check it before calling
	/// UpdateBoardObjectives.
	/// </summary>
	public static BoardEditor	instance;
	/// <summary>
	/// Set to true at the end of Start, once a board has been loaded or created. Nothing in this
	/// class sets it back to false.
	/// </summary>
	public static bool			Running;

	/// <summary>
	/// Tool that Update applies to the focused tab on a left or right click. SetOperation chooses
	/// it from the name of the pressed button.
	/// </summary>
	public EditorOperation		ActiveOperation;
	public Board				Board;
	/// <summary>
	/// Set by SetOperation so that the click on a tool button is not also applied to a tab. Update
	/// skips the edit step while it is true and then clears it at the end of the frame.
	/// </summary>
	public bool					IgnoreClick;
	/// <summary>
	/// Last tab a held mouse button was applied to. Dragging over the board edits each tab once per
	/// press, and the field is cleared to null when no button is held.
	/// </summary>
	public BoardTab				LastTabEdited;
	public BoardTab				LastTabFocused;

	public Dialog				formLoad;
	public Dialog				formSave;

	[Header("ScoreStarTime")]
	public RectTransform		PanelStarsMoves;
	public RectTransform		PanelStarsTime;
	public TextMeshProUGUI		labelStarMoves;
	public TextMeshProUGUI		labelStarTime;
	public Toggle				cbAutoCalculate;
	public Toggle				cbAutoCalculateTime;
	public TextMeshProUGUI		labelMovimentsLimitValue;
	public TextMeshProUGUI		labelTimeLimitValue;
	/// <summary>
	/// True while the time limit is typed from the keyboard. Update then makes the time label blink
	/// and reads digits into EditingTimeText.
	/// </summary>
	public bool					EditingTime = false;
	public TextMeshProUGUI		label1Star;
	public TextMeshProUGUI		label2Star;
	public TextMeshProUGUI		label3Star;
	public TextMeshProUGUI		label1StarTime;
	public TextMeshProUGUI		label2StarTime;
	public TextMeshProUGUI		label3StarTime;

	[Header("Editor")]
	public Toggle				Key1;
	public Toggle				Key2;
	public Toggle				Key3;
	public Toggle				Key4;
	/// <summary>
	/// Digits typed so far for the time limit. EditTime and the Return key reset it to empty.
	/// </summary>
	public string				EditingTimeText = "";

	[Header("Runtime")]
	public TextMeshProUGUI		labelLevelCasualExpert;
	public TextMeshProUGUI		labelLevelSaved;
	public TextMeshProUGUI		labelLevelName;
	public TextMeshProUGUI		labelBackground;
	public TextMeshProUGUI		labelMaxLevelItems;
	public TextMeshProUGUI		labelAvailableTokens;
	public TextMeshProUGUI		labelSize;
	public TextMeshProUGUI		labelLevelGold;
	public TextMeshProUGUI		labelLevelMetal;
	public TextMeshProUGUI		labelLevelChain;
	public TextMeshProUGUI		labelLevelRock;
	public TextMeshProUGUI		labelLevelImp;
	public TextMeshProUGUI		labelLevelGate;
	public TextMeshProUGUI		labelLevelItems;

	public GameObject			btNew;
	public GameObject			btNext;
	public GameObject			btPrior;
	public GameObject			btSave;

	public BoardEditorLevelTokens	LevelTokens;

	/// <summary>
	/// Holds the LevelItems list that FixedUpdate sums into TotalLevelItems.
	/// </summary>
	public LevelItemsImport			LevelItems = new LevelItemsImport();

	/// <summary>
	/// Container of Toggles, each named after a token sprite id. Its Y rotation also tells whether
	/// the panel is shown (0) or hidden (-90, read back as 270).
	/// </summary>
	public GameObject				AvailableTokens;

	/// <summary>
	/// Sprite handed to SpawnToken when the LevelItem tool places a token.
	/// </summary>
	public Sprite					ActiveLevelItem;

	/// <summary>
	/// Creates the "levels/" folder under the save folder if it does not exist, and hides the
	/// "saved" label until SaveOk shows it.
	/// </summary>
	public void Awake()
	{
		instance = this;
		if (!Directory.Exists(Path.Combine(Main.main.SaveFolder, "levels/")))
			Directory.CreateDirectory(Path.Combine(Main.main.SaveFolder, "levels/")); 
		labelLevelSaved.gameObject.SetActive(false);
	}

	void Start()
	{
		// Sets the tab size to 100 for the first NewBoard. EditorNew later uses 65.
		Board.Info.TabWidth = 100;
		Board.Info.TabHeight = 100;
		// Starts the token panel rotated to -90 on Y. Unity reports this angle as 270, which is
		// the hidden state that ShowHideAvailableTokens checks for.
		AvailableTokens.transform.eulerAngles = new Vector3(0, -90f, 0);
		// Builds Info.AvailableTokens from the toggles' starting states.
		SetAvailableTokens();
		Board.NewBoard();

		// A saved level of -1 means the last board was never saved, so the editor opens level 1
		// instead.
		if (Main.main.Player.SaveData.Level == -1)
			Main.main.Player.SaveData.Level = 1;

		// Loads the player's current level from the expert set or the casual set, depending on the
		// saved difficulty. If the load fails, a fresh board is created.
		if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, Main.main.Player.SaveData.Difficulty == Difficulty.Expert))
			EditorNew();

		Running = true;
	}

	/// <summary>
	/// Recomputes the board totals from scratch every physics step. The counters are zeroed first
	/// and then rebuilt, so tab edits in Update show up on the next step.
	/// </summary>
	void FixedUpdate()
	{
		labelLevelCasualExpert.text = Board.board.Info.Expert ? "EXPERT" : "CASUAL";
		labelLevelCasualExpert.color = Board.board.Info.Expert ? Color.red : Color.white;
		labelBackground.text = Board.board.Info.Background.ToString();
		labelMaxLevelItems.text = Board.board.Info.MaxLevelItems.ToString();
		labelMovimentsLimitValue.text = Board.board.Info.MovementsLimit.ToString();
		labelTimeLimitValue.text = Board.board.Info.TimeLimit.ToString();
		// The toggles are rewritten from Info on every step, so they always mirror the board that
		// is loaded.
		cbAutoCalculate.isOn = Board.board.Info.AutoCalculateScore;
		cbAutoCalculateTime.isOn = Board.board.Info.AutoCalculateScoreTime;
		// These bounds are worked out but not read later in this method.
		int minColuna	= -1;
		int minLinha	= -1;
		int maxColuna	= -1;
		int maxLinha	= -1;
		Board.board.Info.TotalGold = 0;
		Board.board.Info.TotalMetal = 0;
		Board.board.Info.TotalChain = 0;
		Board.board.Info.TotalGate = 0;
		Board.board.Info.TotalImp = 0;
		Board.board.Info.TotalIce = 0;
		Board.board.Info.TotalRock = 0;
		Board.board.Info.TotalLevelItems = 0;

		int totalize = 0;

		// The loops stop one short of TotalColunas and TotalLinhas. Only tabs marked Visible are
		// counted.
		for (int i = 0; i < Board.board.Info.TotalColunas - 1; i++)
		{
			for (int y = 0; y < Board.board.Info.TotalLinhas - 1; y++)
			{
				if (Board.board.Tabs[i, y].Visible)
				{
					if (Board.board.Tabs[i, y].GoldTile > 0)
					{
						Board.board.Info.TotalGold++;
					}

					// Each condition is checked on its own, so one token can raise more than one
					// counter. For example, a chained Metal token adds to both TotalChain and
					// TotalMetal.
					if ((Board.board.Tabs[i, y].Token != null) && (Board.board.Tabs[i, y].Token.PresoPattern == TabObstacle.Chain))
					{
						Board.board.Info.TotalChain++;
					}

					if ((Board.board.Tabs[i, y].Token != null) && (Board.board.Tabs[i, y].Token.PresoPattern == TabObstacle.Ice))
					{
						Board.board.Info.TotalIce++;
					}

					if ((Board.board.Tabs[i, y].Token != null) && (Board.board.Tabs[i, y].Token.Info.TipoToken == TipoToken.Metal))
					{
						Board.board.Info.TotalMetal++;
					}

					if ((Board.board.Tabs[i, y].Token != null) && (Board.board.Tabs[i, y].Token.Info.TipoToken == TipoToken.Gate))
					{
						Board.board.Info.TotalGate++;
					}

					if ((Board.board.Tabs[i, y].Token != null) && (Board.board.Tabs[i, y].Token.Info.TipoToken == TipoToken.Imp))
					{
						Board.board.Info.TotalImp++;
					}

					if ((Board.board.Tabs[i, y].Token != null) && (Board.board.Tabs[i, y].Token.Info.TipoToken == TipoToken.Rock))
					{
						Board.board.Info.TotalRock++;
					}

					totalize++;

					if (minColuna == -1 || i < minColuna) { minColuna = i; }
					if (minLinha == -1 || y < minLinha) { minLinha = y; }
					if (maxColuna == -1 || i > maxColuna) { maxColuna = i; }
					if (maxLinha == -1 || y > maxLinha) { maxLinha = y; }
				}
			}
		}

		// Adds both quantities from every editor level item into the chest count.
		foreach (EditorLevelItem lItem in EditorLevelItems.instance.LevelItems)
		{
			Board.board.Info.TotalLevelItems += lItem.Qtde;
			Board.board.Info.TotalLevelItems += lItem.item.Qtde;
		}
		labelLevelItems.text			= "Chests (" + Board.board.Info.TotalLevelItems + ")";

		labelSize.text = totalize + " Tiles";
		labelLevelGold.text = Board.board.Info.TotalGold.ToString();
		labelLevelChain.text = Board.board.Info.TotalChain.ToString();
		labelLevelMetal.text = Board.board.Info.TotalMetal.ToString();
		labelLevelGate.text = Board.board.Info.TotalGate.ToString();
		labelLevelImp.text = Board.board.Info.TotalImp.ToString();
		labelLevelRock.text = Board.board.Info.TotalRock.ToString();

		// When auto calculation is on, the star thresholds are recalculated every step. This is
		// why the manual star buttons switch it off before changing a value.
		if (Board.board.Info.AutoCalculateScore)
		{
			Board.board.Info.CalculateScore();
		}

		if (Board.board.Info.AutoCalculateScoreTime)
		{
			Board.board.Info.CalculateScoreTime();
		}

		label1Star.text = Board.board.Info.Star1Moves.ToString();
		label2Star.text = Board.board.Info.Star2Moves.ToString();
		label3Star.text = Board.board.Info.Star3Moves.ToString();

		label1StarTime.text = Board.board.Info.Star1Time.ToString();
		label2StarTime.text = Board.board.Info.Star2Time.ToString();
		label3StarTime.text = Board.board.Info.Star3Time.ToString();
	}

	/// <summary>
	/// Handles arrow-key level browsing and typed time entry, then applies the active tool to the
	/// focused tab while a mouse button is held.
	/// </summary>
	void Update()
	{
		// The arrow keys save the current level and browse even while the prior button is hidden.
		// For example, pressing left on level 1 returns to level 1.
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			PriorLevel();
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			NextLevel();
		}
		if (!EditingTime)
		{
			labelTimeLimitValue.color = new Color32(255, 142, 0, 255);
		}
		else
		{
			// While editing, the label alternates each whole second between opaque and fully
			// transparent white, so it blinks with a two-second period.
			labelTimeLimitValue.color = ((int)Time.time % 2 == 0) ? new Color32(255, 255, 255, 255) : new Color32(255, 255, 255, 0);
		}
		if (Input.anyKeyDown && EditingTime)
		{
			int value = -1;

			// Digits are appended to the text, and TimeLimit is updated after each one. Typing 4
			// then 5 sets TimeLimit to 4 and then to 45.
			if (int.TryParse(Input.inputString, out value))
			{
				EditingTimeText += value.ToString();
				int.TryParse(EditingTimeText, out Board.board.Info.TimeLimit);
			}
			else if (Input.GetKeyDown(KeyCode.Return))
			{
				// Return commits the typed text and ends editing. Escape only ends editing, so
				// TimeLimit keeps the digits already typed and the text is cleared the next time
				// EditTime runs.
				int.TryParse(EditingTimeText, out Board.board.Info.TimeLimit);
				EditingTimeText = "";
				EditingTime = false;
			}
			else if (Input.GetKeyDown(KeyCode.Escape))
			{
				EditingTime = false;
			}
		}
		labelLevelName.text = Board.board.Info.Level == -1 ? "New" : Board.board.Info.Level.ToString();
		// The prior button appears only above level 1. It hides for a new, unsaved board, since
		// that has level -1.
		btPrior.gameObject.SetActive(Main.main.Player.SaveData.Level > 1);
		LevelTokens.Update();

		// Only a focused tab that allows editing is changed. While IgnoreClick is set, the frame
		// is skipped entirely and LastTabEdited is kept.
		if (!IgnoreClick && BoardTab.TabFocused && BoardTab.TabFocused.CanBeEdited())
		{
			if (Input.GetMouseButton(0)) //LEFT BUTTON
			{
				// The tool is applied once per tab during a drag. A Gold toggle therefore flips a
				// tab only once until the pointer leaves it or the button is released.
				if (LastTabEdited != BoardTab.TabFocused)
				{

					LastTabEdited = BoardTab.TabFocused;

					switch (ActiveOperation)
					{
						case EditorOperation.CreateTab:
							// Tab, Key, Lock and LevelItem clear the tab's gold through the
							// default argument. Most other tools pass false and keep it.
							SetLastTabVisible();
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							break;
						case EditorOperation.Key:
							SetLastTabVisible();
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }

							// Spawns the lowest-numbered key that the board does not hold yet.
							// When all four exist, the tab is made visible and cleared but gets no
							// key. Lock below works the same way.
							if (Board.board.Key1 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Key1);
							}
							else if (Board.board.Key2 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Key2);
							}
							else if (Board.board.Key3 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Key3);
							}
							else if (Board.board.Key4 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Key4);
							}
							break;
						case EditorOperation.Lock:
							SetLastTabVisible();
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }

							if (Board.board.Lock1 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Lock1);
							}
							else if (Board.board.Lock2 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Lock2);
							}
							else if (Board.board.Lock3 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Lock3);
							}
							else if (Board.board.Lock4 == null)
							{
								LastTabEdited.SpawnToken(false, TipoToken.Lock4);
							}
							break;
						case EditorOperation.Gold:
							// Flips gold between 0 and 1. Any other value becomes 1.
							LastTabEdited.GoldTile = (LastTabEdited.GoldTile == 1) ? 0 : 1;
							LastTabEdited.Configure();
							break;
						case EditorOperation.Rock: //ROCK ITEM
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.Rock);
							break;
						case EditorOperation.Gate:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.Gate);
							break;
						case EditorOperation.PowerUp1:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUp01);
							break;
						case EditorOperation.PowerUp3a:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUp03A);
							break;
						case EditorOperation.PowerUp3b:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUp03B);
							break;
						case EditorOperation.PowerUp2:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUp02);
							break;
						case EditorOperation.LevelItem: //LEVEL ITEM
							SetLastTabVisible();
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.LevelItem, this.ActiveLevelItem);
							break;
						case EditorOperation.Imp:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.Imp);
							break;
						case EditorOperation.Bigrock:
							SetLastTabVisible(false);
							// Keeps the tab's existing token and only spawns one if there is none,
							// then marks it as a big rock.
							if (!LastTabEdited.Token) { LastTabEdited.SpawnToken(); }
							LastTabEdited.Token.PresoPattern = TabObstacle.BigRock;
							break;
						case EditorOperation.Ice:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken();
							LastTabEdited.Token.PresoPattern = TabObstacle.Ice;
							break;
						case EditorOperation.Metal:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.Metal);
							break;
						case EditorOperation.NoSpawn:
							// These flags change only on visible tabs and leave the token
							// untouched.
							if (LastTabEdited.Visible)
							{
								LastTabEdited.NoSpawn = !LastTabEdited.NoSpawn;
							}
							break;
						case EditorOperation.EmptyAtStart:
							if (LastTabEdited.Visible)
							{
								LastTabEdited.Emptyatstart = !LastTabEdited.Emptyatstart;
							}
							break;
						case EditorOperation.Chain:
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken();
							LastTabEdited.Token.PresoPattern = TabObstacle.Chain;
							break;
						case EditorOperation.Token: //TOKEN ITEM
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken();
							break;
						case EditorOperation.PowerUpHammer: //HAMMER
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUpHammer);
							break;
						case EditorOperation.PowerUpLightning: //LIGHTNING
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUpLightning);
							break;
						case EditorOperation.PowerUpStake: //STAKE
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUpStake);
							break;
						case EditorOperation.PowerUpTorch: //TORCH
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUpTorch);
							break;
						case EditorOperation.PowerUpWand: //WAND
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUpWand);
							break;
						case EditorOperation.PowerUpWhirlwind: //WHIRLWIND
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							LastTabEdited.SpawnToken(false, TipoToken.PowerUpWhirlwind);
							break;
					}
				}

				// The objectives are rebuilt on every frame the button is held, even when no tab
				// changed.
				UpdateBoardObjectives();
			}
			else if (Input.GetMouseButton(1)) //RIGHT BUTTON
			{
				if (LastTabEdited != BoardTab.TabFocused)
				{
					LastTabEdited = BoardTab.TabFocused;

					switch (ActiveOperation)
					{
						case EditorOperation.CreateTab:
							if (LastTabEdited.Visible)
							{
								// Hides the tab and removes its token and gold. The borders are
								// rebuilt only when the tab was visible before.
								LastTabEdited.Visible = false;
								if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
								LastTabEdited.GoldTile = 0;
								LastTabEdited.Configure();
								Board.board.CreateBorders();
							}
							break;
						case EditorOperation.Metal:
						case EditorOperation.Rock:
						case EditorOperation.Ice:
						case EditorOperation.Imp:
						case EditorOperation.Gate:
						case EditorOperation.PowerUp1:
						case EditorOperation.PowerUp3a:
						case EditorOperation.PowerUp3b:
						case EditorOperation.PowerUp2:
						case EditorOperation.Key:
						case EditorOperation.Lock:
						case EditorOperation.Bigrock:
						case EditorOperation.PowerUpHammer:
						case EditorOperation.PowerUpLightning:
						case EditorOperation.PowerUpStake:
						case EditorOperation.PowerUpTorch:
						case EditorOperation.PowerUpWand:
						case EditorOperation.PowerUpWhirlwind:

							// A big rock is taken apart with RemoveBigRock before its token is
							// despawned.
							if (ActiveOperation == EditorOperation.Bigrock && LastTabEdited.Token)
							{
								LastTabEdited.Token.RemoveBigRock();
							}

							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							break;
						case EditorOperation.LevelItem:
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							break;
						case EditorOperation.Gold:
							LastTabEdited.GoldTile = 0;
							LastTabEdited.Configure();
							break;
						case EditorOperation.NoSpawn:
							if (LastTabEdited.Visible) { LastTabEdited.NoSpawn = false; }
							break;
						case EditorOperation.EmptyAtStart:
							if (LastTabEdited.Visible) { LastTabEdited.Emptyatstart = false; }
							break;
						case EditorOperation.Chain:
							// Right-clicking with the Chain tool makes the tab visible if it was
							// hidden, then removes its token.
							SetLastTabVisible(false);
							if (LastTabEdited.Token) { LastTabEdited.Token.Despawn(); }
							break;
					}
				}

				UpdateBoardObjectives();
			}
			else
			{
				// Releasing the buttons forgets the last tab, so the next press can edit the same
				// tab again.
				LastTabEdited = null;
			}
		}

		IgnoreClick = false;
	}

	/// <summary>
	/// Clears the objectives and copies the first five available token ids into slots Token1 to
	/// Token5, in list order. Slots with no token get an empty id. For example, with three tokens,
	/// Token4 and Token5 are left empty.
	/// </summary>
	public void UpdateBoardObjectives()
	{
		Board.board.Objectives.Clear();
		Board.board.Objectives.Token1.spriteId = Board.board.Info.AvailableTokens.Count >= 1 ? Board.board.Info.AvailableTokens[0] : "";
		Board.board.Objectives.Token2.spriteId = Board.board.Info.AvailableTokens.Count >= 2 ? Board.board.Info.AvailableTokens[1] : "";
		Board.board.Objectives.Token3.spriteId = Board.board.Info.AvailableTokens.Count >= 3 ? Board.board.Info.AvailableTokens[2] : "";
		Board.board.Objectives.Token4.spriteId = Board.board.Info.AvailableTokens.Count >= 4 ? Board.board.Info.AvailableTokens[3] : "";
		Board.board.Objectives.Token5.spriteId = Board.board.Info.AvailableTokens.Count >= 5 ? Board.board.Info.AvailableTokens[4] : "";
	}

	/// <summary>
	/// Refreshes the edited tab, optionally clearing its gold first. It marks the tab visible and
	/// rebuilds the borders only when the tab was hidden, so painting over visible tabs does not
	/// rebuild them.
	/// </summary>
	private void SetLastTabVisible(bool ClearGold = true)
	{
		if (ClearGold) { LastTabEdited.GoldTile = 0; }
		LastTabEdited.Configure();
		if (!LastTabEdited.Visible)
		{
			LastTabEdited.Visible = true;
			Board.board.CreateBorders();
		}
	}

	#region Buttons

	/// <summary>
	/// Replaces the board with an unsaved layout: 15 columns by 12 rows, or 17 by 12 in two-player
	/// mode. Tabs are 65 units, and the board is shifted left to -450 or -530 to fit.
	/// </summary>
	public void EditorNew(bool TwoPlayerMode = false)
	{
		Board.board.transform.localPosition = new Vector3(TwoPlayerMode ? -530 : -450, Board.board.transform.localPosition.y, Board.board.transform.localPosition.z);

		Board.Info.TotalColunas = TwoPlayerMode ? 17 : 15;
		Board.Info.TotalLinhas = 12;
		Board.Info.TabWidth = 65;
		Board.Info.TabHeight = 65;

		// Next, Save and New stay hidden until Load or SaveOk shows them again.
		btNext.gameObject.SetActive(false);
		btSave.gameObject.SetActive(false);
		btNew.gameObject.SetActive(false);

		Board.NewBoard();
		// Level -1 on both the board and the player marks the board as unsaved. Save, browsing and
		// Play then open Save As.
		Board.board.Info.Level = -1;
		Main.main.Player.SaveData.Level = -1;

		// Marks tabs visible over the same index range that FixedUpdate counts.
		for (int i = 0; i < Board.board.Info.TotalColunas - 1; i++)
		{
			for (int y = 0; y < Board.board.Info.TotalLinhas - 1; y++)
			{
				Board.board.Tabs[i, y].Visible = true;
			}
		}

		if (instance)
			instance.UpdateBoardObjectives();

		Board.board.CreateBorders();
	}

	/// <summary>
	/// The pointer event must be a PointerEventData, because it is cast directly. The tool is
	/// chosen from the name of the pressed object, and a name with no match leaves ActiveOperation
	/// unchanged.
	/// </summary>
	public void SetOperation(BaseEventData _item)
	{
		PointerEventData pointerData = (PointerEventData)_item;
		string buttonName = pointerData.pointerPress.name;

		if (buttonName == "btTab") { ActiveOperation = EditorOperation.CreateTab; }
		if (buttonName == "btKey") { ActiveOperation = EditorOperation.Key; }
		if (buttonName == "btLock") { ActiveOperation = EditorOperation.Lock; }
		if (buttonName == "btGold") { ActiveOperation = EditorOperation.Gold; }
		if (buttonName == "btMetal") { ActiveOperation = EditorOperation.Metal; }
		if (buttonName == "btChain") { ActiveOperation = EditorOperation.Chain; }
		if (buttonName == "btRock") { ActiveOperation = EditorOperation.Rock; }
		if (buttonName == "btGate") { ActiveOperation = EditorOperation.Gate; }
		if (buttonName == "btImp") { ActiveOperation = EditorOperation.Imp; }
		if (buttonName == "btIce") { ActiveOperation = EditorOperation.Ice; }
		if (buttonName == "btNoSpawn") { ActiveOperation = EditorOperation.NoSpawn; }
		if (buttonName == "btEmpty") { ActiveOperation = EditorOperation.EmptyAtStart; }
		if (buttonName == "btToken") { ActiveOperation = EditorOperation.Token; }
		if (buttonName == "btPowerUp1") { ActiveOperation = EditorOperation.PowerUp1; }
		if (buttonName == "btPowerUp3a") { ActiveOperation = EditorOperation.PowerUp3a; }
		if (buttonName == "btPowerUp3b") { ActiveOperation = EditorOperation.PowerUp3b; }
		if (buttonName == "btPowerUp2") { ActiveOperation = EditorOperation.PowerUp2; }
		if (buttonName == "btBigRock") { ActiveOperation = EditorOperation.Bigrock; }
		if (buttonName == "btPowerUpHammer") { ActiveOperation = EditorOperation.PowerUpHammer; }
		if (buttonName == "btPowerUpLighning") { ActiveOperation = EditorOperation.PowerUpLightning; }
		if (buttonName == "btPowerUpStake") { ActiveOperation = EditorOperation.PowerUpStake; }
		if (buttonName == "btPowerUpTorch") { ActiveOperation = EditorOperation.PowerUpTorch; }
		if (buttonName == "btPowerUpWand") { ActiveOperation = EditorOperation.PowerUpWand; }
		if (buttonName == "btPowerUpWhirlwind") { ActiveOperation = EditorOperation.PowerUpWhirlwind; }

		// Keeps the click that chose the tool from also painting a tab.
		IgnoreClick = true;
	}

	/// <summary>
	/// Compares the Y angle to exactly 270. If the panel is hidden at 270, it bounces open to 0;
	/// otherwise it turns back to -90. A press during the 0.5-second tween sends the panel back to
	/// -90, because the angle is then neither value.
	/// </summary>
	public void ShowHideAvailableTokens()
	{
		if (AvailableTokens.transform.eulerAngles.y == 270)
		{
			AvailableTokens.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBounce);
		}
		else
		{
			AvailableTokens.transform.DOLocalRotate(new Vector3(0, -90f, 0), 0.5f).SetEase(Ease.InBounce);
		}
	}

	/// <summary>
	/// Ticks each toggle whose name is in the board's AvailableTokens, which keeps the panel in
	/// step with the board that is loaded.
	/// </summary>
	public void LoadAvailableTokens()
	{
		foreach (Toggle tToken in AvailableTokens.GetComponentsInChildren<Toggle>())
		{
			tToken.isOn = Board.board.Info.AvailableTokens.Contains(tToken.name);
		}
		labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
	}

	/// <summary>
	/// Rebuilds the list from the ticked toggles, in the order GetComponentsInChildren returns
	/// them. That order decides which objective slot each token fills.
	/// </summary>
	public void SetAvailableTokens()
	{
		Board.board.Info.AvailableTokens.Clear();

		foreach (Toggle tToken in AvailableTokens.GetComponentsInChildren<Toggle>())
		{
			if (tToken.isOn)
			{
				Board.board.Info.AvailableTokens.Add(tToken.name);
			}
		}

		labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";

		if (instance)
			instance.UpdateBoardObjectives();
	}

	/// <summary>
	/// Refreshes the objectives before writing. A board with no level number goes to the Save As
	/// dialog instead of being saved.
	/// </summary>
	public void Save()
	{
		UpdateBoardObjectives();
		if (Board.board.Info.Level == -1)
		{
			SaveAs();
		}
		else
		{
			SaveOk();
		}
	}

	public void SaveAs()
	{
		Dialogs.ShowDialog(formSave);
	}

	public void Load()
	{
		btNext.gameObject.SetActive(true);
		btSave.gameObject.SetActive(true);
		btNew.gameObject.SetActive(true);

		Dialogs.ShowDialog(formLoad);
	}

	/// <summary>
	/// Writes the board under its level number and syncs the player's current level to it, so Start
	/// reopens this level next time.
	/// </summary>
	public void SaveOk()
	{
		btNext.gameObject.SetActive(true);
		btSave.gameObject.SetActive(true);
		btNew.gameObject.SetActive(true);

		Main.main.Player.SaveData.Level = Board.board.Info.Level;
		BoardSaveLoad serialize = new BoardSaveLoad(Board.board);
		serialize.Save();

		if (instance)
			instance.UpdateBoardObjectives();

		labelLevelSaved.gameObject.SetActive(true);
		labelLevelSaved.text = "Level " + Board.board.Info.Level + " Saved! \n" + (Board.board.Info.Expert ? "EXPERT" : "CASUAL");
		// Both tweens start at once, but the second waits one second. The label grows over 0.5
		// seconds, holds for about 0.5 seconds, then shrinks to zero scale while staying active.
		labelLevelSaved.transform.localScale = new Vector3(0, 0, 1);
		labelLevelSaved.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		labelLevelSaved.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(1f);
	}

	/// <summary>
	/// Saves the current level before leaving it. Navigating away therefore always writes the board
	/// being left; a board with no level number opens Save As and stays.
	/// </summary>
	public void NextLevel()
	{
		if (Board.board.Info.Level == -1)
		{
			SaveAs();
			return;
		}

		SaveOk();
		BoardSaveLoad.ClearCurrentBoard();
		StartCoroutine(NextLevelCoroutine());
	}

	/// <summary>
	/// The level is loaded at the end of the frame in which ClearCurrentBoard ran.
	/// </summary>
	private IEnumerator NextLevelCoroutine()
	{
		yield return new WaitForEndOfFrame();

		if (Board.board.Info.Expert)
		{
			Main.main.Player.SaveData.Level++;
			// The difficulty of the level being left decides which set is browsed. If no next
			// level exists, the index steps back and that level is loaded again.
			if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, true))
				BoardSaveLoad.Load(--Main.main.Player.SaveData.Level, true);
		}
		else
		{
			Main.main.Player.SaveData.Level++;
			if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, false))
				BoardSaveLoad.Load(--Main.main.Player.SaveData.Level, false);
		}
	}

	/// <summary>
	/// Mirrors NextLevel: the level being left is saved first, and an unsaved board opens Save As
	/// and stays.
	/// </summary>
	public void PriorLevel()
	{
		if (Board.board.Info.Level == -1)
		{
			SaveAs();
			return;
		}

		SaveOk();
		BoardSaveLoad.ClearCurrentBoard();
		StartCoroutine(PriorLevelCoroutine());
	}

	private IEnumerator PriorLevelCoroutine()
	{
		yield return new WaitForEndOfFrame();

		if (Board.board.Info.Expert)
		{
			// If the earlier level does not load, the index steps back up and the same level is
			// loaded again. For example, level 1 goes to 0, fails, and reloads 1.
			Main.main.Player.SaveData.Level--;
			if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, true))
				BoardSaveLoad.Load(++Main.main.Player.SaveData.Level, true);
		}
		else
		{
			Main.main.Player.SaveData.Level--;
			if (!BoardSaveLoad.Load(Main.main.Player.SaveData.Level, false))
				BoardSaveLoad.Load(++Main.main.Player.SaveData.Level, false);
		}
	}

	/// <summary>
	/// Saves, sets the difficulty from the board, then loads the scene named "level". An unsaved
	/// board only opens Save As.
	/// </summary>
	public void Play()
	{
		if (Board.board.Info.Level == -1)
		{
			SaveAs();
		}
		else
		{
			SaveOk();
			// An expert level is played on Expert difficulty and any other on Casual.
			Main.main.Player.SaveData.Difficulty = Board.board.Info.Expert ? Difficulty.Expert : Difficulty.Casual;
			LoadingScreen.LoadLevel("level");
		}
	}

	/// <summary>
	/// Cycles the background through 1 to 6 and wraps around at both ends. For example, 6 becomes 1
	/// going forward and 1 becomes 6 going back.
	/// </summary>
	public void NextBackground()
	{
		Board.board.Info.Background++;
		if (Board.board.Info.Background > 6)
			Board.board.Info.Background = 1;

		Board.board.LoadBackground();
	}

	public void PriorBackground()
	{
		Board.board.Info.Background--;
		if (Board.board.Info.Background < 1)
			Board.board.Info.Background = 6;

		Board.board.LoadBackground();
	}

	/// <summary>
	/// Left Alt adds 100, Left Shift adds 10 and no modifier adds 1. Alt is checked first, so
	/// Alt+Shift adds 100.
	/// </summary>
	public void MoreMovimentsLimit()
	{
		Board.board.Info.MovementsLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift)) ? 10 : 1;
	}

	public void LessMoviments()
	{
		// The limit is clamped at 0. For example, 5 with Alt held becomes -95 and then 0.
		Board.board.Info.MovementsLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift)) ? 10 : 1;

		if (Board.board.Info.MovementsLimit < 0)
			Board.board.Info.MovementsLimit = 0;
	}

	public void MoreLevelGold()
	{
		Board.board.Info.LevelGold += Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift)) ? 10 : 1;
	}

	public void LessLevelGold()
	{
		Board.board.Info.LevelGold -= Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift)) ? 10 : 1;

		if (Board.board.Info.LevelGold < 0)
			Board.board.Info.LevelGold = 0;
	}

	/// <summary>
	/// Clears the list and every toggle, orders the toggles by random Guid keys, then ticks the
	/// first five and lists their names. There must be at least five toggles.
	/// </summary>
	public void ShuffleTokens()
	{
		Board.board.Info.AvailableTokens.Clear();

		Toggle[] availableToks = AvailableTokens.GetComponentsInChildren<Toggle>();

		foreach (Toggle tToken in availableToks)
		{
			tToken.isOn = false;
		}

		Toggle[] arrayTokens = availableToks.OrderBy(n => Guid.NewGuid()).ToArray();

		for (int i = 0; i < 5; i++)
		{
			arrayTokens[i].isOn = true;
			Board.board.Info.AvailableTokens.Add(arrayTokens[i].name);
		}
		labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
		UpdateBoardObjectives();
	}

	public void LessLevelItems()
	{
		// The decrease stops at 0.
		Board.board.Info.MaxLevelItems--;

		if (Board.board.Info.MaxLevelItems < 0)
		{
			Board.board.Info.MaxLevelItems = 0;
		}
	}

	public void MoreLevelItems()
	{
		Board.board.Info.MaxLevelItems++;

		if (Board.board.Info.MaxLevelItems < 0)
		{
			Board.board.Info.MaxLevelItems = 0;
		}
	}

	/// <summary>
	/// Setting this to true lets FixedUpdate recalculate the move thresholds on every step.
	/// </summary>
	public void AutoCalculateScore(bool _value)
	{
		Board.board.Info.AutoCalculateScore = _value;
	}

	public void AutoCalculateScoreTime(bool _value)
	{
		Board.board.Info.AutoCalculateScoreTime = _value;
	}

	/// <summary>
	/// Switches off auto calculation so FixedUpdate does not overwrite the manual value. Control
	/// gives 100, Shift 1, Alt 1000 and no modifier 10. Control is checked first, so Ctrl+Shift
	/// gives 100. The other move-star buttons use the same steps.
	/// </summary>
	public void Plus1Star()
	{
		Board.board.Info.AutoCalculateScore = false;
		Board.board.Info.Star1Moves += Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 1 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 10;
	}

	public void Plus2Star()
	{
		Board.board.Info.AutoCalculateScore = false;
		Board.board.Info.Star2Moves += Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 1 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 10;
	}

	public void Plus3Star()
	{
		Board.board.Info.AutoCalculateScore = false;
		Board.board.Info.Star3Moves += Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 1 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 10;
	}

	/// <summary>
	/// Lowers the threshold with the same steps. The value is not clamped.
	/// </summary>
	public void Minus1Star()
	{
		Board.board.Info.AutoCalculateScore = false;
		Board.board.Info.Star1Moves -= Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 1 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 10;
	}

	public void Minus2Star()
	{
		Board.board.Info.AutoCalculateScore = false;
		Board.board.Info.Star2Moves -= Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 1 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 10;
	}

	public void Minus3Star()
	{
		Board.board.Info.AutoCalculateScore = false;
		Board.board.Info.Star3Moves -= Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 1 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 10;
	}

	/// <summary>
	/// A ticked key toggle means unlocked and an unticked one means locked. The borders are rebuilt
	/// afterwards.
	/// </summary>
	public void SetActiveKeyLock()
	{
		Board.board.Key1Locked = !Key1.isOn;
		Board.board.Key2Locked = !Key2.isOn;
		Board.board.Key3Locked = !Key3.isOn;
		Board.board.Key4Locked = !Key4.isOn;
		Board.board.CreateBorders();
	}

	/// <summary>
	/// Squashes the panel to zero width over 0.2 seconds. The button text shows "Show" while the
	/// panel is hidden.
	/// </summary>
	public void HideStarsMoves()
	{
		labelStarMoves.text = "Show";
		PanelStarsMoves.transform.DOScale(new Vector3(0, 1, 1), 0.2f).SetEase(Ease.InBack);
	}

	public void ShowStarsMoves()
	{
		// The label text stands in for the panel state: "Hide" means the panel is open, so this
		// call closes it.
		if (labelStarMoves.text == "Hide")
		{
			HideStarsMoves();
		}
		else
		{
			labelStarMoves.text = "Hide";
			PanelStarsMoves.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutBack);
		}
	}

	public void HideStarsTime()
	{
		labelStarTime.text = "Show";
		PanelStarsTime.transform.DOScale(new Vector3(0, 1, 1), 0.2f).SetEase(Ease.InBack);
	}

	public void ShowStarsTime()
	{
		if (labelStarTime.text == "Hide")
		{
			HideStarsTime();
		}
		else
		{
			labelStarTime.text = "Hide";
			PanelStarsTime.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutBack);
		}
	}

	/// <summary>
	/// Switches off time auto calculation so FixedUpdate does not overwrite the value. Control
	/// gives 100, Shift 10, Alt 1000 and no modifier 1. The other time-star buttons use the same
	/// steps.
	/// </summary>
	public void Plus1StarTime()
	{
		Board.board.Info.AutoCalculateScoreTime = false;
		Board.board.Info.Star1Time += Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 10 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 1;
	}

	public void Plus2StarTime()
	{
		Board.board.Info.AutoCalculateScoreTime = false;
		Board.board.Info.Star2Time += Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 10 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 1;
	}

	public void Plus3StarTime()
	{
		Board.board.Info.AutoCalculateScoreTime = false;
		Board.board.Info.Star3Time += Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 10 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 1;
	}

	public void Minus1StarTime()
	{
		Board.board.Info.AutoCalculateScoreTime = false;
		Board.board.Info.Star1Time -= Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 10 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 1;
	}

	public void Minus2StarTime()
	{
		Board.board.Info.AutoCalculateScoreTime = false;
		Board.board.Info.Star2Time -= Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 10 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 1;
	}

	public void Minus3StarTime()
	{
		Board.board.Info.AutoCalculateScoreTime = false;
		Board.board.Info.Star3Time -= Input.GetKey(KeyCode.LeftControl) ? 100 :
								(Input.GetKey(KeyCode.LeftShift)) ? 10 :
								(Input.GetKey(KeyCode.LeftAlt)) ? 1000 : 1;
	}

	/// <summary>
	/// Starts keyboard entry of the time limit, which Update reads until Return or Escape is
	/// pressed.
	/// </summary>
	public void EditTime()
	{
		EditingTime = true;
		EditingTimeText = "";
	}

	public void MoreTime()
	{
		Board.board.Info.TimeLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift)) ? 10 : 1;
	}

	public void LessTime()
	{
		// Uses the same steps as MoreTime and is clamped at 0.
		Board.board.Info.TimeLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift)) ? 10 : 1;

		if (Board.board.Info.TimeLimit < 0)
			Board.board.Info.TimeLimit = 0;
	}

	#endregion

}
