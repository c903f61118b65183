/*
 * Pair a value range with a phrase: colored for trust, with a trade decision for trading.
 */
using System;
using UnityEngine;

[Serializable]
public class TrustPhraseRange
{
	public Range range;
	public DialogueFragment phrase;
	public Color color = Color.white;
}

[Serializable]
public class TradePhraseRange
{
	public Range range;
	public string phrase;
	public bool willTrade;
}
