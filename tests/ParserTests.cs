/*
 * Drives ParserUtility.ParseString against a small dialogue table, checking comparisons,
 * precedence, assignments, their failures and the FX events an integer change fires. Each test
 * builds its own instance, so World.New and the constructor run again, filling the table and
 * copying it into DialogueManager.currentVariables, the dictionary the parser reads and writes.
 */
using System;
using System.Collections.Generic;
using ExpressionParser.Functions;
using UnityEngine;
using Xunit;

public class ParserTests
{
	readonly DialogueTable table;

	// The level's dialogue table, loaded as the DialogueManager loads it; names are stored lower-case.
	public ParserTests()
	{
		World.New();
		table = World.Asset<DialogueTable>();
		Set("trust", "Integer", "50");
		Set("istutorial", "Boolean", "true");
		Set("boss", "String", "Bruno");
		// A new dictionary is built from the table so assignments change only currentVariables;
		// the first test's last assertion checks that the table's trust is still 50.
		DialogueManager.currentVariables = new Dictionary<string, DialogueVariableData>(table.table);
	}

	void Set(string name, string type, string value)
	{
		table.table[name] = new DialogueVariableData { type = type, value = value };
	}

	static string Value(string name)
	{
		return DialogueManager.currentVariables[name].value;
	}

	static int Spawned(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).Length;
	}

	[Fact]
	public void ExpressionsTestAndChangeTheDialogueVariables()
	{
		// Names resolve with or without the Variables. prefix and in any case, and the quoted
		// lower-case string matches boss's capitalised value.
		Assert.True(ParserUtility.ParseString("Variables.trust >= 50 && isTutorial == true"));
		Assert.True(ParserUtility.ParseString("boss == \"bruno\""));
		Assert.False(ParserUtility.ParseString("trust < 50 || boss != bruno"));

		Assert.True(ParserUtility.ParseString("isTutorial = false"));
		Assert.Equal("false", Value("istutorial"));
		ParserUtility.ParseString("boss = lele");
		Assert.Equal("lele", Value("boss"));
		// Traced: 50 + 10 = 60, 60 * 3 = 180, 180 / 4 = 45, 45 - 5 = 40.
		ParserUtility.ParseString("trust += 10");
		ParserUtility.ParseString("trust *= 3");
		ParserUtility.ParseString("trust /= 4");
		ParserUtility.ParseString("trust -= 5");
		Assert.Equal("40", Value("trust"));
		Assert.Equal("50", table.table["trust"].value);
	}

	[Fact]
	public void IntegerGoingUpOrDownPlaysItsEffect()
	{
		SimpleFXEvent up = World.Asset<SimpleFXEvent>(), down = World.Asset<SimpleFXEvent>();
		up.fxName = "TrustUp";
		down.fxName = "TrustDown";
		GameObject prefabs = new GameObject("Prefabs");
		// The prefabs sit under an inactive parent, and FindGameObjectsWithTag skips inactive
		// objects, so Spawned counts only the copies the effects create.
		prefabs.SetActive(false);
		FXManager fx = new GameObject("FX").AddComponent<FXManager>();
		foreach (string name in new[] { "TrustUp", "TrustDown" })
		{
			GameObject prefab = new GameObject(name) { tag = name };
			prefab.transform.SetParent(prefabs.transform);
			fx.events.Add(new FXManager.FXEvent { name = name, prefab = prefab });
		}
		DialogueVariableData trust = DialogueManager.currentVariables["trust"];
		trust.raiseEvent = up;
		trust.reduceEvent = down;
		DialogueManager.currentVariables["trust"] = trust;

		ParserUtility.ParseString("trust += 10");
		Assert.Equal((1, 0), (Spawned("TrustUp"), Spawned("TrustDown")));
		// Trust already holds 60, so this assignment fires neither event; the drop to 59 then
		// fires TrustDown.
		ParserUtility.ParseString("trust = 60");
		ParserUtility.ParseString("trust -= 1");
		Assert.Equal((1, 1), (Spawned("TrustUp"), Spawned("TrustDown")));
	}

	// Comparisons bind before && and ||, and && binds to its right: a || (b && c), not (a || b) && c.
	[Fact]
	public void ComparisonsBindFirstAndAndTakesItsRightSide()
	{
		Assert.True(ParserUtility.ParseString("trust == 50 || trust == 1 && trust == 2"));
	}

	[Fact]
	public void BadAssignmentsFailOrThrowAsWritten()
	{
		Assert.False(ParserUtility.ParseString("stranger = 5"));
		Assert.False(DialogueManager.currentVariables.ContainsKey("stranger"));
		Exception e = Assert.Throws<NotImplementedException>(() => ParserUtility.ParseString("trust += lots"));
		Assert.Contains("Non numeric", e.Message);
		Assert.Equal("50", Value("trust"));

		Set("mood", "Float", "0.5");
		Set("count", "Integer", "many");
		// The new entries were added after the constructor's copy, so currentVariables is rebuilt
		// to include them.
		DialogueManager.currentVariables = new Dictionary<string, DialogueVariableData>(table.table);
		Assert.Contains("Unrecognized variable type", Assert.Throws<Exception>(() => ParserUtility.ParseString("mood == 1")).Message);
		Assert.Contains("non Integer value", Assert.Throws<Exception>(() => ParserUtility.ParseString("count == 1")).Message);
	}
}
