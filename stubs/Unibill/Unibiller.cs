// Stand-in for the Unibill billing plugin: it initialises with no purchasable items and never sells anything.
// It keeps the virtual currency balances (the "Coin" balance) in the PlayerPrefs store, under "Unibill.<currency>".
using System;
using UnityEngine;

namespace Unibill { }

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem { }

public static class Unibiller {
	public static bool Initialised { get; private set; }
	public static event Action<UnibillState> onBillerReady;

	public static PurchasableItem[] AllPurchasableItems {
		get { return new PurchasableItem[0]; }
	}

	public static void Initialise(object config) {
		Initialised = true;
		if (onBillerReady != null) {
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	public static decimal GetCurrencyBalance(string currency) {
		return (decimal)PlayerPrefs.GetFloat("Unibill." + currency);
	}

	public static void CreditBalance(string currency, decimal amount) {
		SetBalance(currency, GetCurrencyBalance(currency) + amount);
	}

	// Takes only what is there: a short balance is left as it is.
	public static bool DebitBalance(string currency, decimal amount) {
		decimal balance = GetCurrencyBalance(currency);
		if (balance < amount) {
			return false;
		}
		SetBalance(currency, balance - amount);
		return true;
	}

	static void SetBalance(string currency, decimal balance) {
		PlayerPrefs.SetFloat("Unibill." + currency, (float)balance);
	}
}
