/*
 * Builds and tracks the panel of objective entries for the current level. UpdateObjectives, called
 * from Level.Start, creates one LevelObjective prefab instance under ObjectivesPanel for each
 * board objective with a positive quantity, in a fixed order: five tokens, level items, then gold
 * tile, gate, rock, chain, imp, ice and metal. Level item quantities are counted from matching
 * tokens on the board. On a level already completed, all level items are merged into one gold bag
 * entry. GetSpecialObjective and CrystalFound work by scanning the Objectives list.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelObjectives : MonoBehaviour
{
	public List<LevelObjective> Objectives = new List<LevelObjective>();
	public LevelObjective ChestObjective;
	public GameObject ObjectivesPanel;

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable.
	/// </summary>
	public static LevelObjectives instance;

	void OnEnable()
	{
		instance = this;
	}

	public void OnDisable()
	{
		instance = null;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void UpdateObjectives()
	{
		if (Board.board.Objectives.Token1.Qtde > 0)
		{
			this.AddObjective(Board.board.Objectives.Token1.spriteId, Board.board.Objectives.Token1);
		}

		if (Board.board.Objectives.Token2.Qtde > 0)
		{
			this.AddObjective(Board.board.Objectives.Token2.spriteId, Board.board.Objectives.Token2);
		}

		if (Board.board.Objectives.Token3.Qtde > 0)
		{
			this.AddObjective(Board.board.Objectives.Token3.spriteId, Board.board.Objectives.Token3);
		}

		if (Board.board.Objectives.Token4.Qtde > 0)
		{
			this.AddObjective(Board.board.Objectives.Token4.spriteId, Board.board.Objectives.Token4);
		}

		if (Board.board.Objectives.Token5.Qtde > 0)
		{
			this.AddObjective(Board.board.Objectives.Token5.spriteId, Board.board.Objectives.Token5);
		}

		// For each level item, every token in LevelItemsList whose sprite name equals the item
		// name adds one to that item's Qtde. The value is incremented, so the count is added on
		// top of any starting value.
		foreach (BoardLevelItem boardLevelItem in Board.board.LevelItems.Items)
		{
			foreach (Token token in Board.board.LevelItemsList)
			{
				if (token.ItemSprite.sprite.name == boardLevelItem.Item)
				{
					boardLevelItem.Qtde++;

					// On a completed level, matching tokens are reskinned as gold bags.
					if (Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Completed)
					{
						token.ItemSprite.sprite = Board.board.getTokenSprite("bag_gold");
					}
				}
			}

			// Items with no matching token get no entry.
			if (boardLevelItem.Qtde > 0)
			{
				this.AddObjective(Board.board.LevelItemSprite(boardLevelItem.Item), boardLevelItem);
			}
		}

		if (Board.board.Objectives.GoldTile.Qtde > 0)
		{
			this.AddObjective("golden_tile", Board.board.Objectives.GoldTile);
		}

		if (Board.board.Objectives.Gate.Qtde > 0)
		{
			this.AddObjective("gate", Board.board.Objectives.Gate);
		}

		if (Board.board.Objectives.Rock.Qtde > 0)
		{
			this.AddObjective("rock_01", Board.board.Objectives.Rock);
		}

		if (Board.board.Objectives.Chain.Qtde > 0)
		{
			this.AddObjective("chain", Board.board.Objectives.Chain);
		}

		if (Board.board.Objectives.Imp.Qtde > 0)
		{
			this.AddObjective("imp", Board.board.Objectives.Imp);
		}

		if (Board.board.Objectives.Ice.Qtde > 0)
		{
			this.AddObjective("ice_01", Board.board.Objectives.Ice);
		}

		if (Board.board.Objectives.Metal.Qtde > 0)
		{
			this.AddObjective("metal_01", Board.board.Objectives.Metal);
		}
	}

	private void AddObjective(Sprite sprite, BoardLevelItem boardLevelItem)
	{
		LevelObjective objective;

		// On a completed level, all level items share ChestObjective. Example: items with 2 and 3
		// tokens give one bag entry with Qtde 5, and the second item's own Qtde is reset to 0.
		if (Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Completed)
		{
			if (ChestObjective == null)
			{
				objective = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LevelObjective"))).GetComponent<LevelObjective>();
				objective.transform.SetParent(ObjectivesPanel.transform);

				objective.GetComponent<LevelObjective>().Set(Board.board.getTokenSprite("bag_gold"), boardLevelItem);
				ChestObjective = objective;
				this.Objectives.Add(objective.GetComponent<LevelObjective>());
				objective.ObjectiveItem.Qtde = boardLevelItem.Qtde;
			}
			else
			{
				objective = ChestObjective;
				objective.ObjectiveItem.Qtde += boardLevelItem.Qtde;
				boardLevelItem.Qtde = 0;
			}

			// Renames the bound item, so CrystalFound matches this entry only when given
			// "bag_gold", and the hover help translates that key.
			objective.ObjectiveItem.Item = "bag_gold";
		}
		else
		{
			// On a level not yet completed, each item gets its own entry.
			objective = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LevelObjective"))).GetComponent<LevelObjective>();
			objective.transform.SetParent(ObjectivesPanel.transform);

			this.Objectives.Add(objective.GetComponent<LevelObjective>());
			objective.GetComponent<LevelObjective>().Set(sprite, boardLevelItem);
		}
	}

	private void AddObjective(string spriteId, BoardObjective _objective)
	{
		// The entry is parented to this object while Set runs, then moved under ObjectivesPanel.
		GameObject go = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LevelObjective")));
		go.transform.SetParent(transform);
		go.GetComponent<LevelObjective>().Set(spriteId, _objective);
		go.transform.SetParent(ObjectivesPanel.transform);

		this.Objectives.Add(go.GetComponent<LevelObjective>());
	}

	/// <summary>
	/// Linear search that returns the first entry whose Objective equals the given one, or null if
	/// no entry matches.
	/// </summary>
	public LevelObjective GetSpecialObjective(BoardObjective _qual)
	{
		for (int i = 0; i < this.Objectives.Count; i++)
		{
			LevelObjective objective = this.Objectives[i];

			if (objective.Objective == _qual)
			{
				return objective;
			}
		}

		return null;
	}

	/// <summary>
	/// Adds one completion to every level item entry whose item name matches. Each matching entry's
	/// displayed count then moves down in its own FixedUpdate.
	/// </summary>
	public void CrystalFound(string Item)
	{
		for (int i = 0; i < this.Objectives.Count; i++)
		{
			LevelObjective objective = this.Objectives[i];

			if (objective.ObjectiveType == ObjectiveType.LevelItem && objective.ObjectiveItem.Item == Item)
			{
				objective.ObjectiveItem.QtdeCompleted++;
			}
		}
	}
}
