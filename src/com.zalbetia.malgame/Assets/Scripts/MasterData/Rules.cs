/*
 * Holds game rule constants set by the static constructor, and computes the coins a monster sells
 * for from its price, its level and its skill-up count.
 */
using Pluto.Model;
using System;

public static class Rules
{
	public static readonly int MaxSellCount;

	static Rules()
	{
		// 売却するモンスターの最大数
		Rules.MaxSellCount = 10;
		Rules.MaxSkillUpCount = 4;
		Rules.PowerUpSameElementMultiplier = 1.25;
		Rules.StaminaRecoveryIntervalMinutes = 5;
	}

	public static readonly int MaxSkillUpCount;

	public static readonly double PowerUpSameElementMultiplier;

	public static int StaminaRecoveryIntervalMinutes = 5;

	public static long ComputeSellCoins(Monster monster)
	{
		double value = (double)monster.SellPrice / (double)monster.MaxLevel;
		// Example: price 100, max level 10, level 5 and one skill-up give 10 * 5 * 2 = 100 coins;
		// any fraction is rounded up.
		return (long)Math.Ceiling(value * (double)monster.Level * (1L + monster.SkillUpCount));
	}
}
