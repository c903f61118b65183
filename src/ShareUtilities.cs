using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class ShareUtilities
{
	private static void AddResults(ref List<ItemSlot> v, ref List<List<ItemSlot>> results)
	{
		var list = new List<ItemSlot>();
		list.AddRange(v);
		results.Add(v);
	}

	private static bool[][] dp;

	private static void SubsetsRecursive(ItemSlot[] arr, int i, int premultipliedSum, ref List<ItemSlot> p, ref List<List<ItemSlot>> results, float multiplier = 1)
	{
// There are 3 leaf cases, i == 0 && premultipliedSum != 0, i == 0 && premultipliedSum == 0 and i > 0
// In case of i == 0 && premultipliedSum != 0, we print P only if dp[i][premultipliedSum] = 1
// In case of i == 0 && premultipliedSum == 0, we just print P
// In case i > 0, we recur for two cases, including in the set that is 'p' and not including
		// If dp[i][premultipliedSum] becomes true then finally include a[i]
		// in the set that is 'p' and recur for remaining elements with sum premultipliedSum - a[i]
		if (i == 0 && premultipliedSum != 0 && dp[0][premultipliedSum])
		{
			p.Add(arr[i]);
			AddResults(ref p, ref results);
			return;
		}

		// If sum becomes 0 then print p
		if (i == 0 && premultipliedSum == 0)
		{
			AddResults(ref p, ref results);
			return;
		}

		//!!!!!!!NOTE THE ORDER OF DFS AND PRINTING RESULT, IT'S THE LEXICOGRAPHICAL PROPERTY NOBODY CHECKED THIS IN GFG

		// If sum is not 0 and dp[i-1][sum] is true then
		if (dp[i - 1][premultipliedSum])
		{
			//Create temp list
			var temp = new List<ItemSlot>();

			temp.AddRange(p);
			// Exclude arr[i] from list
			SubsetsRecursive(arr, i - 1, premultipliedSum, ref temp, ref results, multiplier);
		}
			

		// If sum is not 0 and dp[i-1][sum-a[i]] is true
		if (premultipliedSum >= GetSlotValue(arr[i],multiplier) && dp[i - 1][premultipliedSum - GetSlotValue(arr[i],multiplier)])
		{
			// Include arr[i] to p
			p.Add(arr[i]);
			/* update sum to premultipliedSum - a[i] and i to i-1 */
			SubsetsRecursive(arr, i - 1, premultipliedSum - GetSlotValue(arr[i],multiplier), ref p, ref results, multiplier);
		}
	}

	// Collects all subsets of arr[0..n-1] with sum equal to the
	// given sum.
	public static void CalculateAllSubsets(ItemSlot[] arr, int n, int premultipliedSum, ref List<List<ItemSlot>> results, float multiplier)
	{
		// Sum can't be negative
		if (n == 0 || premultipliedSum < 0)
		{
			return;
		}

		dp = new bool[n][];

		for (var i = 0; i < n; i++)
		{
			dp[i] = new bool[premultipliedSum + 1];
			//Sum 0 can always be achieved with 0 elements
			dp[i][0] = true;
		}

		// Sum arr[0] can be achieved with single element
		if (GetSlotValue(arr[0],multiplier) <= premultipliedSum)
			dp[0][GetSlotValue(arr[0],multiplier)] = true;

		// Fill rest of the entries in dp[][]
		// This is the starting point is 1, because we are just checking from the biginning, the sum = 0 is already true
		for (var i = 1; i < n; i++)
			for (var j = 0; j < premultipliedSum + 1; j++)
				//The formula is: look if without a[i] the actual sum can be reached (dp[i-1][sum]) or if adding the 
				//preceding element to reach j (premultipliedSum) = j - dp[i - 1][j - a[i]] actually gives us a sum that we can reach
				dp[i][j] = GetSlotValue(arr[i],multiplier) <= j ? dp[i - 1][j] || dp[i - 1][j - GetSlotValue(arr[i],multiplier)] : dp[i - 1][j];

		if (dp[n - 1][premultipliedSum] == false)
		{
			Debug.Log("There are no subsets with" + " sum " + premultipliedSum + "\n");
			return;
		}
		//Now recursively traverse dp[][] to find all paths from dp[n-1][sum]
		var p = new List<ItemSlot>();
		SubsetsRecursive(arr, n - 1, premultipliedSum, ref p, ref results, multiplier);
	}
	
	public static int GetSlotValue(ItemSlot slot, float multiplier = 1)
	{
		if(slot.count <= 0)
			return 0;
		var v = Mathf.FloorToInt( (float) slot.count * slot.item.value * multiplier);
		return v > 0 ? v : 1;
	}

	public static int GetArrayValue(ItemSlot [] slots, float multiplier = 1)
	{
		var v = 0;
		for (var i = 0; i < slots.Length ; i++)
		{
			v+=GetSlotValue(slots[i],multiplier);
		}
		return v;
	}
}
